/*
 * Holds one survey record: a sence, role ID, result, date, the user, and a roleGrade that starts
 * at 0.
 */
using LogTransferAPI.Model;

namespace DeviceCommon.Model
{
    public class DiagnosticsSurvey
    {
      
        public int id { get; set; }
        public string sence { get; set; }
        public double roleId { get; set; }
        public string result { get; set; }
        public string date { get; set; }
        public UserInfo user;
        public int roleGrade = 0;
    }
}
