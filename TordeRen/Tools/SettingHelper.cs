/*
 * Reads and edits appSettings entries by loading the running program's .config file as an
 * XmlDocument.
 */
using System;
using System.Xml;

namespace TordeRen.Tools
{
    /// <summary>
    /// 读写程序自身 exe.config 中的 appSettings。直接读写配置文件，文件中的其他内容原样保留，
    /// 读到的总是最新写入的值（ConfigurationManager.AppSettings 是启动时的缓存）
    /// </summary>
    public class SettingHelper
    {
        public static string ReadSetting(string key)
        {
            XmlDocument xdoc = new XmlDocument();
            // The file is reloaded on every call, and loading throws if it is missing.
            xdoc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            XmlElement add = (XmlElement)xdoc.SelectSingleNode("/configuration/appSettings/add[@key='" + key + "']");
            // A missing key gives null; an entry without a value attribute gives an empty string.
            return add == null ? null : add.GetAttribute("value");
        }

        public static void AddUpdateAppSettings(string key, string value)
        {
            string config = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(config);
            XmlElement add = (XmlElement)xdoc.SelectSingleNode("/configuration/appSettings/add[@key='" + key + "']");
            if (add == null)
            {
                add = xdoc.CreateElement("add");
                add.SetAttribute("key", key);
                // New keys are appended at the end of appSettings.
                xdoc.SelectSingleNode("/configuration/appSettings").AppendChild(add);
            }
            add.SetAttribute("value", value);
            // Rewrites the whole file in place.
            xdoc.Save(config);
        }
    }
}
