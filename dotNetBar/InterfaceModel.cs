/*
 * Holds the values for one network interface: name, short name, address and mask, duplex, link
 * status, and the CRC error, drop and no-buffer figures. Each of the three counters is kept both
 * as a display string and as a list of float values. Every private string starts as an empty
 * string and every list starts empty, so reads return non-null values until a setter assigns null.
 */
using System.Collections.Generic;

namespace dotNetBar {
    public class InterfaceModel {
        private string interfaceName="";
        private string simpleName = "";
        private string iPandMask = "";
        private string bandWidth = "";
        private string doubleRate = "";
        private string status = "";
        private string cRCError = "";
        private string dropReport = "";
        private string noBuffer = "";
        private List<float> listCRCError = new List<float>();
        private List<float> listDropReport = new List<float>();
        private List<float> listNoBuffer = new List<float>();
        /// <summary>
        /// currentUpBand and currentDownBand are public fields with no initializer, so unlike the
        /// private fields they start null.
        /// </summary>
        public string currentUpBand;
        public string currentDownBand;

        //接口行
        public string InterfaceName {
            get { return interfaceName; }
            set { interfaceName = value; }
        }
        //简化名
        public string SimpleName {
            get { return simpleName; }
            set { simpleName = value; }
        }
        //地址
        public string IPandMask {
            get { return iPandMask; }
            set { iPandMask = value; }
        }
        //双工
        public string DoubleRate {
            get { return doubleRate; }
            set { doubleRate = value; }
        }
        //链路状态
        public string Status {
            get { return status; }
            set { status = value; }
        }
        //大纲-CRC错误
        public string CRCError {
            get { return cRCError; }
            set { cRCError = value; }
        }
        /// <summary>
        /// The setter replaces the list object itself, so code still holding the old list will not
        /// see later additions.
        /// </summary>
        public List<float> ListCRCError {
            get { return listCRCError; }
            set { listCRCError = value; }
        }
        //大纲-丢包
        public string DropReport {
            get { return dropReport; }
            set { dropReport = value; }
        }
        /// <summary>
        /// Drop values are kept as floats beside the DropReport text, and the setter swaps the list
        /// as ListCRCError's does.
        /// </summary>
        public List<float> ListDropReport {
            get { return listDropReport; }
            set { listDropReport = value; }
        }
        //大纲-队列耗尽
        public string NoBuffer {
            get { return noBuffer; }
            set { noBuffer = value; }
        }
        /// <summary>
        /// No-buffer values follow the same pattern: a float list alongside the NoBuffer string,
        /// replaced whole by the setter.
        /// </summary>
        public List<float> ListNoBuffer {
            get { return listNoBuffer; }
            set { listNoBuffer = value; }
        }
    }
}
