namespace DeviceCommon
{
    public class FullVersionModel
    {
        public string DownladUrl { get; set; }
        public string MD5 { get; set; }
        public string NewExternalVersion { get; set; }
        public int NewInternalVersion { get; set; }
        public string OldExternalVersion { get; set; }
        public int OldInternalVersion { get; set; }
        public string StartAPP { get; set; }
        public string UpgradeDownladUrl { get; set; }
        public string UpgradeInternalVersion { get; set; }
        public string UpgradeMD5 { get; set; }
    }
}
