/*
 * Assembles a device's full log text from the buffers in its LogModuleModel. getAllLog wraps each
 * non-empty buffer in START/END banners. It builds the network section from the device Name plus
 * '#' and then netLog, drained in a fixed order by logSort. Every copy step in logSort also
 * removes what it copies, so an entry claimed by an earlier step is not repeated later, and a
 * final catch-all takes what is left. findTypeAndSoftware separately reads the device type and
 * software version from command output into a DeviceModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using DeviceCommon.Model;
using dotNetBar;
using log4net;

namespace DeviceCommon.Service {
    class LogSortService {

        private LogModuleModel logModule;
        private DeviceModel dm;

        public LogSortService( DeviceModel dm) {

            this.dm = dm;
            // logModule is the device's own logModel object, so reassigning its buffers in
            // getAllLog changes what the device holds.
            logModule = dm.logModel;
        }

        /// <summary>
        /// Rewrites the shared buffers in place and drains netLog, so it should run once per
        /// device. A second call would wrap banners again and append Name again.
        /// </summary>
        public String getAllLog() {
            //1.数据信息
            logModule.variableLog = separator("-数据信息-", logModule.variableLog);
            //2.本机采集日志
            logModule.localLog = separator("-本机采集日志-", logModule.localLog);
            //3.ping和tracert日志
            logModule.pingAndTracertLog = separator("-PING 和 TRACERT 日志-", logModule.pingAndTracertLog);
            //4.网络采集日志
            logModule.netLogText.Append(dm.Name + "#");
            logModule.netLogText.Append(logSort(logModule.netLog));
            logModule.netLogText = separator("-网络采集日志-", logModule.netLogText);

            // Sections are joined in this order: data, network, local, then ping/tracert. Because
            // Append is called on variableLog, that buffer ends up holding the whole text.
            return logModule.variableLog.Append(logModule.netLogText)
                .Append(logModule.localLog).Append(logModule.pingAndTracertLog).ToString();
        }

        /// <summary>
        /// A null or empty section is returned as it is, so it gets no banner. Otherwise a new
        /// builder is made with START, the content, then END followed by a blank line.
        /// </summary>
        public StringBuilder separator(String moduleName, StringBuilder content) {
            if (content == null || content.Length == 0)
                return content;

            string startStr = @"**************************** START " + moduleName + " *************************************" + "\r\n";
            string endStr = "\r\n**************************** END " + moduleName + " ***************************************\r\n\r\n";
            StringBuilder contentNew = new StringBuilder(startStr + content + endStr);
            return contentNew;
        }



        //logger
        private static readonly ILog logger = LogManager.GetLogger(typeof(LogSortService));

        /// <summary>
        ///  不能更改顺序
        /// </summary>
        /// <param name="nvc"></param>
        /// <returns></returns>
        public StringBuilder logSort(NameValueCollection nvc) {
            StringBuilder logText = new StringBuilder();

            //将已匹配的模块日志，赋给文本；将键从集合中删除，剩下的未匹配条目后赋给文本。
            //1提取数据信息 2提取全部命令
            copyCmd(nvc, logText, LogModuleModel.VARIABLE);      //根据key查找（下标）
            copyCmd(nvc, logText, LogModuleModel.ALL_LOG_TEXT);   //根据key查找（下标）
            //提取一次命令 日志
            String regexStr = "";
            copyCmd(nvc, logText, LogModuleModel.NET_LOG);
            copyCmd(nvc, logText, LogModuleModel.TERMINAL_LENGTH_0);

            //提取命令列表中的命令
            for (int i = 0; i < dm.CommandList.Count; i++) {
                // Only the part of cmd before the first comma is used. Each {...} placeholder
                // becomes '.+', so 'show interface {name}' matches keys such as 'show interface
                // g0/1'.
                string cmd = dm.CommandList[i].cmd.Split(',')[0];
                regexStr = System.Text.RegularExpressions.Regex.Replace(cmd, "{.+?}", ".+").Trim();
                // The pattern is not anchored, so it can match anywhere within a trimmed key.
                copyCmdByRegex(nvc, logText, regexStr);
            }

            //提取PING命令
            regexStr = "ping.+";
            copyCmdByRegex(nvc, logText, regexStr);
            copyCmd(nvc, logText, LogModuleModel.TERMINAL_NO_LENGTH);

            //提取ping和tracert日志
            copyCmd(nvc, logText, LogModuleModel.PING_AND_TRACERT);
            regexStr = LogModuleModel.COMPUTER_PING + ".+";
            copyCmdByRegex(nvc, logText, regexStr);

            //提取本机采集日志
            copyCmd(nvc, logText, LogModuleModel.LOCAL_LOG);
            //其他

            copyCmdByRegex(nvc, logText, ".+");

            // The '.+' pass has already moved every entry whose trimmed key is non-empty, in
            // insertion order.
            return logText;
        }


        /// Summary:
        ///     查找型号
        public void findTypeAndSoftware(ref DeviceModel dm, String content) {
            //1.型号
            string typeStr = "";
            // Content containing RAC or RAP captures everything between the colon and the trailing
            // 'By ... Networks' phrase. Other content captures only the parenthesized text just
            // before that phrase.
            if(content.Contains("RAC") || content.Contains("RAP"))
            {
                typeStr = @"System description *:(.+)By Zenvelin Networks";
            }
            else
            {
                typeStr = @"System description *:.*\((.+)\) By Zenvelin Networks";
            }
            
            Match match = Regex.Match(content, typeStr, RegexOptions.IgnoreCase);
            // If there is no match, DeviceType keeps its previous value.
            if (match.Success) {
                dm.DeviceType = match.Groups[1].Value.Trim();
            }
            // This match is case-sensitive, unlike the type match. '.' stops at a newline, and
            // Trim drops a trailing \r.
            typeStr = @"System software version :(.*)";
            match = Regex.Match(content, typeStr);
            if (match.Success)
            {
                dm.SoftVersion = match.Groups[1].Value.Trim();
            }
        }

        /// Summary:
        ///     通过正则表达式复制命令
        /// Parameters:
        ///   nvc:
        ///     命令集合
        ///
        ///   patten:
        ///     正则表达式
        public void copyCmdByRegex(NameValueCollection nvc, StringBuilder logText, String patten) {
            // AllKeys is a separate array, so removing entries inside the loop does not disturb
            // iteration.
            foreach (var key in nvc.AllKeys) {
                bool isMatch = Regex.IsMatch(key.Trim(), patten);
                if (isMatch) {
                    logText.Append(nvc[key]);
                    nvc.Remove(key);
                }
            }
        }
        /// <summary>
        /// 从源日志中复制并删除对应内容；  从根据KEY复制
        /// </summary>
        /// <param name="nvc"></param>
        /// <param name="logText"></param>
        /// <param name="key"></param>
        public void copyCmd(NameValueCollection nvc, StringBuilder logText, string key) {
            // A missing key appends nothing, since the indexer returns null and appending a null
            // string adds nothing. Removing an absent key also does nothing.
            logText.Append(nvc[key]);
            nvc.Remove(key);
        }
    }
}
