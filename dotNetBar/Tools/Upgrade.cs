/*
 * Downloads the upgrade package named by a FullVersionModel into the application folder and checks
 * its MD5 against the expected value. It then extracts the package over the installed files and
 * records the new internal version in the start application's config file. A hash mismatch ends
 * the process; any exception is logged and shown as a hint instead of propagating.
 */
using DeviceCommon;
using dotNetBar.FormDesign;
using log4net;
using System;
using System.IO;
using System.Xml;

namespace dotNetBar.Tools
{
    class Upgrade
    {
        /// <summary>
        /// Logs under the Program type's logger name, so upgrade entries appear with the main
        /// program's entries.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(dotNetBar.Program));
        /// <summary>
        /// 进入升级方法，下载并启动更新
        /// </summary>
        public static void GoUpgrade(DeviceCommon.FullVersionModel fvm)
        {
            try
            {
                string zipName = "upgrade.zip";
                //暂时下载到本地
                string filepath = System.Windows.Forms.Application.StartupPath + "\\" + zipName;
                global::Upgrade.DownZip.DownloadFile(fvm.UpgradeDownladUrl,filepath);
                //判断md5值
                string md5 = DeviceCommon.FileMD5Converter.HashFile(filepath); 
                // String.Equals compares ordinally and with case, so the computed hash and
                // UpgradeMD5 must use the same letter case to match.
                if (!String.Equals(md5, fvm.UpgradeMD5))
                {
                    new FormDesign.Hint("升级失败,更新文件被篡改。请邮件联系support@mail.example，我们会尽快帮您处理", false);
                    // Exit follows as soon as the Hint constructor returns, and the downloaded
                    // file is left in the application folder.
                    System.Environment.Exit(0);
                }

                //解压文件,并覆盖现有文件
                global::Upgrade.DownZip.UnZip(filepath, "","", true, true);

                XmlDocument xdoc = new XmlDocument();

                string config = System.Windows.Forms.Application.StartupPath + "\\" + fvm.StartAPP + ".exe.config";
                // When the config file does not exist, the new version is not recorded and no
                // error is raised.
                if (File.Exists(config))
                {
                    xdoc.Load(config);
                    // Adds the key under appSettings when it is absent and otherwise overwrites
                    // its value, so repeated upgrades keep a single entry.
                    XmlNode nodeint = xdoc.SelectSingleNode("/configuration/appSettings/add[@key='UpgradeInternalVersion']");
                    if (nodeint == null)
                    {
                        XmlElement element = xdoc.CreateElement("add");
                        element.SetAttribute("key", "UpgradeInternalVersion");
                        element.SetAttribute("value", fvm.UpgradeInternalVersion);
                        nodeint = xdoc.SelectSingleNode("/configuration/appSettings");
                        nodeint.AppendChild(element);
                    }
                    else
                    {
                        nodeint.Attributes["value"].InnerText = fvm.UpgradeInternalVersion;
                    }
                    xdoc.Save(config);
                    
                }
            }
            catch (AccessViolationException accessE)
            {
                new FormDesign.Hint("工具运行失败，请以管理员身份运行工具！", false);
                logger.Error("工具运行失败，请以管理员身份运行工具！：", accessE);
            }
            catch (IOException ioE)
            {
                new FormDesign.Hint("工具运行失败，请不要同时开启多个应用或关闭应用相关文件！", false);
                logger.Error("主程序被占用，更新失败：", ioE);
            }
            catch (Exception e)
            {
                new FormDesign.Hint("工具运行失败，请将log/app-log文件夹中\"error_xxx.log\"文件发送到support@mail.example，我们会尽快帮您处理", false);
                logger.Error("升级发生异常：", e);
            }
        }
    }
}
