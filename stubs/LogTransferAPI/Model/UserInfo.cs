// Stand-in for the log-transfer web service's model: who sent a record (the program's PC and version).
namespace LogTransferAPI.Model
{
    public class UserInfo
    {
        public string deviceIP { get; set; }
        public string deviceName { get; set; }
        public string version { get; set; }
        public string versionType { get; set; }
    }
}
