/*
 * Holds one row of CPU usage for a process: a number, three usage rates and the process name. The
 * constructor copies setBy5 into secBy5 and mingBy1 into minBy1.
 */
using System;
using System.Xml.Serialization;

namespace DeviceCommon.Model {
    public class CPUUtilizationModel {

        public CPUUtilizationModel(int no, float setBy5, float mingBy1, float minBy5, String process) {
            this.no = no;
            this.secBy5 = setBy5;
            this.minBy1 = mingBy1;
            this.minBy5 = minBy5;
            this.process = process;
        }

        public int no { get; set; }
        public float secBy5 { get; set; }
        public float minBy1 { get; set; }
        public float minBy5 { get; set; }
        public string process { get; set; }


    }
}
