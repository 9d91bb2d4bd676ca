/*
 * Static helpers used across the UI: user and PC identity lookups, an operation record posted on a
 * background thread, reflection-based shallow cloning, and recent-file listing. It also holds MAC
 * and interface name conversions, encoding conversions, and toast and dialog wrappers.
 * findUserInfo combines findPCIP, the host name and the InternalVersion app setting, and
 * operateRecord sends that together with the operation type. findSence reads mode state from
 * CommonData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DeviceCommon;
using DeviceCommon.Tools;
using dotNetBar.FormDesign;
using LogTransferAPI.Model;
using log4net;
using System.Threading;
using System.Reflection;
using System.Configuration;
using System.IO;
using System.Net;
using DeviceCommon.Model;
using DevComponents.DotNetBar;
using System.Drawing;


namespace dotNetBar
{
public class Util
{

    static readonly ILog logger = LogManager.GetLogger(typeof(Util));


    /// <summary>
    /// Escapes regex metacharacters so the input can be used as a literal pattern. Backslashes are
    /// doubled first, so the backslashes added for other characters are not doubled again. Each
    /// distinct metacharacter is replaced across the whole string once, tracked by hasFilter,
    /// because a second pass would add another backslash. Example: "a.b.c" becomes "a\.b\.c". Null
    /// and empty input are returned unchanged.
    /// </summary>
    public static String FilterString(String input)
    {

        if (string.IsNullOrEmpty(input))
            return input;
        input = input.Replace(@"\", @"\\");
        Regex ex = new Regex(@"[\*\.\?\+\$\^\[\]\(\)\{\}\|\/]");
        MatchCollection mc = ex.Matches(input);
        List<String> hasFilter = new List<string>();
        foreach (Match v in mc)
        {
            if (hasFilter.Contains(v.Value))
                continue;
            input = input.Replace(v.Value, @"\" + v.Value);
            hasFilter.Add(v.Value);
        }
        return input;
    }


    /// <summary>
    /// 获取当前用户信息
    /// </summary>
    /// <returns>用户信息</returns>
    public static UserInfo findUserInfo() {
        // Performs a DNS lookup through findPCIP. The version number comes from the
        // InternalVersion app setting, which is null when the key is absent, while the label
        // follows CommonData.INTERNAL_VERSION.
        UserInfo userInfo = new UserInfo();
        userInfo.deviceIP = findPCIP();
        userInfo.deviceName = Dns.GetHostName();
        userInfo.version = ConfigurationManager.AppSettings["InternalVersion"];
        if (CommonData.INTERNAL_VERSION)
        {
            userInfo.versionType = "内部版";
        }
        else {
            userInfo.versionType = "客户版";
        }
        return userInfo;
    }

    /// <summary>
    /// 判断应用场景
    /// </summary>
    /// <returns></returns>
    public static String findSence() {

        // In IPSEC mode the more specific IPSEC_TYPE_FLAG is reported instead of the generic mode
        // name.
        if (CommonData.ButtonFunctionType.Equals(CommonData.CollectFunctionType.IPSEC))
        {
            return CommonData.IPSEC_TYPE_FLAG.ToString();
        }
        return CommonData.ButtonFunctionType.ToString();
    }

    /// <summary>
    /// 向后台记录点击操作-Post
    /// </summary>
    /// <param name="oprateType">操作类型</param>
    public static void operateRecord(string oprateType)
    {
        // Runs on a new thread so the caller does not wait for the user lookup and the POST; the
        // response is discarded.
        Thread workThread = new Thread(() =>
        {
            logger.Info(oprateType);
            OperateStatistics os = new OperateStatistics();
            os.operateType = oprateType;
            os.operateTime = DateTime.Now.ToString();
            os.user = findUserInfo();
            HttpClientUtil.doPostMethodToObj<DownloadModel>("api/Operate", os);
        });
        // Background threads do not keep the process alive, so a record still in flight can be
        // lost when the application exits.
        workThread.IsBackground = true;
        workThread.Start();
    }

    /// <summary>
    /// 名称长度处理
    /// </summary>
    /// <param name="name">展示名称</param>
    /// <returns>处理后名称</returns>
    public static String nameTooLongDeal(String name) {

        // Example: a 40-character name becomes its first 30 characters plus "...", 33 in total;
        // names of 30 or fewer characters pass through.
        if (name.Length > 30) {
            return name.Substring(0, 30) + "...";
        }
        return name;
    }

    /// <summary>
    /// 克隆实体
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="controlToClone">克隆对象</param>
    /// <returns>克隆结果</returns>
    public static T cloneObject<T>(T controlToClone)
    {
        // Shallow copy: each writable public instance property is assigned from the source, so
        // reference-type values are shared with it, and read-only properties are not copied. T
        // needs a public parameterless constructor for Activator.CreateInstance. WindowTarget is
        // skipped by name.
        PropertyInfo[] controlProperties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
        T instance = System.Activator.CreateInstance<T>();
        foreach (PropertyInfo propInfo in controlProperties)
        {
            if (propInfo.CanWrite)
            {
                if (propInfo.Name != "WindowTarget")
                    propInfo.SetValue(instance, propInfo.GetValue(controlToClone, null), null);
            }
        }
        return instance;
    }


    /// <summary>
    /// 克隆控件
    /// </summary>
    /// <typeparam name="T">控件类型</typeparam>
    /// <param name="controlToClone">克隆控件</param>
    /// <returns>克隆结果</returns>
    public static T cloneObjectByControl<T>(T controlToClone) where T : Control
    {
        // Same copy as cloneObject, restricted to Control types; setters run in the order
        // GetProperties returns the properties.
        PropertyInfo[] controlProperties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
        T instance = System.Activator.CreateInstance<T>();   
        foreach (PropertyInfo propInfo in controlProperties)
        {
            if (propInfo.CanWrite)
            {
                if (propInfo.Name != "WindowTarget")
                    propInfo.SetValue(instance, propInfo.GetValue(controlToClone, null), null);
            }
        }
        return instance;
    }

    /// <summary>
    /// 获取PCIP
    /// </summary>
    /// <returns>当前电脑IP</returns>
    public static String findPCIP()
    {
        IPHostEntry host;
        // Returns the first address the host name resolves to; on machines with several adapters
        // that is whichever the resolver lists first.
        host = Dns.Resolve(Dns.GetHostName());
        IPAddress ip = host.AddressList[0];
        return ip.ToString();
    }

    /// <summary>
    /// 获取目录下最后几个创建的文件
    /// </summary>
    /// <param name="count">文件数目</param>
    /// <param name="Path">需要查询的目录路径</param>
    /// <returns>文件数目对象</returns>
    public static List<string> GetLatestFiles(int count, string Path = null)
    {
        // A null path defaults to the log folder under the working directory.
        if (Path == null)
        {
            Path = Environment.CurrentDirectory + "\\log\\";
        }
        // Sorts by creation time, newest first, then takes the first count entries. A count above
        // the number of files returns all of them, and zero or a negative count returns none.
        return (from f in Directory.GetFiles(Path).Select(f => new { f, fi = new FileInfo(f) })
                orderby f.fi.CreationTime descending
                select f.fi.FullName).Take(count).ToList();
    }


    /// <summary>
    /// MAC地址格式转换：xxxx.xxxx.xxxx --> xx:xx:xx:xx:xx:xx
    /// </summary>
    /// <param name="mach"></param>
    /// <returns></returns>
    public static string macHToMacX(string mach)
    {
        // Example: "aabb.ccdd.eeff" becomes "aa:bb:cc:dd:ee:ff". \S accepts any non-space
        // character, not only hex digits, and any other shape returns null.
        String macRegexp = @"^(\S{2})(\S{2})\.(\S{2})(\S{2})\.(\S{2})(\S{2})$";
        Match m = Regex.Match(mach, macRegexp);
        if (m.Success)
        {
            string macx = m.Groups[1].Value.Trim() + ":"
                        + m.Groups[2].Value.Trim() + ":"
                        + m.Groups[3].Value.Trim() + ":"
                        + m.Groups[4].Value.Trim() + ":"
                        + m.Groups[5].Value.Trim() + ":"
                        + m.Groups[6].Value.Trim();
            return macx;
        }
        return null;
    }

    public static string macXToMacH(string mach)
    {
        // Converts the dash form to the dotted form: "AA-BB-CC-DD-EE-FF" becomes "AABB.CCDD.EEFF".
        // Case is kept, and input that does not match returns null.
        String macRegexp = @"^(\S{2})-(\S{2})-(\S{2})-(\S{2})-(\S{2})-(\S{2})$";
        Match m = Regex.Match(mach, macRegexp);
        if (m.Success)
        {
            string macx = m.Groups[1].Value.Trim() + m.Groups[2].Value.Trim() + "."
                + m.Groups[3].Value.Trim() + m.Groups[4].Value.Trim() + "."
                + m.Groups[5].Value.Trim() + m.Groups[6].Value.Trim();
            return macx;
        }
        return null;
    }

    /// <summary>
    /// 信息框
    /// </summary>
    /// <param name="msg">提示信息</param>
    /// <param name="position">展示框的位置</param>
    public static void notification(Control parent, String msg, eToastPosition position = eToastPosition.TopRight)
    {
        // Shows a toast over parent for 3000 ms with no image and a blue glow.
        DevComponents.DotNetBar.ToastNotification.Show(parent, msg, (Image)null, 3000, eToastGlowColor.Blue, position);
    }



    /// <summary>
    /// 弹出框提示
    /// </summary>
    /// <param name="msg"></param>
    public static void msgHint(String msg)
    {
        // Opens a Hint dialog with a confirm button, then logs the message.
        new Hint().hintByOK(msg, "确认");
        logger.Info("提示信息：" + msg);
    }






    /// <summary>
    /// 编码转换
    /// </summary>
    /// <param name="srcEncoding">源编码格式</param>
    /// <param name="dstEncoding">目的编码</param>
    /// <param name="srcStr">要转换源字符串</param>
    /// <returns>转换结果</returns>
    public static String TransferEncoding(Encoding srcEncoding, Encoding dstEncoding, String srcStr)
    {
        byte[] bTemp;
        // The string is encoded with srcEncoding, the bytes are converted to dstEncoding, and the
        // result is decoded with dstEncoding.
        byte[] bytes = srcEncoding.GetBytes(srcStr);
        bTemp = Encoding.Convert(srcEncoding, dstEncoding, bytes);

        return dstEncoding.GetString(bTemp);
    }
    

    /// <summary>
    /// 编码转换 
    /// </summary>
    /// <param name="str_origin"></param>
    /// <param name="encoding"></param>
    /// <returns></returns>
    public static String ConvertEncoding(String str_origin, String encoding)
    {
        // Treats each char as one byte, keeping only its low 8 bits, then decodes those bytes with
        // the named encoding. This reinterprets text that was read one byte per char. Example with
        // UTF-8: chars 0xC3 0xA9 become "é". An unknown encoding name makes GetEncoding throw.
        char[] charArray = str_origin.ToCharArray();
        byte[] bytesArray = new byte[charArray.Length];

        // Change the 0-255 current char to byte
        for (int i = 0; i < charArray.Length; i++)
        {
            int ch = charArray[i];
            bytesArray[i] = (byte)ch;
        }

        Encoding d1 = Encoding.GetEncoding(encoding);
        String _str = d1.GetString(bytesArray);
        return _str;
    }

    /// <summary>
    /// 接口名称转换： Gi-->GigabitEthernet
    /// </summary>
    /// <param name="interfaceName">要转换的名称</param>
    /// <returns>转换后的名称</returns>
    public static String interfaceConvertToStandard(String interfaceName)
    {
        // Matching ignores case. The result is lower case except for the inserted name, so "Gi0/1"
        // becomes "GigabitEthernet 0/1". The "gi" test runs first and replaces every occurrence.
        // Null, empty or unmatched names return null.
        if (!string.IsNullOrEmpty(interfaceName))
        {
            if (interfaceName.ToLower().Contains("Gi".ToLower()))
            {
                return interfaceName.ToLower().Replace("Gi".ToLower(), "GigabitEthernet ");
            }
            else if (interfaceName.ToLower().Contains("di".ToLower()))
            {
                return interfaceName.ToLower().Replace("di".ToLower(), "dialer ");
            }
        }
        return null;
    }

    /// <summary>
    /// 接口名称转换： GigabitEthernet-->Gi
    /// </summary>
    /// <param name="interfaceName">要转换的名称</param>
    /// <returns>转换后的名称</returns>
    public static String interfaceConvertToSimple(String interfaceName)
    {
        // Reverse of interfaceConvertToStandard; the output is lower case apart from the inserted
        // "Gi". Examples: "GigabitEthernet 0/1" becomes "Gi0/1" and "Dialer 1" becomes "di1".
        // Null, empty or unmatched names return null.
        if (!string.IsNullOrEmpty(interfaceName))
        {
            if (interfaceName.ToLower().Contains("GigabitEthernet ".ToLower()))
            {
                return interfaceName.ToLower().Replace("GigabitEthernet ".ToLower(), "Gi");
            }
            else if (interfaceName.ToLower().Contains("dialer ".ToLower()))
            {
                return interfaceName.ToLower().Replace("dialer ", "di");
            }
        }
        return null;
    }
}
}
