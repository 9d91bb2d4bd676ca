/*
 * Holds the text buffers one device's log is built from, plus netLog, a collection of network
 * command output keyed by command or section title. The constants serve two purposes:
 * LogSortService uses them as keys when draining netLog, and the same titles label the banners
 * around each section.
 */
using System.Collections.Specialized;
using System.Text;

namespace DeviceCommon.Model {
    public class LogModuleModel {
        public StringBuilder variableLog = new StringBuilder();
        public NameValueCollection netLog = new NameValueCollection();
        public StringBuilder netLogText = new StringBuilder();
        public StringBuilder localLog = new StringBuilder();
        public StringBuilder pingAndTracertLog = new StringBuilder();

        /// <summary>
        /// VARIABLE, NET_LOG, ALL_LOG_TEXT, TERMINAL_LENGTH_0 and TERMINAL_NO_LENGTH are looked up
        /// as netLog keys by LogSortService.logSort, which pulls them out in a fixed order.
        /// </summary>
        public const string VARIABLE = "-数据信息-";
        public const string NET_LOG = "-网络采集日志-";
        public const string LOCAL_LOG = "-本机采集日志-";
        public const string PING_AND_TRACERT = "-PING 和 TRACERT 日志-";
        public const string ALL_LOG_TEXT = "-全部命令-";
        public const string TERMINAL_LENGTH_0 = "terminal length 0";
        public const string TERMINAL_NO_LENGTH = "terminal no length";
        public const string COMPUTER_PING = "电脑Ping";

        /// <summary>
        /// Keeps the first value stored under a key, because a repeated key is skipped. Calling
        /// netLog.Add directly would instead join both values under that one key.
        /// </summary>
        public void addNetLog(string key,string value)
        {
            if (netLog[key] == null)
            {
                netLog.Add(key, value);
            }
        }

    }
}
