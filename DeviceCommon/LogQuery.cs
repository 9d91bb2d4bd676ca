/*
 * Item exchanged with the log service, used both as the download request and as each entry of a
 * query result.
 */
namespace DeviceCommon
{
    public class LogQuery
    {
        public string LogDateName { get; set; }
        public string KeyWord { get; set; }
        public string UpTime { get; set; }
    }
}
