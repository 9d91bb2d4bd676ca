/*
 * Keeps the saved device list, runs a network collection against one device over several parallel
 * telnet sessions, and switches the collection panels and search box of the main form. listDevice
 * is the in-memory list shared by the lookup, add and delete methods: RewriteXML writes it to a
 * file under the startup path after each add or delete, and LoadDeviceToListview and
 * findDeviceList replace it from that file. For a collection, the first session is read from
 * dm.tcpClient, which loginDevice sets. dm.CommandList is filled by calcNetCmdCount, reached
 * through initProgressBar. netCollect then groups the commands, opens extra sessions through
 * findMoreTelnet, runs the groups on background threads and blocks until every thread has
 * signalled. Stopping is requested only through CommonData flags set by the start/stop button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DeviceCommon;
using dotNetBar.FormDesign;
using System.Text.RegularExpressions;
using DeviceCommon.Model;
using DeviceCommon.Model.Entity;
using log4net;
using DeviceCommon.Tools;
using dotNetBar.Form;
using System.Diagnostics;
using EVDO;

namespace dotNetBar
{
    public partial class MainForm
    {
        #region 将list转成XML
        /// <summary>
        /// 将list转成XML，用于持久化设备信息
        /// </summary>
        private void RewriteXML()
        {
            try
            {
                // Serializes the whole list and overwrites the file, so the file always mirrors
                // listDevice as it stands at this moment.
                XMLSerializer.Serialize(listDevice, Application.StartupPath + "\\" + StrDeviceXML);
            }
            catch (Exception ex)
            {
                // The hint goes through Invoke so this error path can also run off the UI thread.
                // The exception is logged and swallowed, so callers carry on with an in-memory
                // list that is ahead of the file.
                this.Invoke(new MethodInvoker(delegate
                {
                    new Hint("设备文档写入错误" + StrDeviceXML, false);
                }));
                logger.Error("设备文档写入错误：", ex);
            } 
        }
        #endregion
        #region 根据ip地址和端口获取设备信息
        /// <summary>
        /// 根据ip地址和端口获取设备信息
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        private DeviceModel GetDeviceModel(string ip, int port)
        {
            // The fresh model acts as a "not found" marker. The first entry with a matching IP and
            // port wins, so duplicates after it are never returned.
            DeviceModel deviceModel = new DeviceModel();
            foreach (DeviceModel item in listDevice)
            {
                if (item.IP == ip && item.Port == port)
                {
                    deviceModel = item;
                    break;
                }
            }
            // Any entry the search ends on whose ID is 0 comes back as null. A stored device whose
            // ID is 0 therefore can't be found through this lookup.
            if (deviceModel.ID == 0)
            {
                return null;
            }
            else return deviceModel;
        }
        #endregion

        #region ID获取设备信息
        private DeviceModel GetDeviceModel(int id)
        {
            // Same scan as the IP/port overload, keyed on ID. An entry found with ID 0 is returned
            // as null by the check below.
            DeviceModel deviceModel = new DeviceModel();
            foreach (DeviceModel item in listDevice)
            {
                if (item.ID == id)
                {
                    deviceModel = item;
                    break;
                }
            }
            if (deviceModel.ID == 0)
            {
                return null;
            }
            else return deviceModel;
        }
        #endregion

        /// <summary>
        /// 初始化进度条
        /// </summary>
        /// <param name="dm"></param>
        public void initProgressBar(DeviceModel dm)
        {
            // The bar runs from 0 to 1,000,000. Each command moves it by 1,000,000 divided by the
            // total command count. Local PC commands are counted only when the PC radio is
            // checked. For example, 20 PC commands and 80 network commands give a step of 10,000,
            // and 100 steps fill the bar. With 7 commands the step is 142,857, and 7 steps reach
            // 999,999.
            int probarTotalCount = 0;
            int netCmdCount = 0;
            if (isPcRadio.Checked)
            {

                probarTotalCount = CommandList.ArrayComdPC.Length;
                logger.Info("本地命令条数为:" + probarTotalCount);
            }
            // Besides counting, this fills dm.CommandList, which netCollect reads later. It must
            // run before a collection starts.
            calcNetCmdCount(ref netCmdCount, dm);
            // With no network commands the method returns before dividing, so dm.incraseStep and
            // the bar maximum keep their previous values even when PC commands exist.
            if (netCmdCount == 0)
            {
                return;
            }

            int incraseStep = 1000000 / (netCmdCount + probarTotalCount);
            dm.incraseStep = incraseStep;
            dm.progress.Maximum = 1000000;
        }
        /// <summary>
        /// 根据设备类型获取命令个数
        /// </summary>
        /// <param name="probarTotalCount"></param>
        public void calcNetCmdCount(ref int probarTotalCount, DeviceModel deviceModel)
        {
            // The command list is built only when both the device type and the software version
            // are known. Otherwise dm.CommandList is left as it was and the count is unchanged.
            if (!string.IsNullOrEmpty(deviceModel.DeviceType) && !string.IsNullOrEmpty(deviceModel.SoftVersion))
            {
                CommandList cl = new CommandList();
                deviceModel.CommandList = cl.GetArrayCommandList(deviceModel.DeviceType, deviceModel.SoftVersion, true);
                // Adds to the ref counter rather than setting it, so callers must start it at 0,
                // as initProgressBar does.
                probarTotalCount += deviceModel.CommandList.Count;
            }
        }

        /// <summary>
        /// 采集界面UI禁用与启用控制
        /// </summary>
        /// <param name="start"></param>
        public void startOrDisableUI(bool start)
        {
            // false locks every input that could change the target device or scenario during a
            // run. The button text set below doubles as the run state, because
            // startAndStopBtn_Click decides between start and stop by comparing it with "开始采集".
            this.addDeviceBtn.Enabled = start;
            this.addDeviceBtn2.Enabled = start;
            this.chooseModule.Enabled = start;
            this.historyDeviceBox.Enabled = start;
            isPcRadio.Enabled = start;
            noPCRadio.Enabled = start;
            if (start)
            {
                this.startAndStopBtn.Text = "开始采集";
            }
            else
            {
                this.startAndStopBtn.Text = "停止采集";
            }
        }
        /// <summary>
        /// 采集前期准备
        /// </summary>
        /// <param name="dm"></param>
        public void preCollect(DeviceModel dm)
        {
            // Text is appended through Invoke so it reaches the text box from a collection thread.
            // Both CommonData write flags are reset before each network collection.
            this.Invoke(new MethodInvoker(() => rtbCmdDisplay.AppendText("正在对网络设备采集数据......\r\n")));
            logger.Info("正在对网络设备采集数据.....");
            CommonData.HEAD_FLAG_WRITE = false;
            CommonData.END_FLAG_WRITE = false;
        }
        /// <summary>
        /// 单线程 v2.4.1
        /// version目前具有多线程
        /// 采集工具主要分为三个流程
        /// 1.对主设备完成登录操作
        /// 2.对命令进行分组操作
        ///   获取tcpClient并行的数量
        /// 3.启用新的线程执行
        /// 4.等待线程执行完毕完成采集
        /// </summary>
        /// <param name="dm"></param>
        public void netCollect(DeviceModel dm)
        {
            // An early return here also skips the final progress refresh and the NET_OVER_NUM
            // increment.
            if (CommonData.STOP_UNEXPECTED || dm.CommandList.Count == 0) return;

            //预处理，netCollect共有信息
            preCollect(dm);
            //1.对命令组进行分类
            Dictionary<int, List<string>> cmdModule = cmdGroup(dm.CommandList);

            //2.由dm产生出tcpClients的众多连接
            List<TcpClient> tcpTelnetList = findMoreTelnet(dm, cmdModule.Count);
            //3.初始化watchers线程数组
            AutoResetEvent[] watchers = new AutoResetEvent[tcpTelnetList.Count];
            
            //初始化当前时间信息
            CollectTime collectTime = new CollectTime();
            // Records how many sessions the run actually got, which can be fewer than the number
            // of command groups.
            collectTime.telnetNum = tcpTelnetList.Count;

            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Each connection runs the command groups in the order they were listed, taking every
            // tcpTelnetList.Count-th one, so fewer connections than groups still run every group.
            List<List<string>> groups = cmdModule.Values.ToList();
            // This branch runs when there are at least as many groups as sessions. Each session
            // then gets its own thread and a round-robin share of the groups.
            if (cmdModule.Count >= tcpTelnetList.Count)
            {
                //4.根据tcpClients开出数量相应的线程
                for (int i = 0; i < tcpTelnetList.Count; i++)
                {
                    // The loop variable is copied so that each lambda uses its own connection and
                    // watcher slot.
                    int index = i; //避免闭包
                    watchers[index] = new AutoResetEvent(false);
                    Thread thread = new Thread(() =>
                    {
                        Stopwatch swT = new Stopwatch();
                        swT.Start();
                        DeviceCommand deviceCommd = new DeviceCommand(tcpTelnetList[index]);
                        // For example, with 5 groups and 2 sessions, thread 0 runs groups 0, 2 and
                        // 4, and thread 1 runs groups 1 and 3. Thread 0 strips "exitdevice" from
                        // groups 0 and 2, because 0+2 and 2+2 are below 5, and it keeps it in
                        // group 4.
                        for (int g = index; g < groups.Count; g += tcpTelnetList.Count)
                        {
                            // Only the connection's last group exits the session.
                            deviceCommd.ExcuteCommandList(dm, g + tcpTelnetList.Count < groups.Count ? groups[g].FindAll(c => c.Trim() != "exitdevice") : groups[g]);
                        }
                        swT.Stop();
                        // threadTimeList is a shared list, and several worker threads add to it
                        // concurrently, so each add holds its lock.
                        lock (collectTime.threadTimeList)
                        {
                            // The recorded time is the thread's elapsed time truncated to whole
                            // seconds.
                            collectTime.threadTimeList.Add((int)swT.Elapsed.TotalSeconds);
                        }
                        // The signal is the only thing that lets WaitAll below return for this
                        // slot.
                        watchers[index].Set();
                    });
                    thread.IsBackground = true;
                    thread.Start(); //启动线程

                    // Polls every 50 ms until the thread reports alive before the next thread is
                    // created.
                    while (!thread.IsAlive) //确认启动线程
                    {
                        Thread.Sleep(50);
                    }
                }
            }
            else
            {
                //cmdModule 的size小于tcpClients，所以只会被使用一次
                watchers[0] = new AutoResetEvent(false);
                // A single thread on the first session runs every command once, in order of first
                // appearance, with groups ignored.
                List<string> allCmdList = findAllCmdList(dm.CommandList);
                Thread thread = new Thread(() =>
                {
                    DeviceCommand deviceCommd = new DeviceCommand(tcpTelnetList[0]);
                    deviceCommd.ExcuteCommandList(dm, allCmdList);
                    watchers[0].Set();
                    
                });
                thread.IsBackground = true;
                thread.Start();

                while (!thread.IsAlive)
                {
                    Thread.Sleep(50);
                }	
            }
            //等待网络命令执行完才返回
            WaitHandle.WaitAll(watchers);
            sw.Stop();
            // The total includes thread start-up and waiting and is truncated to whole seconds.
            collectTime.totalTime = (int)sw.Elapsed.TotalSeconds;
            commitCollectTime(collectTime);
            FormDelegateSetting.refreshProgress(dm, -1);
            // Incremented once for each network collection that reaches the end.
            CommonData.NET_OVER_NUM++;
        }

        /// <summary>
        /// 尝试连接设备
        /// </summary>
        /// <param name="dm"></param>
        public void loginDevice(DeviceModel dm)
        {
            this.Invoke(new MethodInvoker(() => collectModuleShow.Text = "等待登入设备中..."));
            logger.Info("等待登入设备中...");
            // Replaces the whole echo text, so each login starts the display afresh.
            this.Invoke(new MethodInvoker(() => rtbCmdDisplay.Text = String.Format("设备[{0}]连接中...\r\n", dm.IP)));
            if (dm != null && dm.tcpClient != null)
            {
                // Any earlier session on the model is closed before the new connection is made.
                dm.tcpClient.Close();
            }
            ConnectTest conn = new ConnectTest(dm, 30);
            dm = conn.ConnectDeviceInfo2(false, dm, true);
            // The connected socket is stored on the model. It becomes the first session that
            // findMoreTelnet hands to netCollect.
            dm.tcpClient = conn.cTelnet.tcpSocket;
        }
        /// <summary>
        /// 命令组的分配
        /// Dictionary中的key对应多线程编号
        /// </summary>
        /// <param name="cmdList"></param>
        /// <returns></returns>
        public Dictionary<int, List<string>> cmdGroup(List<CmdModel> cmdList)
        {
            // Buckets the commands by their group number, keeping list order inside each bucket
            // and keeping repeats. For example, (1,a), (2,b), (1,c) give {1:[a,c], 2:[b]}.
            // netCollect then uses the number of buckets as the number of sessions it asks for.
            Dictionary<int, List<string>> moduleCmdLists = new Dictionary<int, List<string>>();
            for (int i = 0; i < cmdList.Count; i++)
            {
                if (!moduleCmdLists.ContainsKey(cmdList[i].group))
                {
                    moduleCmdLists.Add(cmdList[i].group, new List<string>());
                }
                moduleCmdLists[cmdList[i].group].Add(cmdList[i].cmd);
            }

            return moduleCmdLists;
        }
        /// <summary>
        /// 筛选所有命令,去除重复项
        /// </summary>
        /// <param name="cmdList"></param>
        /// <returns></returns>
        public List<string> findAllCmdList(List<CmdModel> cmdList)
        {
            // Keeps the first occurrence of each command text in its original order, so [a, b, a]
            // becomes [a, b]. The Contains check makes this quadratic in the list length.
            List<string> allCmdList = new List<string>();
            for (int i = 0; i < cmdList.Count; i++)
            {
                if (!allCmdList.Contains(cmdList[i].cmd))
                {
                    allCmdList.Add(cmdList[i].cmd);
                }
            }
            return allCmdList;
        }
        /// <summary>
        /// 输入连接数量增加tcpClient连接的数量
        /// </summary>
        /// <param name="dm"></param>
        /// <param name="connectorNum"></param>
        /// <returns></returns>
        public List<TcpClient> findMoreTelnet(DeviceModel dm, int connectorNum)
        {
            this.Invoke(new MethodInvoker(() => collectModuleShow.Text = "正在登入设备中，请耐心等待..."));
            logger.Info("正在登入设备中，请耐心等待...");
            List<TcpClient> tcpClients = new List<TcpClient>();
            // The logged-in session from loginDevice always counts as the first connection, and no
            // new login is made for it.
            tcpClients.Add(dm.tcpClient);
            // Keeps opening extra sessions against clones of dm until there is one per command
            // group, and stops at the first login the device refuses: netCollect runs the groups
            // on the sessions it has.
            while (dm.Status == 1 && tcpClients.Count < connectorNum) 
            {
                // Each attempt logs in with a clone of dm, so a failed attempt doesn't change the
                // status or socket of the main model.
                DeviceModel tryDM = Util.cloneObject(dm);
                ConnectTest conn = new ConnectTest(tryDM, 30);
                tryDM = conn.ConnectDeviceInfo2(false, tryDM, false);
                // For example, if 4 sessions are wanted and the second extra login fails, the
                // method returns 2 sessions: the original one and one extra.
                if (tryDM.Status == 1 && tryDM.tcpClient.Connected)
                {
                    tcpClients.Add(tryDM.tcpClient);
                }
                else
                {
                    break;
                }
            }
            logger.Info("成功登入设备，并行数为->" + tcpClients.Count);
            this.Invoke(new MethodInvoker(() => collectModuleShow.Text = "正在努力收集信息中..."));
            logger.Info("正在努力收集信息中...");
            return tcpClients;
        }
        /// <summary>
        /// Sets control properties without Invoke, so it has to be called on the UI thread. After a
        /// stop request, it only unlocks the UI and refreshes, and it skips the "finished" label,
        /// the diagnose view and the export button.
        /// </summary>
        private void EndCollectClear(bool popInterruptHint = true)
        {
            //恢复采集界面
            startOrDisableUI(true);
            if (!CommonData.STOP_UNEXPECTED)
            {
                logger.Info("采集完毕");
                collectModuleShow.Text = "采集完毕";
                //改变按钮功能
                expandeChange(EXPANDED_STATE.DIAGNOSE_CHECK);
                exportLogBtn.Visible = true;
            }
            refreshAll();
        }

        #region 改变折叠单元状态
        /// <summary>
        /// Maps each stage to a fixed panel layout. FILL_DATA opens the product and trouble panels
        /// and scrolls to the top. COLLECT_INFO folds everything, opens the collect-state panel and
        /// scrolls to the bottom. DIAGNOSE_CHECK opens only the diagnose panel and swaps the
        /// collect-state panel for the show-info panel.
        /// </summary>
        public void expandeChange(EXPANDED_STATE es)
        {
            bool ipsecVpn = false;

            // The IPsec scenario uses the opposite-end panel in place of the terminal panel.
            if (CommonData.ButtonFunctionType.Equals(CommonData.CollectFunctionType.IPSEC))
            {
                ipsecVpn = true;
            }

            if (es == EXPANDED_STATE.FILL_DATA)
            {
                changeExpand(chooseProductExpandPanel, true);
                changeExpand(troubleExpandPanel, true);
                changeExpand(diagnoseExpandPanel, false);

                collectOrShowInfoPanel(true, false);
                terminalOrOppositePanel(ipsecVpn, true);
                infoCollectPanel.VerticalScroll.Value = infoCollectPanel.VerticalScroll.Minimum;

            }
            else if (es == EXPANDED_STATE.COLLECT_INFO)
            {
                changeExpand(chooseProductExpandPanel, false);
                changeExpand(troubleExpandPanel, false);
                changeExpand(diagnoseExpandPanel, false);

                terminalOrOppositePanel(ipsecVpn, false);
                collectOrShowInfoPanel(true, true);
                infoCollectPanel.VerticalScroll.Value = infoCollectPanel.VerticalScroll.Maximum;
            }
            else if (es == EXPANDED_STATE.DIAGNOSE_CHECK)
            {
                changeExpand(chooseProductExpandPanel, false);
                changeExpand(troubleExpandPanel, false);
                changeExpand(diagnoseExpandPanel, true);

                terminalOrOppositePanel(ipsecVpn, false);
                collectOrShowInfoPanel(false, false);
            }
        }

        /// <summary>
        /// 改变折叠面板大小
        /// </summary>
        public void changeExpand(ExpandablePanel expandPanel, bool isExpand)
        {
            // Hidden panels ignore the request, so a caller that changes visibility must set
            // Visible before calling this method for the expand state to take effect.
            if (expandPanel.Visible)
            {
                expandPanel.Expanded = isExpand;
            }

        }

        /// <summary>
        /// 产品子面板可视化切换
        /// </summary>
        /// <param name="ipsecVpn"></param>
        /// <param name="expand"></param>
        public void terminalOrOppositePanel(bool ipsecVpn, bool expand)
        {
            // Exactly one of the terminal and opposite-end panels is left visible, chosen by the
            // scenario.
            if (!ipsecVpn)
            {
                changeExpand(terminalExpandPanel, expand);
                terminalExpandPanel.Visible = true;
                oppositeEndExpandPanel.Visible = false;
            }
            else
            {
                terminalExpandPanel.Visible = false;
                oppositeEndExpandPanel.Visible = true;
                changeExpand(oppositeEndExpandPanel, expand);
            }
        }

        /// <summary>
        /// 采集状态日志和回显信息可视化切换
        /// </summary>
        /// <param name="collect"></param>
        /// <param name="expand"></param>
        public void collectOrShowInfoPanel(bool collect, bool expand)
        {
            // Exactly one of the collect-state and show-info panels is left visible. The expand
            // request applies to whichever one is shown.
            if (collect)
            {
                collectStateExpandPanel.Visible = true;
                changeExpand(collectStateExpandPanel, expand);
                showInfoExpandPanel.Visible = false;
            }
            else
            {
                collectStateExpandPanel.Visible = false;
                showInfoExpandPanel.Visible = true;
                changeExpand(showInfoExpandPanel, expand);
            }
        }
        #endregion
        private DeviceModel CollectAddOneDevice(Object obj)
        {

            // The passwords are encoded in place on the caller's object before connecting. Stored
            // models therefore hold encoded values, which historyDeviceBox_SelectedIndexChanged
            // decodes back.
            DeviceModel dm = obj as DeviceModel;
            string pw = Encryption.Encode(dm.Password);
            dm.Password = pw;
            pw = Encryption.Encode(dm.AuthPass);
            dm.AuthPass = pw;

            ConnectTest conn = new ConnectTest(dm, 30);
            dm = conn.ConnectDeviceInfo2(false, dm, true);
            // A failed or unvalidated connection returns null, and nothing is added to the list or
            // the file.
            if (dm == null || dm.Status == 0) //设备信息未填写验证
            {
                return null;
            }
            // The ID is cleared so that AddDeviceListAndXML assigns a fresh one. If the IP and
            // port already exist, the stored entry is updated instead, and the returned dm keeps
            // ID 0.
            dm.ID = 0;
            AddDeviceListAndXML(dm);
            return dm;
        }

        /// <summary>
        /// 添加设备进入历史记录以及缓存文件
        /// </summary>
        /// <param name="dm"></param>
        private void AddDeviceListAndXML(DeviceModel dm)
        {
            if (dm == null)
            {
                return;
            }
            // The batch overload does the work. Its result is not needed here.
            List<DeviceModel> tlist = AddDeviceListAndXML(new List<DeviceModel> { dm });
        }
        /// <summary>
        /// 批量任务列表添加
        /// </summary>
        /// <param name="batchAdd"></param>
        /// <returns></returns>
        private List<DeviceModel> AddDeviceListAndXML(List<DeviceModel> batchAdd)
        {
            // Null and empty batches both return null without writing the file.
            if (batchAdd == null)
            {
                return null;
            }
            int i = 0;
            if (listDevice.Count > 0)
            {
                // New IDs continue from the highest ID in the list, whatever its order. With IDs 1,
                // 5, 2 in the list, the next one added is 6.
                i = listDevice.Max(d => d.ID);
            }
            int length = batchAdd.Count;
            if (length == 0)
            {
                return null;
            }
            

            // A device whose IP and port already exist updates the stored entry's credentials,
            // resets its Status to -1 and its TemplateType to 0, and is removed from the batch. j
            // is decremented so the item that shifts into its slot is not skipped. For example,
            // with max ID 5 and the batch [known A, new B], A is removed at j=0 and B becomes ID
            // 6. Only listDevice is searched, so two new items with the same address in one batch
            // are both added.
            for (int j = 0; j < batchAdd.Count; j++)
            {
                DeviceModel existItem = GetDeviceModel(batchAdd[j].IP, batchAdd[j].Port);
                if (existItem != null)
                {
                    existItem.UserName = batchAdd[j].UserName;
                    existItem.Password = batchAdd[j].Password;
                    existItem.AuthPass = batchAdd[j].AuthPass;
                    existItem.Status = -1;
                    existItem.TemplateType = 0;//设备是否套模版；否：
                    batchAdd.RemoveAt(j--);
                }
                else
                {
                    batchAdd[j].ID = ++i;
                }




            }
            // The caller's list has been trimmed to the new devices, and this list is also what is
            // returned.
            listDevice.AddRange(batchAdd);
            RewriteXML();
            // Reloads listDevice from the file just written.
            LoadDeviceToListview();
            return batchAdd;
        }
        #region 读取缓存文件并显示
        /// <summary>
        /// 读取缓存文件并显示
        /// </summary>
        /// <param name="fromFile">读取缓存文件</param>
        private void LoadDeviceToListview(bool fromFile = true)
        {

            List<DeviceModel> list = new List<DeviceModel>();
            if (fromFile)
            {
                // A missing file leaves listDevice untouched.
                if (!File.Exists(Application.StartupPath + "\\" + StrDeviceXML))
                {
                    return;
                }
                try
                {
                    // If deserialization throws, the assignment never happens, so listDevice keeps
                    // its previous contents.
                    listDevice = XMLSerializer.DeSerialize<List<DeviceModel>>(Application.StartupPath + "\\" + StrDeviceXML);
                }
                catch (Exception ex)
                {
                    new Hint("读取设备文档错误" + StrDeviceXML, false);
                    logger.Error("读取设备文档错误：", ex);
                    return;
                }
                list = listDevice;
            }
            else
            {
                list = listDevice;
            }
            foreach (DeviceModel item in list)
            {
                ListViewItem listViewItem = new ListViewItem(item.ID.ToString());
                string status = CommandList.GetDeviceStatus(item.Status);
                listViewItem.SubItems.Add(item.Remark);
                listViewItem.SubItems.Add(status);
                listViewItem.SubItems.Add(item.Name);
                listViewItem.SubItems.Add(item.IP);
                listViewItem.SubItems.Add(item.DeviceType);
                listViewItem.SubItems.Add(item.ConnType);
                listViewItem.SubItems.Add(item.Port.ToString());
                listViewItem.SubItems.Add(item.SoftVersion);
                // Each cell is named "<ID>|<column>". For ID 3 the nine cells are named "3|0"
                // through "3|8", in the order ID, remark, status, name, IP, type, connection type,
                // port, version.
                for (int i = 0; i < listViewItem.SubItems.Count; i++)
                {
                    listViewItem.SubItems[i].Name = string.Format("{0}|{1}", listViewItem.Text, i);
                }
                listViewItem.SubItems[1].Tag = "m";
            }
        }

        #endregion

        /// <summary>
        /// 清除原始日志分析结果框中的内容
        /// </summary>
        private void ClearAnalyzeContent()
        {
            // Resets every analysis label to "N/A" and empties the text and list boxes, including
            // the command list and its search popup.
            txtCmdReturn.Clear();
            lbeAlyStartTime.Text = "N/A";
            lbeAlyRunTime.Text = "N/A";
            lbeAlySoftware.Text = "N/A";
            lbeAlySN.Text = "N/A";
            lbeAlyFlowUsed.Text = "N/A";
            lbeAlyUserOnline.Text = "N/A";
            lbeAlyMemory.Text = "N/A";
            versionRepository.Text = "N/A";
            lbeAlyCpu1Min.Text = "N/A";
            lbeAlyCpu5Min.Text = "N/A";
            txtAlyCpuOver5Sec.Clear();
            txtQueryCmd.Clear();
            lstQueryCommand.Items.Clear();
            lstCommand.Items.Clear();

            lbeAlyAPCount.Text = "N/A";
            lbeAPUserCount.Text = "N/A";
            lbeAlyAPSoftware.Text = "N/A";
            lsvWlanInfo.Items.Clear();
            lsvInterfaceStatus.Items.Clear();
        }

        #region 查看原始命令回显
        private void lstCommand_SelectedIndexChanged(object sender, EventArgs e)
        {
            lstQueryCommand.Visible = false;
            int index = lstCommand.SelectedIndex;
            if (index >= 0)
            {
                // listCommandQuery must hold one output per entry of lstCommand, in the same
                // order, because the selected index is used directly as its index.
                txtCmdReturn.Text = listCommandQuery[index];
                txtQueryCmd.Text = lstCommand.SelectedItem.ToString();
            }
        }
        #endregion
        #region 下拉框点击获取指令回显文本
        private void lstQueryCommand_MouseClick(object sender, MouseEventArgs e)
        {
            clickCmdHint();
        }
        /// <summary>
        /// 下拉框点击获取指令回显文本
        /// </summary>
        public void clickCmdHint()
        {
            if (lstQueryCommand.SelectedIndices.Count == 0)
            {
                return;
            }
            string text = lstQueryCommand.SelectedItem.ToString();
            lstQueryCommand.Visible = false;
            txtQueryCmd.Text = text;
            // The exact, case-insensitive match is selected in lstCommand. That raises
            // lstCommand_SelectedIndexChanged, which shows the command's output.
            int searchIndex = lstCommand.FindStringExact(text);
            if (searchIndex >= 0)
            {
                lstCommand.SelectedIndex = searchIndex;
            }

        }
        #endregion
        #region 查询框生成对应指令
        private void txtQueryCmd_KeyUp(object sender, KeyEventArgs e)
        {
            lstQueryCommand.Items.Clear();
            string formatStr = txtQueryCmd.Text.Trim();
            // Each space-separated word is escaped and followed by ".*", and the pattern has no
            // anchors, so the words must appear in that order anywhere in a command. For example,
            // "show ip" becomes "show.*ip.*" and matches "show running ip". An empty box gives an
            // empty pattern, which matches every command.
            string[] formatSpace = formatStr.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            formatStr = "";
            for (int i = 0; i < formatSpace.Length; i++)
            {
                formatStr += Regex.Escape(formatSpace[i]) + ".*";
            }
            // The popup is placed under the search box and shown only when something matches. With
            // no match the list is emptied, but its visibility is left as it was.
            foreach (var item in lstCommand.Items)
            {
                if (Regex.IsMatch(item.ToString(), formatStr))
                {
                    lstQueryCommand.Top = txtQueryCmd.Top + txtQueryCmd.Height - 2;
                    lstQueryCommand.Left = txtQueryCmd.Left;
                    lstQueryCommand.Width = txtQueryCmd.Width;
                    lstQueryCommand.Visible = true;
                    lstQueryCommand.Items.Add(item);
                }
            }
            // Down or Enter moves focus into the popup and preselects its first match.
            if (e.KeyCode == Keys.Down)
            {
                lstQueryCommand.Focus();
                if (lstQueryCommand.Items.Count > 0)
                {
                    lstQueryCommand.SelectedIndex = 0;
                }
            }
            if (e.KeyCode == Keys.Enter)
            {
                lstQueryCommand.Focus();
                if (lstQueryCommand.Items.Count > 0)
                {
                    lstQueryCommand.SelectedIndex = 0;
                }
            }
        }
        #endregion
        #region 查询框进入事件
        private void txtQueryCmd_Enter(object sender, EventArgs e)
        {
            txtQueryCmd.SelectAll();

        }
        private void txtQueryCmd_MouseEnter(object sender, EventArgs e)
        {
            // Hovering focuses the box and selects its text, so typing replaces the previous
            // query.
            txtQueryCmd.Focus();
            txtQueryCmd.SelectAll();
        }
        #endregion
        #region 开始采集按钮
        private void startAndStopBtn_Click(object sender, EventArgs e)
        {
            ButtonX btnX = sender as ButtonX;
            // The button text is the only run-state check: "开始采集" means start, and any other text
            // means stop.
            if (btnX.Text.Equals("开始采集"))
            {
                bool val = true;
                // Validation is needed only for a remote device. A local PC collection proceeds
                // even if validation fails.
                val = ipsecValidator(val);
                if (this.isPcRadio.Checked || val)
                {
                    // A scenario must have been chosen. Otherwise only a hint is shown and nothing
                    // starts.
                    if (!CommonData.ButtonFunctionType.Equals(CommonData.CollectFunctionType.NO_CHOOSE))
                    {
                        Util.operateRecord("采集" + CommonData.ButtonFunctionType);
                        prepareCollect();
                    }
                    else
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            new Hint("请选择您的故障场景",false);
                        }));
                       
                    }
                }

            }
            else
            {

                Hint hint = new Hint();
                bool isOk = hint.customHint("如果停止采集后，需要重新进行采集，是否停止采集？", "确认", "取消");
                if (isOk)
                {
                    // Stopping only sets the two flags. In this file, netCollect reads
                    // STOP_UNEXPECTED only before it starts, and EndCollectClear reads it to skip
                    // the finished state.
                    CommonData.STOP_UNEXPECTED = true;
                    CommonData.LOCAL_STOP = true;
                }
            }
        }
        /// <summary>
        /// IPSEC设备基本信息验证
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public bool ipsecValidator(bool val)
        {
            // In local PC mode the incoming value is returned unchanged.
            if (noPCRadio.Checked)
            {
                if (CommonData.ButtonFunctionType == CommonData.CollectFunctionType.IPSEC)
                {
                    // The local and opposite-end addresses are checked independently, so one click
                    // can report both errors. Emptiness is checked before format, and each error
                    // opens the panel that holds the bad field.
                    bool termIp = superValidator1.Validate(txtDeviceIP);
                    if (string.IsNullOrEmpty(txtDeviceIP.Text))
                    {
                        new Hint("本端IP地址不能为空,请输入！", false);
                        val = false;
                        changeExpand(chooseProductExpandPanel, true);
                    }
                    else if (!termIp)
                    {
                        new Hint("本端IP地址填写格式错误！", false);
                        val = false;
                        changeExpand(chooseProductExpandPanel, true);
                    }
                    bool oppositeIp = superValidator1.Validate(txtDeviceIP2);
                    if (string.IsNullOrEmpty(txtDeviceIP2.Text))
                    {
                        new Hint("对端IP地址不能为空,请输入！", false);
                        val = false;
                        changeExpand(oppositeEndExpandPanel, true);
                    }
                    else if (!oppositeIp)
                    {
                        new Hint("对端IP地址填写格式错误！", false);
                        val = false;
                        changeExpand(oppositeEndExpandPanel, true);
                    }


                }
                else
                {
                    // When the AP IP field is visible, both fields have to pass.
                    val = superValidator1.Validate(IPAndMacInput);
                    if (APIPInput.Visible)
                    {
                        val = superValidator1.Validate(APIPInput) && val;
                    }
                    if (!val)
                    {
                        changeExpand(terminalExpandPanel, true);
                    }
                }
            }
            return val;
        }
        #endregion

        /// <summary>
        /// 本端设备还是对端设备
        /// </summary>
        private void isPcRadio_CheckedChanged(object sender, EventArgs e)
        {
            // Hides every remote-device input and marks the fault as local.
            IPAndMacInput.Visible = false;
            IPAndMacLabel.Visible = false;
            APIPLable.Visible = false;
            APIPInput.Visible = false;
            macHelpPicture.Visible = false;
            whetherLocal = true;
            Util.operateRecord("故障为本机");
        }

        /// <summary>
        /// 日志上传
        /// </summary>
        private void tsmiDownLog_Click(object sender, EventArgs e)
        {
            UpLoadFile loadForm = new UpLoadFile();
        }

        /// <summary>
        /// 获取设备列表
        /// </summary>
        /// <param name="fromFile"></param>
        /// <returns></returns>
        public List<DeviceModel> findDeviceList(bool fromFile = true)
        {
            List<DeviceModel> deviceList = new List<DeviceModel>();
            if (fromFile)
            {
                // Unlike LoadDeviceToListview, this returns null when the file is missing or
                // unreadable, and it returns the listDevice reference itself rather than a copy.
                if (!File.Exists(Application.StartupPath + "\\" + StrDeviceXML))
                {
                    return null;
                }
                try
                {
                    listDevice = XMLSerializer.DeSerialize<List<DeviceModel>>(Application.StartupPath + "\\" + StrDeviceXML);
                }
                catch (Exception ex)
                {
                    new Hint("文件读取错误" + StrDeviceXML, false);
                    logger.Error("读取设备文档错误：", ex);
                    return null;
                }
                deviceList = listDevice;
            }
            else
            {
                deviceList = listDevice;
            }
            return deviceList;
        }
        /// <summary>
        /// 增加列表设备及设备校验
        /// </summary>
        public void chooseDevice()
        {
            deviceMap.Clear();
            historyDeviceBox.Items.Clear();
            historyDeviceBox.Items.Add(new comboItem("请选择"));
            // The handler is detached while the placeholder is selected, so resetting the box
            // doesn't run the selection logic, which clears the scene and checks for a delete
            // click.
            historyDeviceBox.SelectedIndexChanged -= new EventHandler(historyDeviceBox_SelectedIndexChanged);
            historyDeviceBox.SelectedIndex = 0;
            historyDeviceBox.SelectedIndexChanged += new EventHandler(historyDeviceBox_SelectedIndexChanged);
            deviceList = findDeviceList();
            if (deviceList != null)
            {
                // The history box lists the newest device first. A reversed copy is taken, because
                // findDeviceList returns listDevice itself, which keeps the order of the file.
                deviceList = Enumerable.Reverse(deviceList).ToList();
                foreach (DeviceModel item in deviceList)
                {
                    if (!deviceMap.ContainsKey(item.IP + item.Port.ToString()))
                    {
                        deviceMap.Add(item.IP + item.Port.ToString(), item);
                    }
                    if (string.IsNullOrEmpty(item.Remark))
                    {
                        // Entries read "ip:port" or "ip:port:remark".
                        // historyDeviceBox_SelectedIndexChanged and historyDelete split this text
                        // on ':' to rebuild the key.
                        historyDeviceBox.Items.Add(new comboItem((item.IP + ":" + item.Port).ToString(), deletePic.Image));
                    }
                    else
                    {
                        historyDeviceBox.Items.Add(new comboItem(item.IP + ":" + item.Port + ":" + item.Remark, deletePic.Image));
                    }
                }
                refreshAll();
            }

        }
        /// <summary>
        /// 通过IP地址和端口删除缓存文件中的设备
        /// </summary>
        /// <param name="deviceFlag"></param>
        /// <returns></returns>
        private bool DelDeviceListAndXML(string[] deviceFlag)
        {
            // deviceFlag[0] is the IP and deviceFlag[1] the port. int.Parse throws if the port
            // field is not a number. Only the first matching entry is removed.
            DeviceModel delitem = GetDeviceModel(deviceFlag[0], int.Parse(deviceFlag[1]));
            if (delitem == null) return false;
            listDevice.Remove(delitem);
            RewriteXML();
            return true;
        }
        /// <summary>
        /// 设备列表删除逻辑
        /// </summary>
        /// <returns></returns>
        public bool historyDelete()
        {
            // The cursor position relative to the combo box decides whether the click landed on
            // the delete icon rather than on the item text.
            int showIndex = historyDeviceBox.PointToClient(Cursor.Position).X;
            int selectIndex = historyDeviceBox.PointToClient(Cursor.Position).Y - 30;
            if (deleteIconRec.Contains(showIndex, selectIndex))
            {
                string[] hDevice = historyDeviceBox.Text.Split(new char[] { ':' });
                if (hDevice.Length > 1 && DelDeviceListAndXML(hDevice))
                {
                    // The placeholder is selected first: on Mono, removing the selected item raises
                    // SelectedIndexChanged with no item selected.
                    historyDeviceBox.SelectedIndex = 0;
                    // The row is the adjusted Y divided by the item height. For example, an offset
                    // of 65 with 20-pixel items removes row 3.
                    historyDeviceBox.Items.RemoveAt(selectIndex / historyDeviceBox.ItemHeight);
                    return true;
                }
            };
            return false;
        }
        /// <summary>
        /// 设备选择
        /// </summary>
        private void historyDeviceBox_SelectedIndexChanged(object sender, EventArgs e)
        {

            // The scenario and the cached devices are cleared before anything else, even when the
            // selection turns out to be a delete click.
            disposeSence(); //摧毁故障场景
            if (historyDelete()) return;
            string deviceIPAndPort = this.historyDeviceBox.SelectedItem.ToString();
            if (!deviceIPAndPort.Equals("请选择"))
            {
                // Builds the same IP-plus-port key as chooseDevice, from the first two
                // ':'-separated fields of the entry.
                string key = deviceIPAndPort.Split(new char[] { ':' })[0] + deviceIPAndPort.Split(new char[] { ':' })[1];
                if (deviceMap != null && deviceMap.ContainsKey(key))
                {
                    addDeviceBtn.Text = "添加";
                    DeviceModel deviceModel = deviceMap[key];
                    txtDeviceIP.Text = deviceModel.IP;
                    txtDevicePort.Text = deviceModel.Port.ToString();
                    txtDeviceUser.Text = deviceModel.UserName;
                    // The stored passwords are encoded, so they are decoded before being shown in
                    // the text boxes.
                    txtDevicePass.Text = Encryption.Decode(deviceModel.Password);
                    txtDeviceAuthpass.Text = Encryption.Decode(deviceModel.AuthPass);
                    deviceModel.history = true;
                    defaultDevice = deviceModel;
                    senceMatch(defaultDevice);
                    this.addDeviceBtn.Visible = false;
                    changeExpand(chooseProductExpandPanel, false);
                    Util.notification(chooseProductExpandPanel, "设备选择成功，请选择故障场景！", eToastPosition.TopRight);
                    CommonData.DEVICE_SOURCE_RECORD = CommonData.DEVICE_SOURCE.HISTORY;
                }
                Util.operateRecord("选择设备");

            }
            else
            {
                // Choosing the placeholder clears the inputs only when whetherClearInputFlag is
                // set.
                if (whetherClearInputFlag)
                {
                    clearDeviceTxt();
                    addDeviceBtn.Visible = true;
                }
            }
        }
        /// <summary>
        /// 清楚设备输入框
        /// </summary>
        public void clearDeviceTxt()
        {
            txtDeviceIP.Text = "";
            // Resets the inputs to port 23, the standard telnet port, and user "admin".
            txtDevicePort.Text = "23";
            txtDeviceUser.Text = "admin";
            txtDevicePass.Text = "";
            txtDeviceAuthpass.Text = "";
        }
        /// <summary>
        /// 产品系列类更换和缓存设备清除
        /// </summary>
        public void disposeSence()
        {
            // Hides all scenario modules, resets the module text and drops both selected devices.
            changeSenceToHidden();
            chooseModule.Text = "请选择";
            chooseSenceComBoBox.Refresh();
            defaultDevice = null;
            oppositeDevice = null;
        }
        /// <summary>
        /// 隐藏所有产品系列类
        /// </summary>
        public void changeSenceToHidden()
        {
            // Every scenario module is hidden, so the next choice starts from a blank panel.
            notNetModule.Visible = false;
            evdoModule.Visible = false;
            infoCollectModule.Visible = false;
            ARModule.Visible = false;
            fatInfoCollectModule.Visible = false;

            wifiGenenalCollectModule.Visible = false;
            wifiCardCollectModule.Visible = false;
            wifiNotOnlineCollectModule.Visible = false;
            thinAPNotOnLineModule.Visible = false;
            ipsecUnionModule.Visible = false; //语音与GTS感知IPSEC VPN模块
            portMapModule.Visible = false;
        }
        /// <summary> 下载日志分析
        /// 
        /// </summary>
        /// <param name="datename">日期</param>
        /// <param name="isdown">名称是否带有down</param>
        private void GetAnalyzeFileList(string datename,bool isdown=false)
        {
            // An empty name leaves dictLocalLog unchanged. With isdown, a name "X" becomes
            // "down#X" before the lookup.
            if (string.IsNullOrEmpty(datename)) return;
            if (isdown)
            {
                datename = "down#" + datename;
            }
            //选择日期文件夹包含所以设备文件夹和本机文件夹对应路径
            dictLocalLog = FileOperation.GetDownFileList(datename, txtDeviceIP.Text);
        }

        private void txtQueryCmd_TextChanged(object sender, EventArgs e)
        {

        }
        #region fat信息采集
        private void fatInfoCollectModule_Click_1(object sender, EventArgs e)
        {
            // Each module click handler passes the sender and its own CollectFunctionType to
            // clickModule.
            clickModule(sender, CommonData.CollectFunctionType.FAT_AP);

        }
        #endregion

        //对瘦AP模块和对集中转发详情模块的逻辑添加
        private void thin_CompositeCollectModule_Click(object sender, EventArgs e)
        {
            clickModule(sender, CommonData.CollectFunctionType.RAC_COMPOSITE);
        }
        //对WLAN瘦分离架构的逻辑进行添加
        private void thinWifiCollectModule_Click_1(object sender, EventArgs e)
        {
            clickModule(sender, CommonData.CollectFunctionType.THIN_AP_WIFI);
        }

        private void thinAPNotOnLineModule_Click_1(object sender, EventArgs e)
        {
            clickModule(sender, CommonData.CollectFunctionType.THIN_AP_NOT_ONLINE);
        }

        private void racCompositeCollectModule_Click_1(object sender, EventArgs e)
        {
            // This handler maps to RACUNRULED_CARD, while thin_CompositeCollectModule maps to
            // RAC_COMPOSITE.
            clickModule(sender, CommonData.CollectFunctionType.RACUNRULED_CARD);
        }
    }
}
