/*
 * Serves a temporary folder through LogTransferServer on port 5091 and writes version.json into
 * it. The tests then check what UpgradeHelper.CheckNewVersion makes of that file, and whether a
 * downloaded package matches UpgradeMD5. The constructor gives each test a fresh folder and
 * server, and Dispose stops the server before deleting the folder. The LogServer collection groups
 * these tests with others that use that server.
 */
using System;
using System.IO;
using DeviceCommon;
using LogTransferAPI.Server;
using Xunit;

namespace TordeRen.Tests
{
    /// <summary>
    /// The version check and the upgrade package checksum against the stand-in's version file
    /// (App.config: StartAPP TordeRen, InternalVersion 3).
    /// </summary>
    [Collection("LogServer")]
    public class UpgradeTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "upgrade-" + Guid.NewGuid().ToString("N"));
        readonly LogTransferServer server;

        public UpgradeTests()
        {
            Directory.CreateDirectory(dir);
            server = new LogTransferServer(5091, dir);
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Builds the JSON by hand; only StartAPP and NewInternalVersion vary, and UpgradeMD5 is
        /// the checksum the download test expects for the content "abc".
        /// </summary>
        void versionFile(int internalVersion, string app = "TordeRen")
        {
            File.WriteAllText(Path.Combine(dir, "version.json"), "{\"StartAPP\":\"" + app + "\",\"NewInternalVersion\":" + internalVersion
                + ",\"NewExternalVersion\":\"2.2\",\"UpgradeInternalVersion\":\"5\",\"UpgradeDownladUrl\":\"upgrade.zip\",\"UpgradeMD5\":\"900150983cd24fb0d6963f7d28e17f72\"}");
        }

        [Fact]
        public void OnlyAHigherInternalVersionForThisProgramIsAnUpgrade()
        {
            versionFile(4);
            // NewInternalVersion 4 against the program's own 3 counts as an upgrade, and the
            // relative download name comes back as a full URL under the server's /files/ path.
            FullVersionModel fvm = UpgradeHelper.CheckNewVersion();
            Assert.Equal(3, fvm.OldInternalVersion);
            Assert.Equal("5", fvm.UpgradeInternalVersion);
            Assert.Equal("http://127.0.0.1:5091/files/upgrade.zip", fvm.UpgradeDownladUrl);

            // An equal version, or a higher one for a different StartAPP, gives null.
            versionFile(3);
            Assert.Null(UpgradeHelper.CheckNewVersion());
            versionFile(4, "Other");
            Assert.Null(UpgradeHelper.CheckNewVersion());
        }

        [Fact]
        public void DownloadedPackageMatchesTheRecordedMD5OnlyWhenUnchanged()
        {
            versionFile(4);
            FullVersionModel fvm = UpgradeHelper.CheckNewVersion();
            string zip = Path.Combine(dir, "download.zip");
            File.WriteAllText(Path.Combine(dir, "upgrade.zip"), "abc");
            global::Upgrade.DownZip.DownloadFile(fvm.UpgradeDownladUrl, zip);
            Assert.Equal(fvm.UpgradeMD5, FileMD5Converter.HashFile(zip));

            // Changing one byte of the served file changes its hash, so the same recorded MD5 no
            // longer matches.
            File.WriteAllText(Path.Combine(dir, "upgrade.zip"), "abd");
            global::Upgrade.DownZip.DownloadFile(fvm.UpgradeDownladUrl, zip);
            Assert.NotEqual(fvm.UpgradeMD5, FileMD5Converter.HashFile(zip));
        }
    }
}
