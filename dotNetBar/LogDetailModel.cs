/*
 * Defines the summary taken from one device log. LogDetailModel gathers start and run time,
 * software, serial number, flow and user counts, and memory and CPU percentages, all as strings.
 * It also holds a list of per-process CPU rows, AP software and counts, and a nested WLAN block.
 * LogCpuProcessRate is one row of that list, and LogWlanInfoModel is the nested block.
 */
using System.Collections.Generic;

namespace dotNetBar
{
    public class LogDetailModel
    {       

        public string StartTime { get; set; }
        public string RunTime { get; set; }
        public string Software { get; set; }
        public string SerialNumber { get; set; }
        public string UsedFlowCount { get; set; }
        public string UserOnlineCount { get; set; }
        public string MemoryUseScale { get; set; }
        public string Cpu5SecScale { get; set; }
        public string Cpu1MinScale { get; set; }
        public string Cpu5MinScale { get; set; }
        public List<LogCpuProcessRate> ListCpu5SecOver5pct { get; set; }
        public string versionRepository { get; set; }
        public string APSoftware { get; set; }
        public string APCount { get; set; }
        public string APUserCount { get; set; }

        //AC的信息
        public LogWlanInfoModel WlanInfo { get; set; }
        /// <summary>
        /// Every string except versionRepository starts empty, and versionRepository stays null.
        /// The CPU list and WlanInfo are created here so callers can fill them without null checks.
        /// </summary>
        public LogDetailModel()
        {
            StartTime = "";
            RunTime = "";
            Software = "";
            SerialNumber = "";
            UsedFlowCount = "";
            UserOnlineCount = "";
            MemoryUseScale = "";
            Cpu5SecScale = "";
            Cpu1MinScale = "";
            Cpu5MinScale = "";
            ListCpu5SecOver5pct = new List<LogCpuProcessRate>();
            APSoftware = "";
            APCount = "";
            APUserCount = "";
            WlanInfo = new LogWlanInfoModel();
        }
        
    }

    /// <summary>
    /// Rates are stored as text, so any numeric comparison needs the caller to parse them first.
    /// </summary>
    public class LogCpuProcessRate
    {
        public int ID { get; set; }
        public string FiveSecRate { get; set; }
        public string OneMinRate { get; set; }
        public string FiveMinRate { get; set; }
        public string ProcessName { get; set; }
    }

    public class LogWlanInfoModel
    {
        public string SSID { get; set; }
        public string Channel { get; set; }
        public string AssocTime { get; set; }
        public string Protocol { get; set; }
        public string RateDown { get; set; }
        public string RateUp { get; set; }
        public string RSSI { get; set; }
        public string APName { get; set; }
        public string APAddr { get; set; }
        /// <summary>
        /// Every field starts as an empty string, so a value never filled reads as empty rather
        /// than null.
        /// </summary>
        public LogWlanInfoModel()
        {
            SSID = "";
            Channel = "";
            AssocTime = "";
            Protocol = "";
            RateDown = "";
            RateUp = "";
            RSSI = "";
            APName = "";
            APAddr = "";
        }

    }
}
