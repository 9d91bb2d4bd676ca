/*
 * Holds process-wide settings and flags as public static fields, along with enumerations for
 * diagnostic versions, fault categories, device sources and feedback forms. Any code can read or
 * change these fields; PingClass, for example, loops until NET_OVER_NUM becomes non-zero and skips
 * its log when STOP_UNEXPECTED is set.
 */
using System.Collections.Generic;

namespace DeviceCommon.Tools
{
    public class CommonData
    {
        public enum DIAGNOSTICS_VERSION
        {
            /// <summary>
            /// Numbering starts at 1, so SELECT_DIAGNOSTICS_VERSION, which has no initializer,
            /// holds 0 (no named member) until it is assigned.
            /// </summary>
            NBR10 = 1,
            NBR11 = 2,
            EVDO = 3,
            LMBAS = 4,
            FE = 5
        }

        //标志是否有诊断
        public static bool HAS_DIAGNOSTICS = false;

        //最后选择的是大版本还是小版本
        public static DIAGNOSTICS_VERSION SELECT_DIAGNOSTICS_VERSION;

        //文件分隔符
        public static string VARIABLE_SEPARATOR = "::";

        /// <summary>
        /// 命令行每条命令的开头
        /// </summary>
        public static List<string> CMD_HEAD_LIST = new List<string>() { ">", "正在 Ping " };

        public static bool HEAD_FLAG_WRITE = false;
        public static bool END_FLAG_WRITE = false;

        //标记本地检测是否结束
        public static bool LOCAL_OVER = false;
        //1表示ping，2表示tracert
        public static int NET_OVER_NUM = 0;
        /// <summary>
        /// Evaluates to 'FaultType::'. This depends on VARIABLE_SEPARATOR being declared above it,
        /// because static fields initialize in textual order.
        /// </summary>
        public static string LOG_TYPE = "FaultType" + VARIABLE_SEPARATOR;

        public static string DEFAULT_IP = "";
        //对象的网络时候正常
        public static string OPPOSITE_IP = "";

        //  是否有多个设备同时登录
        public static int DEVICE_NUM = 0;

        //发生异常时，停止登录
        public static bool STOP_UNEXPECTED = false;

        //如果本机停止了，就不要请求对端的诊断结果
        public static bool LOCAL_STOP = false;

        //是否显示日志界面
        public static bool SHOW_LOG = true;


        //检测集合
        public enum CollectFunctionType
        {
            /// <summary>
            /// Every value is given explicitly, so reordering the members does not change stored
            /// numbers. NO_CHOOSE = 0 is also the enum's default value.
            /// </summary>
            NO_CHOOSE = 0,     //没有选择
            NOT_NET = 1,       //断网
            EVDO = 2,			//PSTN-EVDO拨号异常
            IPSEC = 3,			//IPSEC隧道异常
            PORT_MAP = 4,			//端口映射失败
            ORIGINAL = 5,			//无节目
            APP_IDENTIFY = 6, //业务识别失败
            FAT_AP = 7,    //FAT AP
            RAC_COMPOSITE = 8,   //RAC复合型
            RACUNRULED_CARD = 9,     //RAC不规则卡
            THIN_AP_WIFI = 10,     //Thin AP WIFI
            THIN_AP_NOT_ONLINE = 11,     //Thin AP 不在线
            COLLE_AC = 12,     //AC信息收集
            EG = 13,     //其他故障
            ThinFatNotOnLineCollect = 14     //瘦胖AP不在线
        }
               

        //站内新增终端的类型
        public enum DEVICE_SOURCE
        { 
            /// <summary>
            /// These members have no explicit values, so they are numbered 0 to 3 in declaration
            /// order. HISTORY is therefore default(DEVICE_SOURCE), while DEVICE_SOURCE_RECORD
            /// starts at NO_FIND.
            /// </summary>
            HISTORY,  //历史记录
            ADD_DEVICE,  //新增设备
            NO_FIND,       //未找到
            FROM_OPPOSITE_HISTORY  //对端设备
        }

        //在完成页面是选择什么原因打开日志页面的
        public enum EVALUATE_TYPE
        { 
            HELPFUL, //有帮助的
            NO_HELP,  //没帮助
            STAR_LEVEL  //星级
        }
        
        //问题类型
        public enum QUESTION_TYPE
        { 
            RADIO,       //单选题
            CHECKBOX,    //复选框
            STAR_LEVEL,  //星级评价
            SUGGEST       //意见建议
        }

        //评价结果的等级
        public enum RESULT_GRADE
        { 
            /// <summary>
            /// Values run from 2 down to -1, so a higher number means a more urgent grade.
            /// </summary>
            URGENCY = 2,    //紧急
            IMPORTANCE = 1,   //重要
            COMMOM = 0,     //普通
            GENERAL = -1    //一般
        }

        //单复选框提交类型
        public enum RADIO_TYPE
        { 
            YES,
            NO,
            NO_CHOOSE
        }

        public static string LOG_NAME = "";
        public static string LogLoadCurrentPath = "";

        //预收集与预登录是否配合使用
        public static bool collectBeforeCmd = false;

        //record the ipsec type is which
        public enum IPSEC_TYPE
        { 
            IPSEC_HQ = 0,
            IPSEC_BRANCH = 1,
            IPSEC_UNION = 2,
            NO_CHOOSE = 3
        };

        /// <summary>
        /// Starts at NO_CHOOSE (3) rather than the enum default of 0, which is IPSEC_HQ.
        /// </summary>
        public static IPSEC_TYPE IPSEC_TYPE_FLAG = IPSEC_TYPE.NO_CHOOSE;
        
        public static DEVICE_SOURCE DEVICE_SOURCE_RECORD = DEVICE_SOURCE.NO_FIND;

        public static bool INTERNAL_VERSION = false;
        //当没有搜索到不通的设备的时候，显示默认值
        public static string TROUBLE_IP = "";
        public static string TROUBLE_MAC = "";

        public static bool OPEN_DEBUG = false;
        public static bool loginAP = false;

        public static CollectFunctionType ButtonFunctionType = CollectFunctionType.NO_CHOOSE;
    }
}
