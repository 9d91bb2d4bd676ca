/*
 * Pairs an integer group with a command string. LogSortService uses only the text before the first
 * comma of cmd.
 */
using System;
using System.Xml.Serialization;

namespace DeviceCommon.Model {
    public class CmdModel {

        public int group { get; set; }
        public string cmd { get; set; }

        public CmdModel() {
        }

        public CmdModel(int group, String cmd) {
            this.group = group;
            this.cmd = cmd;
        }

    }
}
