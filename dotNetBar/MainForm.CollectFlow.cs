/*
 * Runs a collection pass and the log analysis that follows it on the main form. prepareCollect
 * starts a thread running startCollect for the default device, a second one in IPsec mode when the
 * opposite device is connected, and a watcher thread running collectFinish. collectFinish polls
 * shared CommonData counters and flags until collection ends, then saves and uploads the logs and
 * calls loadLogAnalyze. Analysis parses each log with fillLogModel, which sets the global scene
 * and builds diagnostics; identifyIpsecUnion may add a combined head-office and branch model, and
 * the info and diagnostics panels are filled from the results. Most of this runs off the UI
 * thread, so control updates go through Invoke, while adding a device runs through a
 * BackgroundWorker whose completion handlers update the add buttons and panels.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DeviceCommon.Collect;
using System.Text.RegularExpressions;
using System.Threading;
using System.Net;
using DeviceCommon.Tools;
using DevComponents.DotNetBar;
using DeviceCommon;
using DeviceCommon.Model;
using dotNetBar.FormDesign;
using dotNetBar.Form;
using TordeRen;
using dotNetBar.Service;
using System.ComponentModel;
using log4net;
using System.Collections.Specialized;
using System.Drawing;
using TordeRen.Form;
using TordeRen.Service;

namespace dotNetBar
{
    public partial class MainForm : Office2007Form
    {
        #region 采集流程
        /// <summary>
        /// 故障ip查询
        /// </summary>
        /// <param name="dm"></param>
        public void findTroubleIP(DeviceModel dm) {
            // Replaces the device's log model, so any variables logged earlier for dm are dropped;
            // the first entry written is the telnet address and port.
            dm.logModel = new LogModuleModel();
            dm.logModel.variableLog.Append(String.Format("telnet地址" + CommonData.VARIABLE_SEPARATOR + "{0} {1}\r\n", dm.IP, dm.Port));
            // IPsec mode takes the local and opposite addresses from the two device boxes. Other
            // modes read trouble addresses only when noPCRadio is checked, and otherwise leave
            // CommonData unchanged.
            if (CommonData.ButtonFunctionType == CommonData.CollectFunctionType.IPSEC)
            {
                CommonData.DEFAULT_IP = txtDeviceIP.Text;
                LogDeal.addVariableToLog(dm, "DEFAULT_IP", CommonData.DEFAULT_IP);
                CommonData.OPPOSITE_IP = txtDeviceIP2.Text;
                LogDeal.addVariableToLog(dm, "OPPOSITE_IP", CommonData.OPPOSITE_IP);
            } else
            {
                if (noPCRadio.Checked)
                {
                    string ipAndMac = IPAndMacInput.Text;
                    if (!String.IsNullOrEmpty(ipAndMac))
                    {
                        //先目的ip地址
                        string pattenIp = @"(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)\.(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)\.(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)\.(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)";
                        Match ip = Regex.Match(ipAndMac, pattenIp);
                        if (ip.Success)
                        {
                            // Only the matched address is stored, because the pattern is
                            // unanchored.
                            CommonData.TROUBLE_IP = ip.Value;
                            LogDeal.addVariableToLog(dm, "TROUBLE_IP", ip.Value);
                        }
                        else
                        {
                            // With no IPv4 address found, the text is tried as a MAC of three
                            // groups of four hex digits with one character between groups, such as
                            // 00d0.f822.33ab. A text holding both an address and a MAC stores only
                            // the address.
                            pattenIp = @"[A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9].[A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9].[A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9]";
                            ip = Regex.Match(ipAndMac, pattenIp);
                            if (ip.Success)
                            {
                                CommonData.TROUBLE_MAC = ip.Value;
                                LogDeal.addVariableToLog(dm, "TROUBLE_MAC", ip.Value);
                            }
                        }
                    }
                    // The AP box is read after the first box, so an IPv4 address found here
                    // overwrites any TROUBLE_IP taken from IPAndMacInput; no MAC is looked for in
                    // this box.
                    ipAndMac = APIPInput.Text;
                    if (!String.IsNullOrEmpty(ipAndMac))
                    {
                        string pattenIp = @"(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)\.(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)\.(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)\.(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)";
                        Match ip = Regex.Match(ipAndMac, pattenIp);
                        if (ip.Success)
                        {
                            CommonData.TROUBLE_IP = ip.Value;
                            LogDeal.addVariableToLog(dm, "TROUBLE_IP", ip.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 收集前的准备
        /// </summary>
        public void prepareCollect()
        {
            // init runs before the AC debug prompt, so a Cancel there returns after init has
            // already run but with no thread started.
            init();
            if (CommonData.ButtonFunctionType.Equals(CommonData.CollectFunctionType.COLLE_AC))
            {
                DialogResult dr = DialogResult.None;
                // Only drOut is used: Yes turns AC debug collection on, No turns it off, and
                // Cancel, which also covers closing the box, aborts the run.
                bool feedback = confirmHint("是否在AC上开启DEBUG信息收集：\n\nAC上开启DEBUG收集的信息会更详细，不过可能会导致连上该AC的无线用户闪断！", out dr);
                if (dr == DialogResult.Cancel)
                {
                    return;
                }
                else if (dr == DialogResult.Yes)
                {
                    CommonData.OPEN_DEBUG = true;
                }
                else
                {
                    CommonData.OPEN_DEBUG = false;
                }
            }
            expandeChange(EXPANDED_STATE.COLLECT_INFO);
            // Tells collectFinish how many network collections to wait for: one, or two when the
            // IPsec branch below adds the opposite device.
            List<Thread> threadList = new List<Thread>();

            Thread t = new Thread(delegate()
            {
                startCollect(defaultDevice);
            });
            t.IsBackground = true;
            t.Start();
            threadList.Add(t);
            #region 2020版本添加
            // The opposite device must exist and have a connected tcpClient; otherwise an IPsec
            // collection runs on the default device alone.
            if (CommonData.ButtonFunctionType == CommonData.CollectFunctionType.IPSEC && oppositeDevice != null && oppositeDevice.tcpClient.Connected)
            {
                Thread t2 = new Thread(delegate()
                {
                    startCollect(oppositeDevice);
                });
                t2.IsBackground = true;
                t2.Start();
                threadList.Add(t2);
            }
            #endregion
            
            // The watcher starts only after threadList is complete, so the count it compares
            // against is fixed. All threads are background threads and do not keep the process
            // alive.
            Thread finish = new Thread(delegate () { collectFinish(threadList); });
            finish.IsBackground = true;
            finish.Start();
        }
        
        /// <summary>
        /// 登录设备，以便获取更详细的诊断数据
        /// </summary>
        /// <param name="dModel"></param>
        /// <param name="deviceModelValue"></param>
        /// <param name="oppositeDevice"></param>
        /// <returns></returns>
        private bool findSingleDevice(DeviceModel dModel, ref DeviceModel deviceModelValue, bool oppositeDevice = false)
        {
            // Returns false only for a null dModel. True means the worker was started, not that
            // the device was added; the outcome arrives in the completion handler.
            if (dModel == null)
            {
                return false;
            }
            using (BackgroundWorker bw = new BackgroundWorker())
            {
                // The flag picks which completion handler updates the UI: the opposite-device
                // panel or the local-device panel.
                if (oppositeDevice)
                {
                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bw_RunWorkerCompletedByOpposite);
                }
                else
                {
                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bw_RunWorkerCompleted);
                }
                bw.DoWork += new DoWorkEventHandler(this.bw_DoWork);
                // 通过诊断日志导入先添加设备
                if (deviceModelValue == null)
                {
                    // With no existing model the caller's ref variable is set to dModel. An
                    // existing model instead has its Password and AuthPass decoded in place, so
                    // that same object holds decoded values from here on.
                    deviceModelValue = dModel;
                }
                else
                {
                    deviceModelValue.Password = Encryption.Decode(deviceModelValue.Password);
                    deviceModelValue.AuthPass = Encryption.Decode(deviceModelValue.AuthPass);
                }
                bw.RunWorkerAsync(deviceModelValue);
            }
            return true;
        }

        /// <summary>
        /// 等待异步线程（对端设备添加）返回时调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_RunWorkerCompletedByOpposite(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Result is the model CollectAddOneDevice returned; a null result or an empty
            // DeviceType counts as failure. The button is re-enabled on both paths.
            DeviceModel dm = (DeviceModel)e.Result;
            if (dm != null && !String.IsNullOrEmpty(dm.DeviceType))
            {
                addDeviceBtn2.Text = "已添加";
                changeExpand(oppositeEndExpandPanel, false);
                Util.notification(oppositeEndExpandPanel, "对端设备添加成功，请点击开始采集！", eToastPosition.TopRight);
            }
            else
            {
                Util.notification(oppositeEndExpandPanel, "设备添加失败！", eToastPosition.TopRight);
                addDeviceBtn2.Text = "添加";
                addDeviceBtn2.Enabled = true;
            }
            addDeviceBtn2.Enabled = true;
        }

        /// <summary>
        /// 等待异步线程（本端设备添）加返回时调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Besides a non-empty DeviceType, success needs dm.history to be false, so a model
            // flagged as history is reported as a failure. On success the trouble panel opens, the
            // product panel closes and senceMatch runs for the device.
            DeviceModel dm = (DeviceModel)e.Result;
            if (dm != null && !dm.history && !String.IsNullOrEmpty(dm.DeviceType))
            {
                addDeviceBtn.Text = "已添加";
                chooseDevice();
                changeExpand(troubleExpandPanel, true);
                changeExpand(chooseProductExpandPanel, false);
                Util.notification(chooseProductExpandPanel, "设备添加成功，请选择故障场景！", eToastPosition.TopRight);
                senceMatch(dm);
            }
            else
            {
                Util.notification(chooseProductExpandPanel, "设备添加失败！", eToastPosition.TopRight);
                addDeviceBtn.Text = "添加";
                addDeviceBtn.Enabled = true;
            }
            addDeviceBtn.Enabled = true;
        }

        /// <summary>
        /// Runs on a thread pool thread; the model CollectAddOneDevice returns becomes e.Result for
        /// whichever completion handler was attached.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            DeviceModel data = CollectAddOneDevice(e.Argument);
            e.Result = data;
        }

        /// <summary>
        /// 确认提示“是”“否”“取消”
        /// </summary>
        /// <param name="queryPrompt"></param>
        /// <param name="drOut"></param>
        /// <returns></returns>
        public bool confirmHint(string queryPrompt, out DialogResult drOut)
        {
            // Returns true only for Yes. No and Cancel both return false, so a caller that must
            // tell them apart reads drOut, as prepareCollect does.
            DialogResult dr = System.Windows.Forms.MessageBox.Show(queryPrompt, "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            drOut = dr;
            if (dr == DialogResult.No)
            {
                return false;
            }
            else if (dr == DialogResult.Cancel)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// ip普通匹配
        /// </summary>
        /// <returns></returns>
        public bool findIPOrMac()
        {
            bool find = false;

            string ipAndMac = IPAndMacInput.Text;
            // Looks anywhere in the text for six pairs of uppercase hex digits joined by colons;
            // lowercase pairs do not match, since no IgnoreCase option is given.
            string patt = @"[0-9A-F][0-9A-F]:[0-9A-F][0-9A-F]:[0-9A-F][0-9A-F]:[0-9A-F][0-9A-F]:[0-9A-F][0-9A-F]:[0-9A-F][0-9A-F]";
            Match mac = Regex.Match(ipAndMac, patt);
            if (mac.Success)
            {
                CommonData.TROUBLE_MAC = mac.Value;
                find = true;
            }

            patt = @"^(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$";
            mac = Regex.Match(ipAndMac, patt);
            if (mac.Success)
            {
                CommonData.TROUBLE_IP = ipAndMac;
                find = true;
            }
            return find;
        }

        public void clearProgress(DeviceModel dm)
        {
            // Does nothing until both progress controls exist. It touches controls, so it must run
            // on the UI thread, which startCollect arranges through Invoke.
            if (dm.progress != null && dm.progressValue != null)
            {
                dm.progress.Value = dm.progress.Minimum;
                dm.progressValue.Text = "0%";
                this.Refresh();
            }
        }

        //单个设备开始采集
        private void startCollect(DeviceModel dm)
        {
            // Runs on a collection thread. Invoke blocks until each UI step finishes, so the
            // progress panel is built before initProgressBar and the login run.
            this.Invoke(new MethodInvoker(() => clearProgress(dm)));
            this.Invoke(new MethodInvoker(() => commonUI.createProgressPanel(dm, collectPanel)));

            initProgressBar(dm);
            loginDevice(dm);
            // The input boxes are read and the log model rebuilt on the UI thread, after login and
            // before the log name is made.
            this.Invoke(new MethodInvoker(() => findTroubleIP(dm)));     //故障ip查询
            createLogName(dm);

            //采集本地log
            Thread t1 = new Thread(delegate () { new LocalCommand(dm).PCCollect(isPcRadio, rtbCmdDisplay); });
            // The PC-side and network-side collections run in parallel, and startCollect returns
            // without joining them; collectFinish learns of their end only through
            // CommonData.NET_OVER_NUM, LOCAL_OVER and STOP_UNEXPECTED.
            t1.IsBackground = true;
            t1.Start();

            //采集网管log
            Thread t2 = new Thread(delegate () { netCollect(dm); });
            t2.IsBackground = true;
            t2.Start();
        }

        /// <summary>
        /// 收集完毕后动作
        /// </summary>
        public void collectFinish(List<Thread> threadList)
        {
            //线程全结束
            while (CommonData.NET_OVER_NUM != threadList.Count && !CommonData.STOP_UNEXPECTED)
            {
                // Polls every 300 ms until the finished-network count equals the number of
                // collection threads started, or a stop is flagged; with two devices the count
                // must reach 2.
                Thread.Sleep(300);
            }
            while (isPcRadio.Checked && !CommonData.LOCAL_OVER && !CommonData.STOP_UNEXPECTED)
            {
                // The local PC collection is waited for only when isPcRadio is checked.
                Thread.Sleep(300);
            }
            // EndCollectClear runs even after an unexpected stop, but saving, upload and analysis
            // are skipped in that case.
            this.Invoke(new MethodInvoker(() => EndCollectClear(true)));
            if (CommonData.STOP_UNEXPECTED)
                return;
            FileOperation.SaveLog(defaultDevice, "***");
            // For a single device the upload gets an empty path list; only an IPsec union saves
            // the opposite device's log as well and passes both log paths.
            string[] logs = new string[0];
            if (CommonData.IPSEC_TYPE_FLAG == CommonData.IPSEC_TYPE.IPSEC_UNION)
            {
                FileOperation.SaveLog(oppositeDevice, "***");
                logs = new string[] { defaultDevice.logFullPath, oppositeDevice.logFullPath };
            }
            this.Invoke(new MethodInvoker(() => { new UpLoadFile(logs); }));
            this.Invoke(new MethodInvoker(() => expandeChange(EXPANDED_STATE.DIAGNOSE_CHECK)));
            // Runs on this watcher thread with no file list, so loadLogAnalyze picks the files
            // from CommonData itself.
            loadLogAnalyze();
        }

        /// <summary>
        /// 为该次采集日志命名
        /// </summary>
        /// <param name="dm"></param>
        public void createLogName(DeviceModel dm)
        {
            // A random seed per name, so the two devices of an IPsec collection, named in the same
            // second, get different names. A name looks like "yyyyMMddHHmmss-" plus three
            // digits from 0 to 9, for example a 14-digit stamp followed by "-407".
            Random ran = new Random(Guid.NewGuid().GetHashCode());
            dm.logName = string.Format("{0}-{1}{2}{3}", DateTime.Now.ToString("yyyyMMddHHmmss"), ran.Next(10), ran.Next(10), ran.Next(10));
        }
        

        #endregion

        #region 诊断与日志分析
        /// <summary>
        /// 获取ip
        /// </summary>
        /// <returns>ip</returns>
        private String GetIpAddress()
        {
            //获取本地主机名
            string strHostName = Dns.GetHostName();
            //获取本机的IpHostEntry对象
            IPHostEntry ipEntry = Dns.GetHostByName(strHostName);
            //获取本机的IP地址
            IPAddress IpAddr = ipEntry.AddressList[ipEntry.AddressList.Length - 1];
            // Returns the last entry of the host's resolved address list; on an empty list the
            // index is -1 and the access throws.
            return IpAddr.ToString();
        }

        /// <summary>
        /// 故障场景识别
        /// </summary>
        /// <param name="logPath"></param>
        public void faultSceneIdentify(string logPath)
        {
            // The string findLogType returns decides the scene: a value containing "IPSEC" is
            // parsed into IPSEC_TYPE_FLAG, any other into ButtonFunctionType. Enum.Parse is
            // case-sensitive and throws on an unknown name.
            string parseResult = commonLogAnalyze.findLogType(logPath);
            if (!string.IsNullOrEmpty(parseResult))
            {
                if (parseResult.Contains("IPSEC"))
                {
                    try
                    {
                        // Even when this parse fails, ButtonFunctionType is still set to IPSEC
                        // below, and IPSEC_TYPE_FLAG keeps its previous value.
                        CommonData.IPSEC_TYPE_FLAG = (CommonData.IPSEC_TYPE)Enum.Parse(typeof(CommonData.IPSEC_TYPE), parseResult);
                    }
                    catch (Exception er)
                    {
                        this.Invoke(new MethodInvoker(() => Util.msgHint("ipsec故障场景无法识别！")));
                        logger.Error("ipsec故障场景解析错误！", er);
                    }
                    CommonData.ButtonFunctionType = CommonData.CollectFunctionType.IPSEC;
                }
                else
                {
                    try
                    {
                        // An unknown name shows a hint and then a modal scene chooser. Both go
                        // through Invoke, so this method can be called from the watcher thread.
                        CommonData.ButtonFunctionType = (CommonData.CollectFunctionType)Enum.Parse(typeof(CommonData.CollectFunctionType), parseResult);
                    }
                    catch (Exception er)
                    {
                        this.Invoke(new MethodInvoker(() => Util.msgHint("故障场景无法识别,请手动选择！！！")));
                        logger.Error("故障场景解析错误！", er);
                        this.Invoke(new MethodInvoker(() =>
                        {
                            DiagnosticsChooseForm dcf = new DiagnosticsChooseForm();
                            dcf.ShowDialog();
                        }));
                    }
                }
            } else
            {
                // An empty result opens the chooser only in the internal version; otherwise the
                // scene falls back to EG.
                if (CommonData.INTERNAL_VERSION)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        DiagnosticsChooseForm dcf = new DiagnosticsChooseForm();
                        dcf.ShowDialog();
                    }));
                }
                else
                {
                    // 默认都是其他故障
                    CommonData.ButtonFunctionType = CommonData.CollectFunctionType.EG;
                }
            }
        }

        /// <summary>
        /// 日志分析（日志上传完之后操作）
        /// </summary>
        /// <param name="logFiles"></param>
        private void loadLogAnalyze(List<string> logFiles =null)
        {
            //显示诊断加载
            diagnosticLoading(true);
            // A null list means automatic selection: an IPsec union takes the files returned by
            // Util.GetLatestFiles(2), and any other scene takes the single CommonData.LOG_NAME.
            if (logFiles == null)
            {
                if (CommonData.IPSEC_TYPE_FLAG == CommonData.IPSEC_TYPE.IPSEC_UNION)
                {
                    logFiles = Util.GetLatestFiles(2);
                }
                else
                {
                    logFiles = new List<string>();
                    // 日志分析入口1：采集上传后
                    // 日志分析入口2：点击日志分析后
                    // 日志分析入口3：诊断与修复
                    if (!String.IsNullOrEmpty(CommonData.LOG_NAME))
                    {
                        logFiles.Add(CommonData.LOG_NAME);
                    }
                    else
                    {
                        // If there is no log name, the method hides the loading indicator and
                        // returns with no tabs created.
                        diagnosticLoading(false);
                        return;
                    }
                }
            }
            
            //添加tab标签
            this.Invoke(new MethodInvoker(() => createVEMD(logFiles.ToArray())));
            // 每个日志都分析
            List<LogAnalyzeModel> logList = new List<LogAnalyzeModel>();
            // Files are parsed in order. TabIndex and the tab Tags use each file's position, so
            // the tabs from createVEMD are matched to logFiles by index. One unreadable file hides
            // the loader and ends the whole run, leaving earlier results unshown.
            for(int index = 0; index < logFiles.Count; index ++)
            {
                // fillLogModel also rewrites the global scene for each file, so after the loop the
                // last file's scene is in effect unless identifyIpsecUnion overrides it.
                LogAnalyzeModel lm = fillLogModel(logFiles[index]);
                // 如果解析失败，则return
                if (lm == null)
                {
                    diagnosticLoading(false);
                    return;
                }
                lm.TabIndex = index;
                logList.Add(lm);
                //赋值resultPanel的值，便于按钮的详情提示
                if (VEMDTabStrip.Tabs.Count > 0)
                {
                    VEMDTabStrip.Tabs[index].Tag = lm;
                    diagnosticsTabStrip.Tabs[index].Tag = lm;
                }
               
            }

            // 尝试识别是否满足IPSEC联合诊断
            LogAnalyzeModel logModel = identifyIpsecUnion(logFiles, logList);
            //显示INFO面板
            this.Invoke(new MethodInvoker(() => showInfoPanel(logList[0])));
            //显示诊断面板
            this.Invoke(new MethodInvoker(() => showDiagnosticsPanel(logModel)));
        }

        /// <summary>
        /// 判断是否为IPSEC联合诊断
        /// </summary>
        /// <param name="logFiles"></param>
        /// <param name="logList"></param>
        public LogAnalyzeModel identifyIpsecUnion(List<string> logFiles, List<LogAnalyzeModel> logList)
        {
            // With two or more files, the last file of each type wins: siteIndex keeps the last
            // IPSEC_HQ log and branchIndex the last IPSEC_BRANCH log, and a union needs both. With
            // fewer than two files both tab strips are hidden and the first model is returned.
            if (logFiles.Count >= 2)
            {
                int siteIndex = -1, branchIndex = -1;
                // 查找总公司与分支机构的日志下标
                for (int index =0;index < logFiles.Count; index++)
                {
                    string logType = commonLogAnalyze.findLogType(logFiles[index]);
                    if (logType.Equals(CommonData.IPSEC_TYPE.IPSEC_HQ.ToString()))
                    {
                        siteIndex = index;
                    }
                    else if (logType.Equals(CommonData.IPSEC_TYPE.IPSEC_BRANCH.ToString()))
                    {
                        branchIndex = index;
                    }
                }

                if (siteIndex != -1 && ! branchIndex.Equals(-1))
                {
                    //设置ipsec联合诊断的故障场景
                    CommonData.IPSEC_TYPE_FLAG = CommonData.IPSEC_TYPE.IPSEC_UNION;
                    CommonData.ButtonFunctionType = CommonData.CollectFunctionType.IPSEC;
                    // 创建联合诊断的LogAnalyzeModel
                    LogAnalyzeModel union = new LogAnalyzeModel();
                    // The union takes the head-office commands as CommandListQuery and the branch
                    // commands as OppositeCommandListQuery. NameValueCollection.Add copies the
                    // entries, and findDiagnostics then runs on this combined model.
                    union.CommandListQuery.Add(logList[siteIndex].CommandListQuery);
                    union.OppositeCommandListQuery.Add(logList[branchIndex].CommandListQuery);
                    findDiagnostics(union);
                    // The union takes the slot after the per-file tabs: with two logs those use
                    // indexes 0 and 1 and the union uses 2, which is also the diagnostics tab
                    // whose Tag is set once createDiagnosticsTabStrip(union) has run.
                    union.TabIndex = logFiles.Count;
                    union.LogName = logList[siteIndex].LogName + " 和 " + logList[branchIndex].LogName + " 联合诊断";
                    createDiagnosticsTabStrip(union);
                    logList.Add(union);
                    //赋值resultPanel的值，便于按钮的详情提示
                    if (VEMDTabStrip.Tabs.Count > 0)
                    {
                        diagnosticsTabStrip.Tabs[logFiles.Count].Tag = union;
                    }
                    this.Invoke(new MethodInvoker(() => VEMDTabStrip.Visible = true));
                    this.Invoke(new MethodInvoker(() => diagnosticsTabStrip.Visible = true));
                    return union;
                }
                // Two or more logs without a head-office and branch pair still show both strips,
                // and the first model is returned.
                this.Invoke(new MethodInvoker(() => VEMDTabStrip.Visible = true));
                this.Invoke(new MethodInvoker(() => diagnosticsTabStrip.Visible = true));
            }
            else
            {
                this.Invoke(new MethodInvoker(() => VEMDTabStrip.Visible = false));
                this.Invoke(new MethodInvoker(() => diagnosticsTabStrip.Visible = false));
            }
            // 默认显示第一个日志分析的界面
            return logList[0];
        }

        public void showInfoLoading(bool show)
        {
            // Marshals through Invoke, so it works from the watcher thread and runs inline when
            // called on the UI thread; Visible and IsRunning are always switched together.
            this.Invoke(new MethodInvoker(() =>
            {
                showInfoCircularProgress.Visible = show;
                showInfoCircularProgress.IsRunning = show;
                this.Refresh();
            }));
        }

        public void diagnosticLoading(bool show)
        {
            // Same pattern as showInfoLoading, for the diagnostics spinner; loadLogAnalyze turns
            // it off on each early return.
            this.Invoke(new MethodInvoker(() =>
            {
                diagnosticsCircularProgress.Visible = show;
                diagnosticsCircularProgress.IsRunning = show;
                this.Refresh();
            }));
        }

        public LogAnalyzeModel fillLogModel(string logPath)
        {
            // 日志解析
            LogAnalyzeModel logModel = new LogAnalyzeModel(logPath);
            // GetLogAnalyzeModelByPath may replace the model. A null result shows a hint and
            // returns null, which makes loadLogAnalyze stop. Otherwise the scene is identified
            // before diagnostics run, so the globals it sets are already in place.
            logModel = LogAnalyze.GetLogAnalyzeModelByPath(logModel);
            if (logModel == null)
            {
                this.Invoke(new MethodInvoker(() => { new Hint("请检查该文件是否为标准的日志文件，或者该日志不存在", false); }));
                return null;
            }
            //故障场景识别
            faultSceneIdentify(logPath);
            //诊断  
            findDiagnostics(logModel);
            return logModel;
        }

        public void findDiagnostics(LogAnalyzeModel logModel)
        {
            // Diagnostics run once per model: a list already set, even an empty one, is kept, so
            // repeated calls reuse the earlier result.
            if (logModel.DiagnostictsModelList == null)
            {
                Diagnostics diag = new Diagnostics(logModel);
                List<DiagnosticsModel> diagnostictsModelList = diag.diagnostices();
                logModel.DiagnostictsModelList = diagnostictsModelList;
            }
        }

        /// <summary>
        /// 诊断面板
        /// </summary>
        /// <param name="logModel"></param>
        public void showDiagnosticsPanel(LogAnalyzeModel logModel)
        {
            // Shows the loader around diagnoseResult, which runs on the UI thread through Invoke.
            diagnosticLoading(true);
            this.Invoke(new MethodInvoker(() => diagnoseResult(logModel)));
            diagnosticLoading(false);
        }
        
        /// <summary>
        /// INFO面板
        /// </summary>
        /// <param name="logModel"></param>
        public void showInfoPanel(LogAnalyzeModel logModel)
        {
            //设置为可见
            infoShowPanel.Visible = true;
            // Sets controls directly, so it must run on the UI thread, as loadLogAnalyze arranges
            // with Invoke; the nested Invoke calls then run inline.
            showInfoLoading(true);
            //清除上一次结果
            this.Invoke(new MethodInvoker(() =>
            {
                ClearAnalyzeContent();
                listCommandQuery.Clear();//清空变量查询区
            }));

            #region 端口状态
            List<InterfaceModel>  interfaceModels = logModel.ListInterface;
            // Only the interface list is null-checked; LogDetail, its WlanInfo and
            // ListCpu5SecOver5pct are read directly, so the model must carry them. Each interface
            // becomes one row of nine values.
            if (interfaceModels != null)
            {
                foreach (InterfaceModel interfaceModel in interfaceModels)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = interfaceModel.SimpleName;
                    item.SubItems.Add(interfaceModel.IPandMask);
                    item.SubItems.Add(interfaceModel.currentUpBand);
                    item.SubItems.Add(interfaceModel.currentDownBand);
                    item.SubItems.Add(interfaceModel.DoubleRate);
                    item.SubItems.Add(interfaceModel.Status);
                    item.SubItems.Add(interfaceModel.CRCError);
                    item.SubItems.Add(interfaceModel.DropReport);
                    item.SubItems.Add(interfaceModel.NoBuffer);
                    lsvInterfaceStatus.Items.Add(item);
                }
            }
            //系统启动时间
            lbeAlyStartTime.Text = logModel.LogDetail.StartTime;
            // Each label's value is repeated as its balloon tip.
            balloonTip1.SetBalloonText(lbeAlyStartTime, logModel.LogDetail.StartTime);
            //系统运行时间
            lbeAlyRunTime.Text = logModel.LogDetail.RunTime;
            balloonTip1.SetBalloonText(lbeAlyRunTime, logModel.LogDetail.RunTime);
            //系统软件版本
            lbeAlySoftware.Text = logModel.LogDetail.Software;
            balloonTip1.SetBalloonText(lbeAlySoftware, logModel.LogDetail.Software);
            //设备序列号
            lbeAlySN.Text = logModel.LogDetail.SerialNumber;
            balloonTip1.SetBalloonText(lbeAlySN, logModel.LogDetail.SerialNumber);
            //已用流量统计
            lbeAlyFlowUsed.Text = logModel.LogDetail.UsedFlowCount;
            balloonTip1.SetBalloonText(lbeAlyFlowUsed, logModel.LogDetail.UsedFlowCount);
            //用户在线状态
            lbeAlyUserOnline.Text = logModel.LogDetail.UserOnlineCount;
            balloonTip1.SetBalloonText(lbeAlyUserOnline, logModel.LogDetail.UserOnlineCount);
            //内存利用率
            lbeAlyMemory.Text = logModel.LogDetail.MemoryUseScale;
            balloonTip1.SetBalloonText(lbeAlyMemory, logModel.LogDetail.MemoryUseScale);
            //CPU1分钟平均使用率
            lbeAlyCpu1Min.Text = logModel.LogDetail.Cpu1MinScale;
            balloonTip1.SetBalloonText(lbeAlyCpu1Min, logModel.LogDetail.Cpu1MinScale);
            //CPU5分钟平均使用率
            lbeAlyCpu5Min.Text = logModel.LogDetail.Cpu5MinScale;
            balloonTip1.SetBalloonText(lbeAlyCpu5Min, logModel.LogDetail.Cpu5MinScale);
            //进程CPU使用率
            txtAlyCpuOver5Sec.AppendText("\r\n");
            txtAlyCpuOver5Sec.AppendText("  编号\t进程名称\t5秒内使用率\r\n");
            txtAlyCpuOver5Sec.AppendText("\r\n");
            // One tab-separated line per process, giving ID, name and five-second rate, under the
            // header appended above.
            foreach (LogCpuProcessRate lcpr in logModel.LogDetail.ListCpu5SecOver5pct)
            {
                txtAlyCpuOver5Sec.AppendText(String.Format("  {0}\t{1}\t{2}\r\n", lcpr.ID, lcpr.ProcessName, lcpr.FiveSecRate));
            }
            #endregion

            #region AP状态
            //瘦AP在线
            versionRepository.Text = logModel.LogDetail.versionRepository;
            lbeAlyAPCount.Text = logModel.LogDetail.APCount;
            balloonTip1.SetBalloonText(lbeAlyAPCount, logModel.LogDetail.APCount);
            //瘦AP终端
            lbeAPUserCount.Text = logModel.LogDetail.APUserCount;
            balloonTip1.SetBalloonText(lbeAPUserCount, logModel.LogDetail.APUserCount);
            //瘦AP软件
            lbeAlyAPSoftware.Text = logModel.LogDetail.APSoftware;
            balloonTip1.SetBalloonText(lbeAlyAPSoftware, logModel.LogDetail.APSoftware);
            //SSID
            ListViewItem item2 = new ListViewItem();
            // The WLAN section always adds exactly one row, built from WlanInfo.
            item2.Text = logModel.LogDetail.WlanInfo.SSID;
            item2.SubItems.Add(logModel.LogDetail.WlanInfo.Channel);
            item2.SubItems.Add(logModel.LogDetail.WlanInfo.AssocTime);
            item2.SubItems.Add(logModel.LogDetail.WlanInfo.Protocol);
            item2.SubItems.Add(logModel.LogDetail.WlanInfo.RateDown);
            item2.SubItems.Add(logModel.LogDetail.WlanInfo.RateUp);
            item2.SubItems.Add(logModel.LogDetail.WlanInfo.RSSI);
            item2.SubItems.Add(logModel.LogDetail.WlanInfo.APName);
            item2.SubItems.Add(logModel.LogDetail.WlanInfo.APAddr);
            lsvWlanInfo.Items.Add(item2);
            #endregion

            #region 变量查询
            NameValueCollection nvl = logModel.CommandListQuery;
            listCommandQuery.Clear();
            // Keys go to lstCommand and values to listCommandQuery in the same order, so an item's
            // position in one list finds its output in the other. For a key with several values
            // the indexer returns them joined by commas.
            foreach (string ky in nvl)
            {
                lstCommand.Items.Add(ky);
                listCommandQuery.Add(nvl[ky]);
            }
            #endregion
            showInfoLoading(false);
        }

        /// <summary>
        /// 诊断后结果输出
        /// </summary>
        /// <param name="lm"></param>
        public void diagnoseResult(LogAnalyzeModel lm)
        {
            // Earlier entries are cleared first. A null or empty list shows a fixed red notice at
            // (170, 80) in tpResult instead of results.
            this.Invoke(new MethodInvoker(() => tpResult.Controls.Clear()));
            List<DiagnosticsModel> gmList = lm.DiagnostictsModelList;
            if (gmList == null || gmList.Count == 0)
            {
                Label minLabel = new Label();
                minLabel.AutoSize = true;
                minLabel.ForeColor = System.Drawing.Color.Red;
                minLabel.Location = new System.Drawing.Point(170, 80);
                minLabel.Font = new System.Drawing.Font("Microsoft YaHei", 12F, System.Drawing.FontStyle.Bold);
                minLabel.Text = "注意：当前工具只支持EG/NBR（10.X&11.X）、NPE、AG设备的上不了网、上网卡（不包括集成AC）、\n端口映射和IPsec-VPN的故障诊断，建议您可以登录网关帮助中心通过Simple故障案例来查询定位\nhttp://gateway.vendor.example/";
                this.Invoke(new MethodInvoker(() => tpResult.Controls.Add(minLabel)));
            }
            else
            {
                // Sorts in place by ascending grade before adding, so entries reach tpResult in
                // grade order; List.Sort is not stable, so equal grades may change order.
                // HAS_DIAGNOSTICS is set only when the list is not empty.
                gmList.Sort((DiagnosticsModel x, DiagnosticsModel y) => x.grade.CompareTo(y.grade));
                foreach (DiagnosticsModel dm in gmList)
                {
                    //空的参数不处理
                    if (dm == null)
                        continue;
                    //添加诊断结果
                    addDiagnoseResult(dm);
                }
                CommonData.HAS_DIAGNOSTICS = true;
            }
            // The operation record is written whether or not any result was found.
            Util.operateRecord("诊断日志");
        }

        /// <summary>
        /// 添加每一条诊断面板
        /// </summary>
        /// <param name="dm"></param>
        public void addDiagnoseResult(DiagnosticsModel dm)
        {
            // resultPanel and the template controls are handed to commonUI to build each new
            // control. resultPanel is visible only while the entry is built and ends hidden, while
            // the new panel holding the four controls goes into tpResult.
            resultPanel.Visible = true;
            //添加诊断编号
            LabelX idl = commonUI.createResultIDLabel(dm, resultIDLabel);
            //添加文本内容
            LabelX resultLabel = commonUI.createResultTextLabel(dm, resultTextLabel);
            // Both click handlers read the clicked control's Tag as the DiagnosticsModel, so the
            // label and button builders must put dm there.
            resultLabel.Click += new EventHandler(resultTextLabel_Click);
            //添加严重级别
            LabelX gl = commonUI.createResultGradeLabel(dm, resultGradeLabel);
            //添加低栏关键词
            ButtonX detailButton = commonUI.createResultDetailBtn(dm, resultDetailBtn);
            detailButton.Click += new EventHandler(resultDetailBtn_Click);
            PanelEx resultTmpPanel = commonUI.createResultPanel(dm, resultPanel);
            resultTmpPanel.Controls.Add(idl);
            resultTmpPanel.Controls.Add(resultLabel);
            resultTmpPanel.Controls.Add(gl);
            resultTmpPanel.Controls.Add(detailButton);
            resultPanel.Visible = false;
            tpResult.Controls.Add(resultTmpPanel);
        }

        //诊断结果跳转并选中当前项
        private void resultTextLabel_Click(object sender, EventArgs e)
        {
            LabelX resultTextLabel = sender as LabelX;
            // A Tag that is not a DiagnosticsModel gives null here, and that null is passed on to
            // FormResult unchanged.
            DiagnosticsModel dm = resultTextLabel.Tag as DiagnosticsModel;
            showDettail(dm);
        }

        //诊断结果按钮详情
        private void resultDetailBtn_Click(object sender, EventArgs e)
        {
            ButtonX resulttmpBtn = sender as ButtonX;
            DiagnosticsModel dm = resulttmpBtn.Tag as DiagnosticsModel;
            showDettail(dm);
        }

        /// <summary>
        /// 诊断详情
        /// </summary>
        /// <param name="diagModel"></param>
        private void showDettail(DiagnosticsModel diagModel)
        {
            // Only one detail window is kept. The previous one is closed before a new one replaces
            // it.
            if (frmResult != null)
            {
                frmResult.Close();
            }
            // Show is modeless, so the main form stays usable while the detail window is open, and
            // the window opens centred on the screen.
            frmResult = new FormResult(diagModel);
            frmResult.StartPosition = FormStartPosition.CenterScreen;
            frmResult.Show();
        }
        #endregion
    }
}
