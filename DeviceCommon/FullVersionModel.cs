/*
 * Adds three settable properties to the inherited VersionModel fields and holds data only, with no
 * logic.
 */
namespace DeviceCommon
{
    /// <summary>
    /// 服务端的新版本信息加上本机的旧版本和启动程序名，写入 tmpVersion.xml 交给升级程序
    /// </summary>
    public class FullVersionModel : VersionModel
    {
        public string OldExternalVersion { get; set; }
        public int OldInternalVersion { get; set; }
        public string StartAPP { get; set; }
    }
}
