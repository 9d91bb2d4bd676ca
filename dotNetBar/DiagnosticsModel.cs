/*
 * Holds one diagnostic finding: a numeric ID, result text, string-to-integer information pairs, a
 * suggestion, a merge flag, ping statistics keyed by string, and a grade.
 */
using DeviceCommon.Model;
using System.Collections.Generic;

namespace dotNetBar {
    public class DiagnosticsModel {
        public double ID { get; set; }
        public string Result { get; set; }
        public List<KeyValuePair<string,int>> InfomationList { get; set; }
        public string Suggest { get; set; }
        public bool Merge { get; set; }

        public Dictionary<string, PingCountModel> ruleA { get; set; }
        public int grade { get; set; }
        /// <summary>
        /// The constructor leaves ruleA null and grade 0, while the other members start empty or
        /// false.
        /// </summary>
        public DiagnosticsModel() {
            ID = 0;
            Result = "";
            InfomationList = new List<KeyValuePair<string,int>>();
            Suggest = "";
            Merge = false;
        }
    }
}
