// Stand-in for the log-transfer web service's model: an uploaded log with who sent it (also the query key).
namespace LogTransferAPI.Model
{
    public class LogFileModel
    {
        public string Workno { get; set; }
        public string Userid { get; set; }
        public string Keyword { get; set; }
        public string fileName { get; set; }
        /// <summary>
        /// 日志文件内容（Base64）
        /// </summary>
        public string content { get; set; }
        public UserInfo user { get; set; }
    }
}
