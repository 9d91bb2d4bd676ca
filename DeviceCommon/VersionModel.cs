/*
 * JavaScriptSerializer fills this from the api/Version reply by matching property names, so these
 * names, spelling included, must equal the reply's JSON keys.
 */
namespace DeviceCommon
{
    /// <summary>
    /// 日志服务返回的最新版本信息
    /// </summary>
    public class VersionModel
    {
        public string DownladUrl { get; set; }
        public string MD5 { get; set; }
        public string NewExternalVersion { get; set; }
        public int NewInternalVersion { get; set; }
        public string UpgradeDownladUrl { get; set; }
        public string UpgradeInternalVersion { get; set; }
        public string UpgradeMD5 { get; set; }
    }
}
