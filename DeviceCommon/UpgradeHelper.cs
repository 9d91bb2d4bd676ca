/*
 * Checks whether a newer build is available and, if so, starts an external updater.
 * CheckNewVersion compares the internal version number fetched through LogDeal.GetVersion with the
 * InternalVersion app setting. Only when the fetched number is strictly greater does it return a
 * FullVersionModel combining both; otherwise, or on any exception, it returns null. StarUpgrade
 * takes that model, writes it to tmpVersion.xml through XmlOperation.CreateXmlVersion, and then
 * starts Upgrade.exe from the current directory.
 */
using System;
using System.Configuration;
using System.Diagnostics;

namespace DeviceCommon
{
    public class UpgradeHelper
    {
        static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(UpgradeHelper));

        public static FullVersionModel CheckNewVersion()
        {
            int newInterverMmber = 0;
            int oldInterverMmber = 0;

            try
            {
                string startAPP = ConfigurationManager.AppSettings["StartAPP"];
                VersionModel vm = LogDeal.GetVersion(startAPP);

                newInterverMmber = vm.NewInternalVersion;

                string oldInterverMmberStr = ConfigurationManager.AppSettings["InternalVersion"];
                // A missing or non-numeric setting parses as 0, so any positive remote version
                // counts as newer.
                int.TryParse(oldInterverMmberStr, out oldInterverMmber);

                if (newInterverMmber > oldInterverMmber)
                {
                    FullVersionModel fvm = new FullVersionModel();
                    fvm.DownladUrl = vm.DownladUrl;
                    fvm.MD5 = vm.MD5;
                    fvm.NewExternalVersion = vm.NewExternalVersion;
                    fvm.NewInternalVersion = vm.NewInternalVersion;
                    fvm.UpgradeInternalVersion = vm.UpgradeInternalVersion;
                    fvm.UpgradeDownladUrl = vm.UpgradeDownladUrl;
                    fvm.UpgradeMD5 = vm.UpgradeMD5;
                    fvm.OldExternalVersion = ConfigurationManager.AppSettings["ExternalVersion"];
                    fvm.OldInternalVersion = oldInterverMmber;
                    fvm.StartAPP = startAPP;
                    return fvm;
                }
            }
            catch (Exception ex)
            {
                logger.Error("更新失败：", ex);
                return null;
            }
            
            return null;
        }

        public static bool StarUpgrade(FullVersionModel fvm)
        {
            try
                {
                string newExterVer = fvm.NewExternalVersion;
                string newDownladUrl = fvm.DownladUrl;
                string newMD5 = fvm.MD5;

                // This changes the caller's model object, and each call appends the extension
                // again.
                fvm.StartAPP += ".exe";

                XmlOperation.CreateXmlVersion(fvm);
                System.Threading.Thread.Sleep(5);

                // Runs only after the XML has been saved. If CreateXmlVersion throws, the catch
                // logs the error and the method returns false without starting the updater.
                Process.Start(Environment.CurrentDirectory + "\\Upgrade.exe");

                logger.Info("启动更新程序 Upgrade.exe");

                return true;
            }
            catch (Exception ex)
            {
                logger.Error("更新错误：", ex);
            }
            return false;
        } 
    }
}
