/*
 * Writes finished collection logs to the log folder under the program directory, and lists
 * downloaded logs from dated subfolders of it. SaveLog adds a fault-type line, then assembles the
 * full text through LogSortService.getAllLog. It encodes that text with Encryption.Encode and
 * records the path on the device model and in CommonData.LOG_NAME.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DeviceCommon.Service;
using DeviceCommon.Tools;
using dotNetBar;
using log4net;
namespace DeviceCommon
{
    public class FileOperation
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(FileOperation));

        private static string LogFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"); }
        }

        /// <summary>
        /// 保存采集日志到 log\日志名.txt（编码后），并设为待分析的日志（CommonData.LOG_NAME）。
        /// 数据信息中加 FaultType 行（IPSEC 场景为总部/分支）；末尾加一行“设备名#separator”，
        /// 使日志分析读到最后一条命令的输出。IPSEC 场景两台设备都已采集时，保存总部日志即标记
        /// 联合诊断，collectFinish 随后保存对端日志
        /// </summary>
        public static void SaveLog(DeviceModel dm, string separator)
        {
            string type = CommonData.ButtonFunctionType.ToString();
            if (CommonData.ButtonFunctionType == CommonData.CollectFunctionType.IPSEC)
            {
                // The device at the opposite IP is the branch; any other device counts as the
                // headquarters side.
                bool branch = dm.IP == CommonData.OPPOSITE_IP;
                type = (branch ? CommonData.IPSEC_TYPE.IPSEC_BRANCH : CommonData.IPSEC_TYPE.IPSEC_HQ).ToString();
                if (!branch && CommonData.NET_OVER_NUM > 1)
                {
                    CommonData.IPSEC_TYPE_FLAG = CommonData.IPSEC_TYPE.IPSEC_UNION;
                }
            }
            // Appended before getAllLog so the line is part of the saved text; calling SaveLog
            // twice for one device adds it twice.
            dm.logModel.variableLog.Append(CommonData.LOG_TYPE + type + "\r\n");
            string text = new LogSortService(dm).getAllLog() + dm.Name + "#" + separator + "\r\n";
            Directory.CreateDirectory(LogFolder);
            dm.logFullPath = Path.Combine(LogFolder, dm.logName + ".txt");
            // Overwrites any earlier file of the same name.
            File.WriteAllText(dm.logFullPath, Encryption.Encode(text));
            // Holds only the last saved path, so in the IPSEC case the later of the two saves
            // wins.
            CommonData.LOG_NAME = dm.logFullPath;
            logger.Info("日志已保存：" + dm.logFullPath);
        }

        /// <summary>
        /// log\日期\ 下该设备（按IP）与本机文件夹中的日志：文件名 -> 路径
        /// </summary>
        public static Dictionary<string, string> GetDownFileList(string dateName, string ip)
        {
            Dictionary<string, string> files = new Dictionary<string, string>();
            foreach (string folder in new string[] { ip, "本机" })
            {
                string path = Path.Combine(LogFolder, dateName, folder);
                if (Directory.Exists(path))
                {
                    foreach (string file in Directory.GetFiles(path))
                    {
                        // The IP folder is read first, so a file of the same name in the local
                        // folder replaces its entry. Missing folders are skipped, and an empty
                        // dictionary results when neither exists.
                        files[Path.GetFileName(file)] = file;
                    }
                }
            }
            return files;
        }
    }
}
