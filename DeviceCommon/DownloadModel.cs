namespace DeviceCommon
{
    /// <summary>
    /// 日志服务的应答：ReturnValue 为 0 表示成功
    /// </summary>
    public class DownloadModel
    {
        public int ReturnValue { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// 查询时为日志列表，下载时为日志内容（Base64）
        /// </summary>
        public object DownloadData { get; set; }
    }
}
