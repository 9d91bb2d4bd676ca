/*
 * Chooses the device commands to run for the current collection mode by combining the mode held in
 * CommonData.ButtonFunctionType with the selected device's type and software version.
 * GetArrayCommandList picks a node prefix, using judgeNBROrEG for the general modes.
 * findXmlCmdList then reads the matching node from Data\{mode}_CMD_LIST.xml and turns its child
 * elements into CmdModel entries. GetDiagDeviceType separately derives a family-plus-major-version
 * label from show version output. The static arrays hold fixed command sequences with brace
 * placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceCommon.Model;
using System.Xml;
using DeviceCommon.Tools;
using System.Text.RegularExpressions;
using System.IO;
using dotNetBar.FormDesign;
using log4net;

namespace dotNetBar
{
    public class CommandList
    {

        static readonly ILog logger = LogManager.GetLogger(typeof(CommandList));



        /// <summary>
        /// Fixed command sequence framed by "first cmd" and "exitdevice". Setup entries such as
        /// "DeviceDriveId:1;" and "TemplateCode:...;" sit among ordinary CLI commands, and "{PCIP}"
        /// stays literal text in this array.
        /// </summary>
        public static String[] ArrayCmdNBR10xSimple = new string[] { "first cmd","terminal length 0", "DeviceDriveId:1;", "TemplateCode:SMB10XNBR;", "PCIP {PCIP}", "show version", "show ip fpm statistics",
                                     "show ip interface brief","show flow-control","show interface,3,2", "show running-config", "show flow-control | include flow-control","terminal no length","exitdevice" };


        /// <summary>
        /// Same layout as the 10.x list above; only the template code differs, and this list uses
        /// "show version detail".
        /// </summary>
        public static string[] ArrayCmdNBR11xSimple = new string[] { "first cmd", "terminal length 0", "DeviceDriveId:1;", "TemplateCode:NBR5_ROUTE;", "PCIP {PCIP}", "show version detail", "show ip fpm statistics",
                                     "show ip interface brief","show flow-control","show interface,3,2", "show running-config", "show flow-control | include flow-control","terminal no length","exitdevice" };


        /// <summary>
        /// PC-side command sequence with no "first cmd" header. It carries {GATEWAY} and
        /// {DNSSERVER} placeholders and still ends with "exitdevice".
        /// </summary>
        public static string[] ArrayComdPC = new string[] { "route print", "ipconfig/all", "netsh wlan sh i", "ping {GATEWAY}", "arp -a",
                                    "ping {DNSSERVER}", "tracert {DNSSERVER}", "exitdevice" };




        /// <summary>
        /// Minimal sequence with only the framing and setup entries and no show commands.
        /// </summary>
        public static string[] ArrayDeviceNoProgressCommand = new string[] { "first cmd","terminal length 0", "DeviceDriveId:1;", "TemplateCode:SWITCH_LOW;",  "PCIP {PCIP}", "terminal no length","exitdevice"  };

        /// <summary>
        /// 获得设备类型
        /// </summary>
        /// <param name="sid">设备类型编号</param>
        /// <returns>设备类型</returns>
        public static string GetDeviceStatus( int sid)
        {
            String status = "未知";
            // Only 0 and 1 have labels; any other number, including negatives, falls to default
            // and returns the same unknown label as the initial value.
            switch (sid)
            {
                 case 0: status = "不通";
                     break;
                 case 1: status = "连通";
                     break;
                default: status = "未知";
                     break;
            }
            return status;

        }


        /// <summary>
        /// Builds the command list for the selected device in the current mode. The switch only
        /// fills cmdhead (the type attribute of the XML node) and possibly hintMsg; the XML file
        /// name always comes from the mode's enum name. Example: PORT_MAP with device "NBR6000" and
        /// version "X 11.1(5)" gives cmdhead "NBR11" and reads PORT_MAP_CMD_LIST.xml. When a device
        /// is rejected, or the mode has no case here, cmdhead stays empty and the lookup searches
        /// for an empty type.
        /// </summary>
        public List<CmdModel> GetArrayCommandList(string strDeviceType, string strSoftVersion, bool hint= true)
        {
            string cmdhead = "";
            string hintMsg = "";

            switch (CommonData.ButtonFunctionType) {
                //这里像上层提供命令
                //拿到被选设备的类型
                case CommonData.CollectFunctionType.IPSEC:
                    logger.Info("在IPSEC模式下 准备获取设备信息");
                    // IPSEC uses the mode name itself as the node type, so device type and version
                    // play no part.
                    cmdhead = CommonData.ButtonFunctionType.ToString();
                    break;
                case CommonData.CollectFunctionType.PORT_MAP:
                    logger.Info("在端口映射收集模式下 准备获取设备信息");
                    // Port mapping, no-internet, wired card and general collection all share the
                    // family-and-version prefix from judgeNBROrEG.
                    judgeNBROrEG(strDeviceType,strSoftVersion,ref cmdhead,ref hintMsg);
                    break;
                case CommonData.CollectFunctionType.NOT_NET:
                    logger.Info("在无法上网信息收集模式下 准备获取设备信息");
                    judgeNBROrEG(strDeviceType, strSoftVersion, ref cmdhead, ref hintMsg);
                    break;
                case CommonData.CollectFunctionType.EVDO:
                    logger.Info("在有线上网卡信息收集模式下 准备获取设备信息");
                    judgeNBROrEG(strDeviceType, strSoftVersion, ref cmdhead, ref hintMsg);
                    break;
                case CommonData.CollectFunctionType.ORIGINAL: //常规
                    logger.Info("在常规信息采集模式下 准备获取设备信息");
                    judgeNBROrEG(strDeviceType, strSoftVersion, ref cmdhead, ref hintMsg);
                    break;
                case CommonData.CollectFunctionType.APP_IDENTIFY:  //应用识别
                    cmdhead = "AR";
                    logger.Info("进入应用信息采集模式");
                    break;
                case CommonData.CollectFunctionType.FAT_AP:
                    logger.Info("进入胖AP命令获取");
                    // Contains is case-sensitive, so the device type must hold the upper-case
                    // marker.
                    if (strDeviceType.Contains("RAP"))
                    {
                        logger.Info("此设备为RAP，符合要求");
                        cmdhead = "FAT_RAP";
                    }
                    else {
                        hintMsg = "此设备不支持 “胖AP采集“~";
                    }
                    break;
                case CommonData.CollectFunctionType.RAC_COMPOSITE:
                    logger.Info("进入 （瘦AP，NBR（RAC）的综合信息收集）");
                    // RAC is tested before NBR; an NBR device qualifies only when its version
                    // string contains "11." anywhere, and the same rule repeats in the three cases
                    // below.
                    if (strDeviceType.Contains("RAC"))
                    {
                        cmdhead = "THIN_RAC_COMPOSITE";
                    }
                    else if (strDeviceType.Contains("NBR") && strSoftVersion.Contains("11."))
                    {
                        cmdhead = "THIN_NBR_COMPOSITE";
                    }
                    else
                    {
                        hintMsg = "此设备不支持 “RAC/NBR-E无线常规信息收集”~";
                    }
                    break;
                case CommonData.CollectFunctionType.RACUNRULED_CARD:
                    logger.Info("进入无线卡信息收集）");
                    if (strDeviceType.Contains("RAC"))
                    {
                        cmdhead = "THIN_RAC_COMPOSITE";
                    }
                    else if (strDeviceType.Contains("NBR") && strSoftVersion.Contains("11."))
                    {
                        cmdhead = "THIN_NBR_COMPOSITE";
                    }
                    else
                    {
                        hintMsg = "此设备不支持 “RAC/NBR-E无线卡信息收集”~";
                    }
                    break;
                case CommonData.CollectFunctionType.THIN_AP_WIFI:
                    if (strDeviceType.Contains("RAC"))
                    {
                        cmdhead = "THIN_RAC_WIFI";
                    }
                    else if (strDeviceType.Contains("NBR") && strSoftVersion.Contains("11."))
                    {
                        cmdhead = "THIN_NBR_WIFI";
                    }
                    else
                    {
                        hintMsg = "此设备不支持 ”WIFI掉线或是无法上线信息收集“~";
                    }
                    break;
                case CommonData.CollectFunctionType.THIN_AP_NOT_ONLINE:
                    if (strDeviceType.Contains("RAC"))
                    {
                        cmdhead = "THIN_RAC_NOT_ONLINE";
                    }
                    else if (strDeviceType.Contains("NBR") && strSoftVersion.Contains("11."))
                    {
                        cmdhead = "THIN_NBR_NOT_ONLINE";
                    }
                    else
                    {
                        hintMsg = "此设备不支持 ”AP无法上线信息收集“~";
                    }
                    break;
            } //命令类型选择
            
            //提示语展示
            if (!string.IsNullOrEmpty(hintMsg) & hint) {
                logger.Info(hintMsg);
                Util.msgHint(hintMsg);
            }
            // Node type comes from the prefix, file name from the mode name.
            List<CmdModel> cmdList = findXmlCmdList(cmdhead.ToString(), CommonData.ButtonFunctionType.ToString());
            logger.Info("获取到设备命令的条数为：" + cmdList.Count);
            // An empty list is returned rather than null, so callers can test Count.
            if (cmdList.Count == 0) {
                logger.Info("获取设备命令失败，检查是否存在此设备命令");
            }

                return cmdList;
        }



        /// <summary>
        /// Returns one CmdModel per element child of the first /Root/AppearanceOfRules node whose
        /// type attribute equals cmdhead. A missing file or node shows a Hint and yields an empty
        /// list, and every path returns a list rather than null.
        /// </summary>
        public List<CmdModel> findXmlCmdList(String cmdhead, String fileName = "DEFAULT")
        {
            List<CmdModel> list = new List<CmdModel>();
            String path = "";
            // Environment.CurrentDirectory is the process working directory, which can differ from
            // the executable's folder if the program was started from elsewhere.
            path = Environment.CurrentDirectory + "\\Data\\" + fileName  + "_CMD_LIST.xml";
            if (!File.Exists(path))
            {
                logger.Info("Data目录下不存在采集命令文件 " + fileName + ".xml，请检查~");
                new Hint("Data目录下不存采集命令 " + fileName + ".xml，请检查~", false);
                return list;
            }
            try
            {


                XmlDocument doc = new XmlDocument();

                doc.Load(path);
                
                // cmdhead is placed between single quotes inside the XPath literal;
                // SelectSingleNode returns only the first node if several share a type.
                string xPath = @"/Root/AppearanceOfRules[@type='" + cmdhead + "']";
                
                //XmlNode  第三布筛选为 type属性为 当前选中的腕上设备的cmdhead
                XmlNode oRootNode= doc.SelectSingleNode(xPath);

                if(oRootNode == null)
                {
                    new Hint(path + "目录下不存在采集命令节点 " + cmdhead + "的节点，请检查~", false);
                    return list;
                }

                foreach (XmlNode xmlNode in oRootNode.ChildNodes)
                {
                    // Comments, whitespace and other non-element children are skipped.
                    if (xmlNode.NodeType == XmlNodeType.Element){
                        // Each element needs an integer group attribute. A missing attribute or a
                        // non-numeric value throws inside the try, and the elements already added
                        // stay in the returned list.
                        list.Add(new CmdModel(int.Parse(xmlNode.Attributes["group"].InnerText), xmlNode.InnerText));
                    }
                }
            }
            catch (Exception ex)
            {

                // Load and parse errors are only logged with no Hint, and the caller receives
                // whatever was collected before the error.
                logger.Error("获取命令列表发生错误：", ex);

            }
            return list;
        }



        /// <summary>
        /// 根据设备版本和设备类型判断应该使用哪条命令
        /// </summary>
        /// <param name="strDeviceType">当前设备类型</param>
        /// <param name="strSoftVersion">当前设备版本</param>
        /// <param name="cmdhead">拼接的命令前缀</param>
        /// <param name="hintMsg">不满足常规收集的情况返回的提示语</param>
        public void judgeNBROrEG(string strDeviceType,string strSoftVersion ,ref string cmdhead,ref string hintMsg) {
            // NBR is checked first; EG, AG, NPE and BCR devices all map to the same NBR prefix and
            // so share XML nodes.
            if (strDeviceType.Contains("NBR"))
            {
                logger.Info("设备类型为NBR");
                cmdhead = "NBR";
            }
            else if (strDeviceType.Contains("EG")
                    || strDeviceType.Contains("AG")
                    || strDeviceType.Contains("NPE")
                    || strDeviceType.Contains("BCR"))
            {
                logger.Info("设备类型为EG");
                cmdhead = "NBR";
            }
            else
            {
                // On rejection cmdhead keeps the value the caller passed, which is empty when
                // called from GetArrayCommandList.
                logger.Info("所选设备不支持 “常规信息收集“");
                hintMsg = "此设备不支持 “常规信息收集”";
                return;
            }

            // The second space-separated token supplies a two-character suffix. Example: "X
            // 11.1(5)B9" splits into ["X", "11.1(5)B9"] and gives "NBR11". A single-token version
            // leaves the bare "NBR".
            String[] versionArray = strSoftVersion.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (versionArray.Length > 1)
            {
                logger.Info("所选设备版本号为：" + versionArray[1].Substring(0,2));
                cmdhead = cmdhead + versionArray[1].Substring(0, 2);
            }

        }



        /// <summary>
        /// Reads show version output and returns a family label such as "NBR" or "NBR11". It
        /// returns "-1" when no known family appears in the description line.
        /// </summary>
        public static String GetDiagDeviceType(String strShowversion)
        {
            String deviceType = "-1";
            String strdeviceName = "";
            String strversion = "";

            // Case-insensitive. The leading .* is greedy and . does not cross line breaks, so the
            // group captures the text inside the last parentheses on the System description line
            // before the fixed vendor trailer.
            string regexStr = @"System description\s*:.*\((.+)\) By Zenvelin Networks";
            Match m = Regex.Match(strShowversion, regexStr, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                strdeviceName = m.Groups[1].Value.Trim();
            }
            // Case-sensitive; captures everything after the colon to the end of that line. No
            // match leaves the version empty, which splits into one element and adds no suffix.
            regexStr = @"System software version :(.*)";
            m = Regex.Match(strShowversion, regexStr);
            if (m.Success)
            {
                strversion = m.Groups[1].Value.Trim();
            }

            // The first matching family wins, so a name containing both "NBR" and "EG" is reported
            // as NBR.
            if (strdeviceName.Contains("NBR"))
            {
                deviceType = "NBR";
            }
            else if (strdeviceName.Contains("EG"))
            {
                deviceType = "EG";
            }
            else if (strdeviceName.Contains("AG"))
            {
                deviceType = "AG";
            }
            else if (strdeviceName.Contains("NPE"))
            {
                deviceType = "NPE";
            }
            else if (strdeviceName.Contains("BCR"))
            {
                deviceType = "BCR";
            }
            // Only major versions 10 and 11 add a suffix, and only to a known family. Any other
            // version leaves the family name bare.
            String[] versionArray = strversion.Split(new Char[] { ' ' });
            if (versionArray.Length > 1 && deviceType != "-1")
            {
                // Example: version "X 10.3(4)" gives "10", so a name containing "EG" becomes
                // "EG10".
                String shortVersion = versionArray[1].Substring(0, 2);
                if (string.Equals(shortVersion, "10"))
                {
                    deviceType = deviceType + "10";
                }
                else if (string.Equals(shortVersion, "11"))
                {
                    deviceType = deviceType + "11";
                }
            }
            return deviceType;
        }

    }
}
