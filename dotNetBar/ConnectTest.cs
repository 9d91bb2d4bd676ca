/*
 * Logs in to a network device over telnet and reports why a login failed. ConnectDeviceInfo2 waits
 * for the socket and answers the username prompt. TestPassword2 then sends the decoded login and
 * enable passwords, and GetDeviceInfo runs show version, which findTypeAndSoftware parses for
 * device type and software version. The outcome travels as a DeviceInfo value, and
 * TelnetHintMethod turns a failure code into a message and a hint window on the main form's
 * thread. The parameterised constructor creates the connection and must be used before a login is
 * attempted; two static flags hold the result of a running-config check and are shared by all
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using DeviceCommon;
using log4net;
using DeviceCommon.Tools;
using dotNetBar.Function;
using dotNetBar.Form;
using System.Windows.Forms;


namespace dotNetBar
{
    public class ConnectTest
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ConnectTest));
        /// <summary>
        /// Device whose stored credentials are sent and whose fields are filled after a successful
        /// login; ConnectDeviceInfo2 returns this object, not its dm argument.
        /// </summary>
        private DeviceModel telnetDm;

        /// <summary>
        /// 判断连接的设备是否开启华为（R）防cc攻击模式。
        /// </summary>
         public static bool acControl = false;

        /// <summary>
        /// 判断设备是否需要显示no ac-control disable属性。true为显示
        /// </summary>
         public static bool whetherShowAC = false;

        /// <summary>
        /// ConnectSuccess is 0, which is also the default of an enum field, so a freshly created
        /// DeviceInfo already reads as success and only failure paths assign a code.
        /// </summary>
        public enum ConnectReturnEnum
        {
            //未知错误
            Unknown = -99,

            //连接成功
            ConnectSuccess=0,

            //无法打开到主机的连接,网络不通
            ConnectFailure = -1,

            //无返回值。连接上设备，成功弹出Username后，无法继续操作
            NoReturnValue =1,

            //无法打开到主机的连接,telnet没开启
            NoOpenHost = 2,

            //用户名错误
            WrongUserName = -2,

            //用户名或密码错误
            WrongNameOrPass = -3,

            //特权密码错误
            WrongAuthpass = -4,

            //获取版本信息失败
            GetVersionFailure = -5,

            //特权密码未知错误
            AuthpassUnknowFailure=-6,
            /// <summary>
            /// NoSetPassword is used when the device answers the login password with "Password
            /// required, but none set"; NoSetAuthpass is the same reply at the enable step.
            /// </summary>
            NoSetPassword=-7,
            NoSetAuthpass=-8,

        }

        /// <summary>
        /// Result of one login attempt. Status becomes 1 once the login password is accepted and
        /// stays 0 otherwise; Name is the prompt text before &gt; or #.
        /// </summary>
        public struct DeviceInfo
        {          
            public ConnectReturnEnum ReturnValue;
            public int Status;
            public string Name;
            public string DeviceType;
            public string SoftVersion;
            
        }

        /// <summary>
        /// Creates the TelnetConnection for dm's IP and port right away, passing ctimeout through;
        /// logging in later relies on this connection and on telnetDm.
        /// </summary>
        public ConnectTest(DeviceModel dm, int ctimeout = 30)
        {
            telnetDm = dm;
            cTelnet = new TelnetConnection(dm.IP, dm.Port, ctimeout);
            logger.Info(string.Format("创建连接[{0}]", dm.IP));
        }
        /// <summary>
        /// Leaves telnetDm and cTelnet unset; only findTypeAndSoftware and the static
        /// TelnetHintMethod work without them.
        /// </summary>
        public ConnectTest() { }
        

        /// <summary>
        /// 单独验证telnet连接
        /// </summary>
        /// <param name="isClose"></param>
        /// <returns></returns>
        public DeviceModel ConnectDeviceInfo2(bool isClose, DeviceModel dm, Boolean hint = true)
        {
            // Raised for the whole login and cleared again just before the method returns.
            TelnetConnection.loginStatu = true; //登录开始，开始检测熔断标记
            string result = "";
            ConnectTest.DeviceInfo di = new ConnectTest.DeviceInfo();//提示信息
            di.Status = 0;
            di.ReturnValue = ConnectTest.ConnectReturnEnum.Unknown;

            logger.Info("开始连接");
            
            // dm gets the socket before the wait; telnetDm gets it only when the login produced no
            // failure message.
            dm.tcpClient = cTelnet.tcpSocket;
            // Spins until the connection state leaves 0; a positive value is treated as a TCP
            // connection, any other value as a connection failure below.
            while (cTelnet.Connected ==0)
            {
               
            }

            
            //网络可达，且指定端口开启
            if (cTelnet.Connected > 0)
            {
                logger.Info("连接成功，等待输入用户名/密码提示");
                // Waits for Username:, but also stops on Password: (devices that ask only for a
                // password) or on the text saying the connection to the host cannot be opened.
                KeyValuePair<Int32, string> resultUserName = cTelnet.WaitFor("Username:", new string[] { "Password:", "无法打开到主机的连接" },false);
                if (resultUserName.Key > 0) //弹出username
                {
                    logger.Info("获取到用户名输入提示，即将传入用户名"+ resultUserName.Value);
                    cTelnet.WriteLine(telnetDm.UserName);
                    
                    // A repeated Username: or a Login invalid reply ends the wait early and is
                    // read as a rejected user name.
                    resultUserName = cTelnet.WaitFor("Password:", new string[] { "Username:", "Login invalid" },false);
                    if (resultUserName.Key > 0) //弹出pasword
                    {
                        di = TestPassword2();
                    }
                    else
                    { //没提示输入密码：请输入正确的用户名	
                        di.ReturnValue = ConnectTest.ConnectReturnEnum.WrongUserName;
                    }
                }
                else
                { // telnet 没开
                    // Without the username prompt, the received text decides: a trailing Password:
                    // goes straight to the password step, the host error means telnet is closed,
                    // and anything else counts as no usable reply.
                    if (resultUserName.Value.EndsWith("Password:"))
                    {
                        di = TestPassword2();
                    }
                    else if (resultUserName.Value.Contains("无法打开到主机的连接"))
                    {
                        di.ReturnValue = ConnectTest.ConnectReturnEnum.NoOpenHost;
                    }
                    else
                    {
                        di.ReturnValue = ConnectTest.ConnectReturnEnum.NoReturnValue;
                    }
                }
            }
            else
            { //开启TCP失败，无法打开到主机的连接
                di.ReturnValue = ConnectTest.ConnectReturnEnum.ConnectFailure;
            }
            
            // TelnetHintMethod creates a TelnetHint window, so it runs on the main form's UI
            // thread through Invoke; it returns a non-empty message for every failure code it
            // handles and an empty one for ConnectSuccess and Unknown.
            if (hint)
            {
                result = (string)Program.mainForm.Invoke(new Func<string>(() => TelnetHintMethod(di)));
            }

            if (isClose)
            {
                cTelnet.Close();
            }
            //检测到主动断开链接以后就不再执行下面的语句
            if (!string.IsNullOrEmpty(result))
            {
                // Example: a wrong password gives WrongNameOrPass and a non-empty message, so
                // Status becomes 0 and the global stop flag is raised. With hint false the message
                // stays empty and the fields are always copied.
                telnetDm.Status = 0;
                CommonData.STOP_UNEXPECTED = true;
            }else
            {
                telnetDm.Status = di.Status;
                telnetDm.Name = di.Name;
                telnetDm.DeviceType = di.DeviceType;
                telnetDm.SoftVersion = di.SoftVersion;
                telnetDm.tcpClient = cTelnet.tcpSocket;
            }
            TelnetConnection.loginStatu = false;  //完成登录结束，结束检测熔断标记
            return telnetDm;

        }
         /// <summary>
        /// 测试登陆操作，据失败原因弹出提示
        /// </summary>
        /// <param name="di">提示信息</param>
         public static string TelnetHintMethod(DeviceInfo di)
         {
             // Maps each failure code to a short log message and opens a TelnetHint with a likely
             // cause and a suggestion; a code without a case returns an empty string, which the
             // caller reads as success.
             string result = "";
             switch (di.ReturnValue)
             {
                 
                 case ConnectReturnEnum.NoReturnValue:
                     result = "设备登录失败，连接上设备后没有返回任何数据！";
                     new TelnetHint(ConnectTest.ConnectReturnEnum.NoReturnValue, "telnet连接数可能被占用或是Telnet没有配置密码", "");
                     break;
                 case ConnectReturnEnum.NoOpenHost:
                     result = "设备登录失败，连接上设备后没有返回任何数据！";
                     new TelnetHint(ConnectTest.ConnectReturnEnum.NoOpenHost, "本地可能和设备不连通或是telnet被关闭", "");
                     break;
                 case ConnectReturnEnum.ConnectFailure:
                     result = "设备登录失败，连接上设备后没有返回任何数据！";
                     new TelnetHint(ConnectTest.ConnectReturnEnum.NoOpenHost, "本地可能和设备不连通或是telnet被关闭", "");
                     break;
                 case ConnectReturnEnum.WrongUserName:
                     result = "用户名有误";
                     new TelnetHint(ConnectTest.ConnectReturnEnum.WrongUserName, "用户名有误", "\r\n建议检查用户名的大小写是否有误，是否有误敲空格");
                     break;
                 case ConnectReturnEnum.WrongNameOrPass:
                     result = "用户名或密码有误";
                     new TelnetHint(ConnectTest.ConnectReturnEnum.WrongNameOrPass, "设备的用户名或密码错误", "\r\n①建议检查用户名及密码的大小写是否有误，是否有误敲空格\r\n②登陆WEB界面，在高级（选项）/系统-系统设置-修改密码中，重新配置Telnet密码后再用工具收集\r\n                        ");
                     break;
                 case ConnectReturnEnum.WrongAuthpass:
                     result = "特权密码有误";
                     new TelnetHint(ConnectTest.ConnectReturnEnum.AuthpassUnknowFailure, "设备的特权密码错误", "\r\n①建议检查特权密码的大小写是否有误，是否有误敲空格\r\n②10.X的设备，登陆WEB界面，在高级（选项）/系统-系统设置-修改密码中，重新配置WEB网管密码（特权密码）后，再用工具重新登陆\r\n  11.X的设备，登陆WEB界面，在高级（选项）/系统-系统设置-修改密码中，重新配置Telnet密码（特权密码）后，再用工具重新登陆\r\n                        ");
                     break;
                 case ConnectReturnEnum.GetVersionFailure:
                     result = "无法获取版本信息";
                     new TelnetHint(ConnectTest.ConnectReturnEnum.GetVersionFailure, "无法获取版本信息", "\r\n无法获取版本信息");
                     break;
                 case ConnectReturnEnum.AuthpassUnknowFailure:
                     result = "特权密码未知错误";
                     new TelnetHint(ConnectTest.ConnectReturnEnum.AuthpassUnknowFailure, "设备的特权密码错误", "\r\n①建议检查特权密码的大小写是否有误，是否有误敲空格\r\n②10.X的设备，登陆WEB界面，在高级（选项）/系统-系统设置-修改密码中，重新配置WEB网管密码（特权密码）后，再用工具重新登陆\r\n  11.X的设备，登陆WEB界面，在高级（选项）/系统-系统设置-修改密码中，重新配置Telnet密码（特权密码）后，再用工具重新登陆\r\n                        ");
                     break;
                 case ConnectReturnEnum.NoSetPassword:
                     result = "未配置密码。请使用web登入，高级（选项）-系统设置-修改密码，重新设置telnet密码";
                     new TelnetHint(ConnectTest.ConnectReturnEnum.NoSetPassword, "设备没有配置密码，开启Telnet功能", "\r\n登陆WEB界面，在高级（选项）/系统-系统设置-修改密码中配置Telnet密码就会开启Telnet功能，10.X的EG/NBR还需要重新配置下WEB网管密码");
                     break;
                 case ConnectReturnEnum.NoSetAuthpass:
                     result = "未配置密码。请使用web登入，高级（选项）-系统设置-修改密码，重新设置web超级管理密码";
                     new TelnetHint(ConnectTest.ConnectReturnEnum.NoSetAuthpass, "设备没有配置密码，开启Telnet功能", "\r\n登陆WEB界面，在高级（选项）/系统-系统设置-修改密码中配置Telnet密码就会开启Telnet功能，10.X的EG/NBR还需要重新配置下WEB网管密码");
                     break;
             }
             logger.Info("最终登录情况："+result);
             return result;
         }

        /// <summary>
        /// 测试密码错误
        /// </summary>
         /// <returns></returns>
        private ConnectTest.DeviceInfo TestPassword2()
        {
            // Starts from the default value, so ReturnValue is ConnectSuccess and Status is 0
            // until a branch changes them.
            ConnectTest.DeviceInfo di = new ConnectTest.DeviceInfo();
            logger.Info("获取到密码提示，即将传入密码");
            KeyValuePair<Int32, string> resultPassword;
            // Stored passwords are encoded and are decoded just before sending; AuthPass is
            // handled the same way at the enable step.
            string password = DeviceCommon.Encryption.Decode(telnetDm.Password);
            
            cTelnet.WriteLine(password);

            // Waits for the user-mode > prompt. The other tokens end the wait early so the reply
            // can be classified: a reply ending in # is a direct privileged login, and anything
            // else is a rejected or unset password.
            resultPassword = cTelnet.WaitFor(">", new string[] { "Username:", "Login invalid", "Password:", "% Bad passwords","#","澧ㄥ暋-鐜嬪簻浜?" },false);
            logger.Info("成功登录，即将运行show version");
            if (resultPassword.Key > 0)  //@@@ 密码正确，弹出
            { //说明连接成功了
                di.Status = 1;

                // Captures the first line containing >, up to its last >. The dot excludes \n but
                // not \r, hence the Trim. Example: the reply "\r\nRouter>" gives Name "Router".
                string pattern = "(.*)>";
                Match matchName = Regex.Match(resultPassword.Value, pattern);

                if (matchName.Success)
                {
                    di.Name = matchName.Groups[1].Value.Trim();
                    cTelnet.DeviceName = di.Name; 
                    
                }

                // Enters privileged mode; the expected reply is a Password: prompt, or the
                // device's notice that no enable password is set.
                cTelnet.WriteLine("en");


                resultPassword = cTelnet.WaitFor("Password:", new string[] { "Password required, but none set" }, false);
                logger.Info("获取特权模式密码提示，准备登入特权模式" + resultPassword.Value);
                if (resultPassword.Key > 0)
                {
                    password = DeviceCommon.Encryption.Decode(telnetDm.AuthPass);
                    cTelnet.WriteLine(password);

                    // Success is the device name followed by #. A repeated Password: or the name
                    // followed by > means the enable password was refused. If no name was
                    // captured, the wait is for a bare #.
                    resultPassword = cTelnet.WaitFor(di.Name + "#", new string[] { "Password:", di.Name + ">" }, false);
                    if (resultPassword.Key > 0)  //@@@ 特权密码正确，弹出#提示符以及主机名
                    {
                        logger.Info("成功登入特权模式，即将获取版本信息" + resultPassword.Value);
                        di = GetDeviceInfo(di);
                    }
                    else
                    {
                        di.ReturnValue = ConnectTest.ConnectReturnEnum.WrongAuthpass;
                        cTelnet.Close();
                    }
                }
                else
                {
                    if (resultPassword.Value.Contains("Password required, but none set"))
                    {
                        di.ReturnValue = ConnectTest.ConnectReturnEnum.NoSetAuthpass;
                    }
                    else
                    {
                        di.ReturnValue = ConnectTest.ConnectReturnEnum.AuthpassUnknowFailure;
                    }
                }
            }
            else if (resultPassword.Key == 0 && resultPassword.Value.EndsWith("#"))
            {   //部分设备不需要特权模式
                di.Status = 1;
                logger.Info("成功登入，部分设备不需要特权模式直接显示#，即将获取版本信息" );
                string pattern = "(.*)#";
                Match matchName = Regex.Match(resultPassword.Value, pattern);

                if (matchName.Success)
                {
                    di.Name = matchName.Groups[1].Value.Trim();
                    cTelnet.DeviceName = di.Name;
                }
                di= GetDeviceInfo(di);

            }
            else
            { //错误密码：   
                if (resultPassword.Value.Contains("Password required, but none set"))
                {
                    di.ReturnValue = ConnectTest.ConnectReturnEnum.NoSetPassword;
                }
                else
                {
                    di.ReturnValue = ConnectTest.ConnectReturnEnum.WrongNameOrPass;
                }
            }

            return di;
        }
        /// <summary>
        /// Runs show version at the privileged prompt and parses everything received before the
        /// next name# prompt. Then, for listed models on 11.x software, it checks the
        /// running-config for the ac-control setting.
        /// </summary>
        private ConnectTest.DeviceInfo GetDeviceInfo(DeviceInfo di)
        {
            string pattern = "";
            cTelnet.WriteLine("show version");

            Match matchName;
            KeyValuePair<Int32, string> kvp1 = cTelnet.WaitFor(di.Name + "#", null, false);
            logger.Info("成功获取show version信息，处理信息后开始采集命令");
            // Only a missing prompt gives GetVersionFailure. If the prompt returns but parsing
            // finds nothing, DeviceType and SoftVersion stay null, the login still counts as
            // success and the check below is skipped.
            if (kvp1.Key > 0)//@@@ 显示命令
            {
                findTypeAndSoftware(ref di, kvp1.Value);
            }
            else
            {
                di.ReturnValue = ConnectTest.ConnectReturnEnum.GetVersionFailure;
            }

            //华为（R）防cc攻击问题标记
            whetherShowAC = false;
            // Both static flags are reset on every call, so they describe only the latest device
            // that reached this point.
            acControl = false;
            string[] starpackU = {"NBR3000D-E", "NBR2500D-E", "NBR2100G-E", "NBR1700G-E", "NBR1300G-E", "NBR1000G-E",
                                     "EG2000CE","EG2000SE","EG2000P","EG350","NBR1000G-C","NBR2000G-C","NBR3000G-S","NBR108G-P" };

            List<string> dt = new List<string>();
            dt.AddRange(starpackU);
            // All four conditions must hold. Contains("11.") matches anywhere in the version
            // string, and DeviceType must equal a listed model exactly, including case.
            if (!string.IsNullOrEmpty(di.DeviceType) && !string.IsNullOrEmpty(di.SoftVersion) && di.SoftVersion.Contains("11.") && dt.Contains(di.DeviceType))
            {
                cTelnet.WriteLine("show running-config | inc no ac-control disable");
                kvp1 = cTelnet.WaitFor(di.Name + "#", null, true);
                if (kvp1.Key > 0)//show running-config | inc no ac-control disable
                {
                    // whetherShowAC only records that the filtered command returned to the prompt.
                    // acControl also needs an indented line reading no ac-control disable, as in
                    // "\r\n no ac-control disable".
                    whetherShowAC = true;
                    pattern = @"\r?\n +no ac-control disable";
                    matchName = Regex.Match(kvp1.Value, pattern);
                    if (matchName.Success)
                    {
                        acControl = true;
                    }
                }
            }
            return di;

        }

        /// <summary>
        /// Fills DeviceType and SoftVersion from show version output and leaves each one unchanged
        /// when its pattern finds no match; di is passed by ref because DeviceInfo is a struct.
        /// </summary>
        public void findTypeAndSoftware(ref ConnectTest.DeviceInfo di,string content)
        {

            string pattern = "";
            // For output containing RAC or RAP, everything between "System description :" and the
            // vendor phrase is taken. Other output takes the parenthesised text right before that
            // phrase, e.g. "System description : Router (ABC-1)" followed by the phrase gives
            // ABC-1. The match ignores case.
            if (content.Contains("RAC") || content.Contains("RAP"))
            {
                pattern = "System description *:(.+)By Zenvelin Networks";
            }
            else
            {
                pattern = @"System description *:.*\((.+)\) By Zenvelin Networks";
            }
            Match matchName = Regex.Match(content, pattern, RegexOptions.IgnoreCase);
            if (matchName.Success)
            {
                di.DeviceType = matchName.Groups[1].Value.Trim();
            }

            // This match is case-sensitive and needs exactly one space before the colon; the
            // capture runs to the end of the line, and Trim drops the trailing \r.
            pattern = "System software version :(.*)";
            matchName = Regex.Match(content, pattern);
            if (matchName.Success)
            {
                di.SoftVersion = matchName.Groups[1].Value.Trim();
            }
        }

        /// <summary>
        /// TelnetClass and cTelnet expose the same connection; assigning either one replaces the
        /// connection used by every login step.
        /// </summary>
        public TelnetConnection TelnetClass
        {
            get
            {
                return cTelnet;
            }
            set
            {
                cTelnet = value;
            }
        }


        public TelnetConnection cTelnet
        {
            get;
            set;
        }
    }
}
