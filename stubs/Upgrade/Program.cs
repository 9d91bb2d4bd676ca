// Stand-in for the updater Upgrade.exe: reads tmpVersion.xml in its working folder (the program's) and records the requested upgrade in Upgrade.log.
using System;
using System.IO;
using System.Xml;

namespace Upgrade
{
    class Program
    {
        static void Main()
        {
            string dir = Environment.CurrentDirectory;
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(dir, "tmpVersion.xml"));
            XmlNode v = doc.DocumentElement;
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} 升级 {1}：{2}({3}) -> {4}({5})，安装包 {6}，MD5 {7}", DateTime.Now,
                v["StartAPP"].InnerText, v["oldExtVer"].InnerText, v["oldIntVer"].InnerText, v["newExtVer"].InnerText,
                v["newIntVer"].InnerText, v["DownladUrl"].InnerText, v["MD5"].InnerText);
            File.AppendAllText(Path.Combine(dir, "Upgrade.log"), line + Environment.NewLine);
            Console.WriteLine(line);
        }
    }
}
