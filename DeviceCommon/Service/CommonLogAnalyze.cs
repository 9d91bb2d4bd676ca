/*
 * Reads a log file, passes its whole text through Encryption.Decode and returns the log type from
 * the first line tagged with CommonData.LOG_TYPE, falling back to a 'FaultType:' line, or "" when
 * neither exists.
 */
using DeviceCommon.Tools;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace DeviceCommon.Service
{
   public class CommonLogAnalyze    
    {
        /// <summary>
        /// 查找日志类型
        /// </summary>
        /// <param name="logPath">日志路径</param>
        /// <returns>日志类型</returns>
        public string findLogType(string logPath)
        {
            string logText = Encryption.Decode(File.ReadAllText(logPath));
            // LOG_TYPE is placed into the pattern as regex text; (.+) stops at the line end and
            // Trim drops a trailing \r.
            string patten = CommonData.LOG_TYPE + @"(.+)";
            Match match = Regex.Match(logText, patten);
            if (match.Success)
            {
                return match.Groups[1].Value.Trim();
            }
            else
            {
                //旧诊断
                patten = @"FaultType:(.+)";
                match = Regex.Match(logText, patten);
                if (match.Success)
                {
                    return match.Groups[1].Value.Trim();
                }
                else
                {
                    return "";
                }
            }
        }
    }
}
