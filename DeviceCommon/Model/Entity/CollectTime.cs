/*
 * Records one collection run: the user, sence, telnet count, total time, the target ipOrMac, and
 * per-thread times in a list that starts empty rather than null.
 */
using LogTransferAPI.Model;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DeviceCommon.Model.Entity
{
    public class CollectTime
    {
        public UserInfo user;
        public string sence { get; set; }
        public int telnetNum { get; set; }
        public int totalTime { get; set; }
        public string ipOrMac { get; set; }
        public List<int> threadTimeList { get; set; }=new List<int>();
    }
}
