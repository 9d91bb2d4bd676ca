/*
 * Event handlers and helpers for the main form. Module tiles pass a collect-function type to
 * clickModule. The "not this PC" choice runs senceValidator, which calls validatorType and then
 * MacTipShow to set up the IP/MAC input, its validators and the balloon help. senceMatch makes
 * module tiles visible based on the connected device's type and software version, and the device
 * fields are read into DeviceModel objects. Importing logs starts loadLogAnalyze on a background
 * thread. createVEMD builds matching tabs on two tab strips, each holding a LogAnalyzeModel in its
 * Tag, which the selection handlers read back. Closing the form first offers an evaluation, or
 * else asks the user to confirm the exit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DeviceCommon.Tools;
using TordeRen.Tools;
using TordeRen.Service;
using dotNetBar.FormDesign;
namespace dotNetBar
{
    public partial class MainForm : DevComponents.DotNetBar.Office2007Form
    {
        /// <summary>
        /// Maps the AR tile to the ORIGINAL collect type. Each other module tile handler here
        /// follows the same pattern with its own type.
        /// </summary>
        private void ARModule_Click_1(object sender, EventArgs e)
        {
            clickModule(sender, CommonData.CollectFunctionType.ORIGINAL);
        }
        /// <summary>
        /// The information-collect tile selects APP_IDENTIFY.
        /// </summary>
        private void infoCollectModule_Click_1(object sender, EventArgs e)
        {
            clickModule(sender, CommonData.CollectFunctionType.APP_IDENTIFY);
        }

        #region 定义方法
        // 场景验证器
        public void senceValidator()
        {
            // Acts only when noPCRadio is checked and a function type has been chosen. Otherwise
            // the IP/MAC input keeps whatever state it already had.
            if (noPCRadio.Checked && CommonData.ButtonFunctionType != CommonData.CollectFunctionType.NO_CHOOSE)
            {
                // Mapping: RACUNRULED_CARD needs a MAC. THIN_AP_WIFI and ThinFatNotOnLineCollect
                // accept an IP or a MAC. THIN_AP_NOT_ONLINE needs a MAC and also shows the AP IP
                // field. FAT_AP hides the input. Any other chosen type needs an IP.
                switch (CommonData.ButtonFunctionType)
                {
                    case CommonData.CollectFunctionType.RACUNRULED_CARD:
                        validatorType(VALIDATOR_TYPE.MAC);
                        break;
                    case CommonData.CollectFunctionType.THIN_AP_WIFI:
                        validatorType(VALIDATOR_TYPE.IP_AND_MAC);
                        break;
                    case CommonData.CollectFunctionType.ThinFatNotOnLineCollect:
                        validatorType(VALIDATOR_TYPE.IP_AND_MAC);
                        break;
                    case CommonData.CollectFunctionType.THIN_AP_NOT_ONLINE:
                        validatorType(VALIDATOR_TYPE.MAC, true);
                        break;
                    case CommonData.CollectFunctionType.FAT_AP:
                        validatorType(VALIDATOR_TYPE.NO_VALIDATOR);
                        break;
                    default:
                        validatorType(VALIDATOR_TYPE.IP);
                        break;
                }
            }
        }
        /// <summary>
        /// 用于动态检测IP、MAC地址的格式
        /// </summary>
        /// <param name="type"></param>
        public void validatorType(VALIDATOR_TYPE type, bool showIPInput = false)
        {
            // Each validating case shows the label, the input box and the help icon, enables the
            // matching validator or validators, and refreshes the balloon text through MacTipShow.
            // The default case hides all three and disables both validators.
            switch (type)
            {
                case VALIDATOR_TYPE.IP:
                    IPAndMacLabel.Text = "故障电脑&&手机的IP地址：";
                    IPAndMacLabel.Visible = true;
                    IPAndMacInput.Visible = true;
                    macHelpPicture.Visible = true;
                    // An empty OptionalValidationGroup makes the IP validator stand alone, so the
                    // input must be a valid IP.
                    IPValidator.OptionalValidationGroup = "";
                    IPValidator.Enabled = true;
                    MACValidator.Enabled = false;
                    MacTipShow(type);
                    break;
                case VALIDATOR_TYPE.MAC:
                    IPAndMacLabel.Text = "故障电脑&&手机的MAC地址：";
                    IPAndMacLabel.Visible = true;
                    IPAndMacInput.Visible = true;
                    macHelpPicture.Visible = true;
                    MACValidator.OptionalValidationGroup = "";
                    MACValidator.Enabled = true;
                    IPValidator.Enabled = false;
                    MacTipShow(type);
                    break;
                case VALIDATOR_TYPE.IP_AND_MAC:
                    IPAndMacLabel.Text = "故障电脑&&手机的IP/MAC地址：";
                    IPAndMacLabel.Visible = true;
                    IPAndMacInput.Visible = true;
                    macHelpPicture.Visible = true;
                    // Both validators share optional group "1", so the input passes when it
                    // matches either the IP format or the MAC format, as the IP/MAC label says.
                    IPValidator.OptionalValidationGroup = "1";
                    MACValidator.OptionalValidationGroup = "1";
                    IPValidator.Enabled = true;
                    MACValidator.Enabled = true;
                    MacTipShow(type);
                    break;
                default:
                    IPAndMacLabel.Visible = false;
                    macHelpPicture.Visible = false;
                    IPAndMacInput.Visible = false;
                    IPValidator.Enabled = false;
                    MACValidator.Enabled = false;
                    break;
            }

            // The AP IP field is controlled separately from the validator type. senceValidator
            // passes true only for THIN_AP_NOT_ONLINE, and any call that omits the argument hides
            // the field.
            if (showIPInput)
            {
                APIPLable.Visible = true;
                APIPInput.Visible = true;
            }
            else
            {
                APIPLable.Visible = false;
                APIPInput.Visible = false;
            }
        }
        /// <summary>
        /// 不同情况下的操作提示
        /// </summary>
        /// <param name="type"></param>
        public void MacTipShow(VALIDATOR_TYPE type = VALIDATOR_TYPE.NO_VALIDATOR)
        {
            // Sets the caption and text of the balloon shown on macHelpPicture. NO_VALIDATOR,
            // which is also the default argument, removes the balloon. Any enum value not listed
            // leaves the current tip in place.
            switch (type)
            {
                case VALIDATOR_TYPE.IP:
                    balloonTip1.SetBalloonCaption(macHelpPicture, "IP提示：");
                    balloonTip1.SetBalloonText(macHelpPicture, "IP地址格式为A.B.C.D，比如192.168.1.6");
                    break;
                case VALIDATOR_TYPE.MAC:
                    balloonTip1.SetBalloonCaption(macHelpPicture, "MAC获取方式：");
                    balloonTip1.SetBalloonText(macHelpPicture, "（1）MAC格式为：H.H.H ，比如1212.1212.1212\n（2）一般终端的MAC地址查看方式：\n①电脑终端：CMD窗口下ipconfig/all查看\n②IOS手机：设置-通用-关于本机-WIFI地址\n③安卓：设置-关于本机-状态信息-WLAN MAC地址）");
                    break;
                // The IP_AND_MAC text combines the IP format example with the MAC format and
                // lookup steps, under the MAC caption.
                case VALIDATOR_TYPE.IP_AND_MAC:
                    balloonTip1.SetBalloonCaption(macHelpPicture, "MAC获取方式：");
                    balloonTip1.SetBalloonText(macHelpPicture, "（1）IP地址格式为A.B.C.D，比如192.168.1.6；MAC格式为：H.H.H ，比如1212.1212.1212 \n（2）一般终端的MAC地址查看方式：\n①电脑终端：CMD窗口下ipconfig/all查看\n②IOS手机：设置-通用-关于本机-WIFI地址\n③安卓：设置-关于本机-状态信息-WLAN MAC地址）");
                    break;
                case VALIDATOR_TYPE.NO_VALIDATOR:
                    balloonTip1.Remove(macHelpPicture);
                    break;
            }
        }
        #endregion
        #region 故障不是本机故障
        /// <summary>
        /// CheckedChanged fires on both checking and unchecking. senceValidator itself does nothing
        /// unless noPCRadio is checked. The handler then clears whetherLocal and records the
        /// operation.
        /// </summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            senceValidator();
            whetherLocal = false;
            Util.operateRecord("故障不是本机");
        }
        #endregion
        #region  导入日志
        private void importLogBtn_Click(object sender, System.EventArgs e)
        {
            // The dialog's result isn't checked. If the user cancels, FileNames is empty, so the
            // count test below ends the handler before anything is logged or started.
            OpenFileDialog o = new OpenFileDialog();
            o.Filter = "txt files   (*.txt)|*.txt";
            //可以选择多个文件
            o.Multiselect = true;
            o.RestoreDirectory = false;
            o.ShowDialog();
            //返回选择文件数组
            List<string> files = new List<string>(o.FileNames);
            if (files.Count == 0)
                return;
            Util.operateRecord("导入日志");
            // Analysis runs on a background thread, which the process does not wait for on exit.
            // The files list is captured by the lambda. expandeChange runs right away rather than
            // after the analysis finishes.
            Thread thr = new Thread(new ThreadStart(() => this.loadLogAnalyze(files)));
            thr.IsBackground = true;
            thr.Start();
            expandeChange(MainForm.EXPANDED_STATE.DIAGNOSE_CHECK);
        }
        #endregion
        #region
        private void chooseProductPanel_Click_1(object sender, EventArgs e)
        {

        }
        private void troublePanel_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 查询命令输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtQueryCmd_TextChanged_1(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 添加日志按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void reflectionImage2_Click(object sender, EventArgs e)
        {

        }

        private void reflectionImage6_Click(object sender, EventArgs e)
        {

        }

        private void reflectionImage7_Click_1(object sender, EventArgs e)
        {

        }
        private void button1_Click_1(object sender, EventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// A pending evaluation replaces the exit prompt; accepting it cancels the close and opens
        /// the evaluate tab. "Close" is logged even when the user cancels the exit.
        /// </summary>
        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // isEvaleate clears its stored settings as it checks them, so the evaluation offer
            // shows at most once for each time those settings are set.
            bool flag = isEvaleate();
            if (flag)
            {
                // The result of confirmEvaluate becomes Cancel directly. When it is true, the form
                // stays open and the evaluate tab handler runs.
                e.Cancel = new EvaluateService().confirmEvaluate();
                if (e.Cancel)
                {
                    evaluateEnterBtn_Click(sender, e);
                }
            }
            else
            {
                // When the prompt returns false, the close is cancelled and the form stays open.
                bool exitFlag = new Hint().customHint("确认退出工具？", "确认", "取消");
                if (!exitFlag)
                {
                    e.Cancel = true;
                }
            }

            Util.operateRecord("关闭");
        }
        /// <summary>
        /// 是否评价工具
        /// </summary>
        public bool isEvaleate()
        {
            // Returns true only if diagnostics have run and either the UpdateTime or the NewUser
            // setting is non-empty. Both settings are reset to "" before the result is returned.
            // Example: UpdateTime "x" and NewUser "" gives true and empties both; a second call
            // then gives false.
            if (CommonData.HAS_DIAGNOSTICS)
            {
                string utime = SettingHelper.ReadSetting("UpdateTime");
                string newUser = SettingHelper.ReadSetting("NewUser");
                SettingHelper.AddUpdateAppSettings("UpdateTime", "");
                SettingHelper.AddUpdateAppSettings("NewUser", "");
                if (!string.IsNullOrEmpty(utime) || !string.IsNullOrEmpty(newUser))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 适配机型场景
        /// </summary>
        /// <param name="dm"></param>
        public void senceMatch(DeviceModel dm)
        {
            // Needs a model with a non-empty type and version; otherwise no tile changes. This
            // method only ever sets Visible to true, so tiles that are already visible stay
            // visible.
            if (null != dm && !string.IsNullOrEmpty(dm.DeviceType) && !string.IsNullOrEmpty(dm.SoftVersion))
            {
                string type = dm.DeviceType;
                string version = dm.SoftVersion;
                #region AR场景
                // Router types are found by case-sensitive substring match. For example,
                // "NBR2100G-E" contains "NBR" and "EG2000CE" contains "EG". Every other type falls
                // to the AC branch below.
                if (type.Contains("NBR") || type.Contains("EG") || type.Contains("AG") || type.Contains("NPE"))
                {
                    // The "10." test comes before the "11." test, so any version string that
                    // contains "10." anywhere takes this branch.
                    if (version.Contains("10."))
                    {
                        portMapModule.Visible = true;
                        notNetModule.Visible = true;
                        evdoModule.Visible = true;
                        ipsecUnionModule.Visible = true;
                        infoCollectModule.Visible = true;
                        ARModule.Visible = true;
                    }
                    else if (version.Contains("11."))
                    {
                        //修改过滤机型
                        string[] typeArray = { "NBR3000D-E", "NBR2500D-E", "NBR2100G-E", "NBR1700G-E", "NBR1300G-E", "NBR1000G-E",
                                                 "EG2000CE", "EG2000SE", "EG2000P","EG350","NBR1000G-C", "NBR2000G-C","NBR3000G-S",
                                                 "NBR108G-P"
                        };
                        List<string> deviceList = new List<string>();
                        deviceList.AddRange(typeArray);
                        // The list is compared against the whole DeviceType, case-sensitively.
                        // Types not listed get the six base tiles. Listed types also get the
                        // thin-AP offline tile, and when ConnectTest.acControl is set, the
                        // wireless collection tiles as well.
                        if (!deviceList.Contains(dm.DeviceType))
                        {
                            evdoModule.Visible = true;
                            notNetModule.Visible = true;
                            portMapModule.Visible = true;
                            ipsecUnionModule.Visible = true;
                            infoCollectModule.Visible = true;
                            ARModule.Visible = true;
                        }
                        else
                        {
                            // acControl is a static flag on ConnectTest. Only the listed 11.x
                            // types read it here.
                            if (!ConnectTest.acControl)
                            {
                                evdoModule.Visible = true;
                                notNetModule.Visible = true;
                                portMapModule.Visible = true;
                                ipsecUnionModule.Visible = true;
                                thinAPNotOnLineModule.Visible = true;
                                infoCollectModule.Visible = true;
                                ARModule.Visible = true;
                            }
                            else
                            {
                                evdoModule.Visible = true;
                                notNetModule.Visible = true;
                                portMapModule.Visible = true;
                                ipsecUnionModule.Visible = true;
                                wifiCardCollectModule.Visible = true;
                                wifiNotOnlineCollectModule.Visible = true;
                                thinAPNotOnLineModule.Visible = true;
                                infoCollectModule.Visible = true;
                                wifiGenenalCollectModule.Visible = true;
                                ARModule.Visible = true;
                            }
                        }
                    }
                }
                #endregion
                #region AC场景 
                else
                {
                    // For non-router types, "RAP" shows the fat AP collection tile and "RAC" shows
                    // the four wireless tiles. A type matching neither changes nothing.
                    if (type.Contains("RAP"))
                    {
                        fatInfoCollectModule.Visible = true;
                    }
                    else if (type.Contains("RAC"))
                    {
                        wifiCardCollectModule.Visible = true;
                        wifiNotOnlineCollectModule.Visible = true;
                        thinAPNotOnLineModule.Visible = true;
                        wifiGenenalCollectModule.Visible = true;
                    }
                }
                #endregion
            }
        }
        #region 业务处理

        #region 基础模块的方法
        /// <summary>
        /// 当检测出输入框有改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDevice_Enter(object sender, EventArgs e)
        {
            // Saves the text as it was on entry, so the Leave handler can tell whether the user
            // changed it.
            TextBoxX txtDevice = sender as TextBoxX;
            whetherTxt = txtDevice.Text;
        }
        /// <summary>
        /// 输入框焦点失去触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDevice_Leave(object sender, EventArgs e)
        {
            // Validates only this control. If it fails, focus goes back to the box, so the user
            // can't move on until the value is valid.
            TextBoxX sdr = (TextBoxX)sender; // 在此之前清楚验证提示信息
            bool flag = superValidator1.Validate(sdr);
            if (flag == false)//验证没通过
            {
                sdr.Focus(); //再次设置焦点
            }
            else
            {
                //当检测出故障设备IP变化时（点击机型信息采集，点击模块采集无法触发）
                if (!string.IsNullOrEmpty(whetherTxt) && !whetherTxt.Equals(sdr.Text))
                {
                    // The flag stays false while the history selection is forced to index 0, so
                    // any code reading it during that selection change sees false. It is set back
                    // to true afterwards.
                    whetherClearInputFlag = false;
                    try
                    {
                        // Index 0 is selected only when the history list has items. Any exception
                        // from the selection change is logged and does not stop the steps that
                        // follow.
                        if (historyDeviceBox.Items.Count > 0)
                        {
                            historyDeviceBox.SelectedIndex = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error("文本框检测失败：", ex);
                    }
                    whetherClearInputFlag = true;
                    // After a changed device address, the add button is shown again with its
                    // default label, and disposeSence is called.
                    addDeviceBtn.Visible = true;
                    addDeviceBtn.Text = "添加";
                    disposeSence();  //当文本框失去焦点后，触发该事件
                }
            }
        }
        private void infoCollectStatePanel_Click(object sender, EventArgs e)
        {

        }
        private void pleaseChoose_Click(object sender, EventArgs e)
        {
            // Selects NO_CHOOSE, for which senceValidator makes no change to the input.
            clickModule(sender, CommonData.CollectFunctionType.NO_CHOOSE);
        }
        #endregion
        #region 
        private void lstQueryCommand_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Pressing Return in the query list acts through clickCmdHint. Other keys are ignored.
            if (e.KeyCode == Keys.Return)
            {
                clickCmdHint();
            }
        }
        private void labelX2_Click(object sender, EventArgs e)
        {

        }
        private void txtDeviceIP_TextChanged(object sender, EventArgs e)
        {

        }
        private void txtDevicePass_TextChanged(object sender, EventArgs e)
        {

        }
        private void txtDeviceAuthpass_TextChanged(object sender, EventArgs e)
        {

        }
        private void IPAndMacInput_TextChanged(object sender, EventArgs e)
        {
            // The check runs on every text change, starting from true. If it fails, focus stays on
            // this box.
            TextBoxX txtDevice = (TextBoxX)sender;
            bool flag = true;
            flag = ipsecValidator(flag);
            //验证没通过
            if (flag == false)
            {
                txtDevice.Focus(); //再次设置焦点
            }
        }
        /// <summary>
        /// 光标选择的命令提示框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstQueryCommand_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        private void lstQueryCommand_MouseMove(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 when the pointer is not over an item. The tooltip is set
            // again only when its text differs, so moving within the same item does not reassign
            // it. Over empty space the tooltip is cleared.
            int Index = lstQueryCommand.IndexFromPoint(e.Location);
            if (Index != -1 && Index < lstQueryCommand.Items.Count)
            {
                if (toolTip1.GetToolTip(lstQueryCommand) != lstQueryCommand.Items[Index].ToString())
                    toolTip1.SetToolTip(this.lstQueryCommand, lstQueryCommand.Items[Index].ToString());
            }
            else
                toolTip1.SetToolTip(this.lstQueryCommand, string.Empty);
        }
        #endregion

        private void lstCommand_Enter(object sender, EventArgs e)
        {
            this.AutoScroll = false;
        }

        private void lstCommand_MouseEnter(object sender, EventArgs e)
        {

        }

        private void lstCommand_MouseHover(object sender, EventArgs e)
        {

        }

        private void chooseSenceComBoBox_ItemClick(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 鼠标移动检测访问
        /// 鼠标划过提示栏下的命令List是显示相应的命令具体的提示信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstCommand_MouseMove(object sender, MouseEventArgs e)
        {
            // Same hover logic as the query list: the tooltip shows the full text of the item
            // under the pointer and is cleared over empty space.
            int Index = lstCommand.IndexFromPoint(e.Location);
            if (Index != -1 && Index < lstCommand.Items.Count)
            {
                if (toolTip1.GetToolTip(lstCommand) != lstCommand.Items[Index].ToString())
                    toolTip1.SetToolTip(this.lstCommand, lstCommand.Items[Index].ToString());
            }
            else
                toolTip1.SetToolTip(this.lstCommand, string.Empty);
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Toggles the panel height by a factor of 2.29: heights above 150 shrink and others
            // grow. Int truncation can lose a pixel, for example 300 becomes 131, and 131 becomes
            // 299.
            if (chooseProductExpandPanel.Size.Height > 150)
                chooseProductExpandPanel.Size = new Size(chooseProductExpandPanel.Size.Width, (int)(chooseProductExpandPanel.Size.Height / 2.29));
            else
                chooseProductExpandPanel.Size = new Size(chooseProductExpandPanel.Size.Width, (int)(chooseProductExpandPanel.Size.Height * 2.29));
        }
        #region 显示历史设备信息的下拉框
        /// <summary>
        /// 初始化下拉框
        /// </summary>
        public void initHistoryBox()
        {
            // GetComboBoxInfo needs a valid window handle, so it runs in HandleCreated. This means
            // initHistoryBox must be wired up before the handle exists, or the handler won't run
            // until the handle is recreated. cbSize is filled in first, as the Win32 call expects.
            // hwndList, the drop-down list window, is stored in hwnd.
            historyDeviceBox.HandleCreated += delegate (object s, EventArgs e)
            {
                COMBOBOXINFO comboInfo = new COMBOBOXINFO();
                comboInfo.cbSize = Marshal.SizeOf(comboInfo);

                GetComboBoxInfo(historyDeviceBox.Handle, out comboInfo);
                hwnd = comboInfo.hwndList;
            };
        }
        private void historyDeviceBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            //选中时重绘背景色
            if ((e.State & DrawItemState.Selected) != 0)
            {
                LinearGradientBrush brush = new LinearGradientBrush(e.Bounds,
                       Color.FromArgb(229, 232, 235), Color.FromArgb(198, 198, 198), LinearGradientMode.Vertical);
                // The highlight starts at x 0 and spans the full item width.
                Rectangle allRect = new Rectangle(0, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                e.Graphics.FillRectangle(brush, allRect);
                brush.Dispose();

                //画外边框
                Pen borderPen = new Pen(Color.FromArgb(245, 245, 245));
                e.Graphics.DrawRectangle(borderPen, allRect);
                borderPen.Dispose();
            }
            else
            {
                SolidBrush panelBackBrush = new SolidBrush(Color.WhiteSmoke);
                e.Graphics.FillRectangle(panelBackBrush, e.Bounds);
                panelBackBrush.Dispose();
            }


            //必须包含该判断，否则会报错
            if (e.Index != -1)
            {
                //1.绘制Image
                comboItem item = (comboItem)historyDeviceBox.Items[e.Index];
                Image img = item.Img;

                // The icon slot is 20x20, placed 25 px from the right edge. The image is drawn
                // only on the selected item. deleteIconRec stores its position in list
                // coordinates, for example ItemHeight 24 at index 3 gives y 74. It keeps its last
                // value when no selected item has an image.
                imgRect = new Rectangle(e.Bounds.Width - 25, e.Bounds.Y + 2,
                    20, 20);
                if (img != null && (e.State & DrawItemState.Selected) != 0)
                {
                    e.Graphics.DrawImage(img, imgRect);
                    deleteIconRec = new Rectangle(historyDeviceBox.Width -
                        25, historyDeviceBox.ItemHeight * e.Index + 2,
                        img.Width, img.Height);
                }

                //2.绘制string
                Rectangle textRect = new Rectangle(10, imgRect.Y, e.Bounds.Width - imgRect.Width,
                    e.Bounds.Height + 2);
                string s = historyDeviceBox.Items[e.Index].ToString();
                StringFormat stringFormat = new StringFormat();
                stringFormat.LineAlignment = StringAlignment.Center;
                // A new font is created on each draw and disposed after use.
                Font font = new Font("宋体", 10);
                e.Graphics.DrawString(s, font, Brushes.Black,
                    textRect, stringFormat);
                font.Dispose();
                stringFormat.Dispose();
            }
        }
        #endregion
        private void richTextBoxEx1_TextChanged(object sender, EventArgs e)
        {

        }
        private void tpResult_Paint(object sender, PaintEventArgs e)
        {

        }
        private void textBox1_MouseHover(object sender, EventArgs e)
        {

        }
        #region 处理日志解析的弹框的Label的背景色变化
        private void textBox1_MouseEnter(object sender, EventArgs e)
        {
            // These two handlers are wired to Labels and give a hover highlight: darker grey on
            // enter, back to light grey on leave. The "as" cast leaves owner null if the sender is
            // not a Label.
            Label owner = sender as Label;
            owner.BackColor = Color.FromArgb(197, 197, 197);
        }

        private void textBox1_MouseLeave(object sender, EventArgs e)
        {
            Label owner = sender as Label;
            owner.BackColor = Color.FromArgb(230, 230, 230);
        }
        #endregion
        private void smbSizeFlag_Click(object sender, EventArgs e)
        {

        }
        private void diagnosePanel_Click(object sender, EventArgs e)
        {

        }

        private void FrmMain_ResizeBegin(object sender, EventArgs e)
        {

        }

        private void labelX3_Click(object sender, EventArgs e)
        {

        }

        private void FrmMain_Resize(object sender, EventArgs e)
        {

        }



        private void terminalPanel_Click(object sender, EventArgs e)
        {

        }

        private void label7_Click(object sender, EventArgs e)
        {

        }

        private void lbeAlySN_Click(object sender, EventArgs e)
        {

        }
        private void notNetModule_Click(object sender, EventArgs e)
        {
            clickModule(sender, CommonData.CollectFunctionType.NOT_NET);
        }

        private void evdoModule_Click(object sender, EventArgs e)
        {
            clickModule(sender, CommonData.CollectFunctionType.EVDO);
        }

        private void IPSECUnionModule_Click(object sender, EventArgs e)
        {
            clickModule(sender, CommonData.CollectFunctionType.IPSEC);
        }

        private void portMapModule_Click(object sender, EventArgs e)
        {
            clickModule(sender, CommonData.CollectFunctionType.PORT_MAP);
        }
        /// <summary>
        /// 添加分部设备对端
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addDeviceBtn2_Click(object sender, EventArgs e)
        {
            // A branch IP equal to the headquarters IP is rejected before the other field checks.
            if (!string.IsNullOrEmpty(txtDeviceIP2.Text) && !string.IsNullOrEmpty(txtDeviceIP2.Text))
            {
                if (txtDeviceIP.Text.Equals(txtDeviceIP2.Text))
                {
                    new Hint("分部IP地址不能和总部IP地址一样！", false);
                    return;
                }
            }
            // Every connection field except the privilege password must be filled. The hint also
            // states the default connection type and port.
            if (string.IsNullOrEmpty(txtDeviceIP2.Text) || string.IsNullOrEmpty(cbxConnType2.Text) ||
                string.IsNullOrEmpty(txtDeviceUser2.Text) || string.IsNullOrEmpty(txtDevicePass2.Text)
                || string.IsNullOrEmpty(txtDevicePort2.Text)
                || string.IsNullOrEmpty(txtDeviceUser2.Text)
                )
            {
                new Hint("1、IP地址、用户名、密码不能为空 \r\n 2、特权密码如果无需输入可以留空 \r\n 3、连接方式（默认使用TELNET）、端口号（默认23）", false);
                return;
            }
            // oppositeDevice is cleared before the lookup, and findSingleDevice fills it through
            // ref. The button stays disabled after a successful add; it is re-enabled only when
            // the lookup fails.
            oppositeDevice = null;
            addDeviceBtn2.Text = "加入中...";
            addDeviceBtn2.Enabled = false;
            DeviceModel dm = device2ToObject();
            bool flag = findSingleDevice(dm, ref oppositeDevice, true);
            if (!flag)
            {
                addDeviceBtn2.Text = "添加";
                addDeviceBtn2.Enabled = true;
            }
            // The operation record and the device source are set whether or not the add succeeded.
            Util.operateRecord("添加对端设备");
            CommonData.DEVICE_SOURCE_RECORD = CommonData.DEVICE_SOURCE.FROM_OPPOSITE_HISTORY;
        }
        public DeviceModel deviceToObject()
        {
            DeviceModel dm = new DeviceModel();
            // IP, user name and both passwords are trimmed, but the connection type is not.
            // int.Parse throws on an empty or non-numeric port, and that exception reaches the
            // caller.
            dm.IP = txtDeviceIP.Text.Trim();
            dm.ConnType = cbxConnType.Text;
            dm.UserName = txtDeviceUser.Text.Trim();
            dm.Password = txtDevicePass.Text.Trim();
            dm.AuthPass = txtDeviceAuthpass.Text.Trim();
            dm.Port = int.Parse(txtDevicePort.Text);
            return dm;
        }
        public DeviceModel device2ToObject()
        {
            DeviceModel dm = new DeviceModel();
            dm.IP = txtDeviceIP2.Text.Trim();
            dm.ConnType = cbxConnType2.Text;
            dm.UserName = txtDeviceUser2.Text.Trim();
            dm.Password = txtDevicePass2.Text.Trim();
            dm.AuthPass = txtDeviceAuthpass2.Text.Trim();
            // Shows a hint and returns null when the IP, user name or password is blank, or when
            // the port does not parse (for example "abc"). Callers must handle a null result.
            if (string.IsNullOrEmpty(dm.IP) || string.IsNullOrEmpty(dm.UserName) || string.IsNullOrEmpty(dm.Password))
            {
                new Hint("1、IP地址、用户名、密码不能为空 \r\n 2、特权密码如果无需输入可以留空 \r\n 3、连接方式（默认使用TELNET）、端口号（默认23）", false);
                return null;
            }
            try
            {
                dm.Port = int.Parse(txtDevicePort2.Text);
            }
            catch (Exception ex)
            {
                new Hint("端口号格式不正确", false);
                logger.Error("端口后格式错误：", ex);
                return null;
            }

            return dm;
        }
        private void tpResult_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 创建设备选项
        /// </summary>
        public void createVEMD(string[] files)
        {
            // Both strips are cleared, then each file gets one tab on each strip. Both tabs share
            // the same LogAnalyzeModel, built with the file's position i. Example: files a.txt and
            // b.txt give tabs "a" and "b" at positions 0 and 1 on both strips.
            VEMDTabStrip.Tabs.Clear();
            diagnosticsTabStrip.Tabs.Clear();
            for (int i = 0; i < files.Length; i++)
            {
                LogAnalyzeModel logModel = new LogAnalyzeModel(files[i], i);
                logModel.LogName = Path.GetFileNameWithoutExtension(files[i]);
                createVEMDTabStrip(logModel);
                createDiagnosticsTabStrip(logModel);
            }
        }
        public void createVEMDTabStrip(LogAnalyzeModel logModel)
        {
            SuperTabItem st = new SuperTabItem();
            st.GlobalItem = false;
            // The tooltip keeps the full log name, while the tab text is shortened by
            // nameTooLongDeal.
            st.Tooltip = logModel.LogName;
            st.Text = Util.nameTooLongDeal(logModel.LogName);
            st.Tag = logModel;
            VEMDTabStrip.Tabs.Add(st);
        }
        public void createDiagnosticsTabStrip(LogAnalyzeModel logModel)
        {
            // Builds the same kind of tab as createVEMDTabStrip for the diagnostics strip, with
            // the full name in the tooltip and the shortened name as the text.
            SuperTabItem st = new SuperTabItem();
            st.GlobalItem = false;
            st.Text = logModel.LogName;
            st.Tooltip = logModel.LogName;
            st.Text = Util.nameTooLongDeal(logModel.LogName);
            st.Tag = logModel;
            diagnosticsTabStrip.Tabs.Add(st);
        }
        private void diagnosticsTabStrip_SelectedTabChanged(object sender, SuperTabStripSelectedTabChangedEventArgs e)
        {
            // Acts only if the strip has tabs and the selected index is within range. The Tag is
            // read back as the LogAnalyzeModel, the selection is set to the model's TabIndex, and
            // the result panel is cleared and rebuilt only when the model has queried commands.
            if (diagnosticsTabStrip.Tabs.Count > 0)
            {
                this.diagnosticsTabStrip.Refresh();
                SuperTabStrip t = (SuperTabStrip)sender;
                if (diagnosticsTabStrip.Tabs.Count > t.SelectedTabIndex)
                {
                    LogAnalyzeModel logModel = (LogAnalyzeModel)diagnosticsTabStrip.Tabs[t.SelectedTabIndex].Tag;
                    //创建VEMD树
                    if (logModel != null)
                    {
                        diagnosticsTabStrip.SelectedTabIndex = logModel.TabIndex;
                        if (logModel.CommandListQuery.Count > 0)
                        {
                            this.tpResult.Controls.Clear();

                            showDiagnosticsPanel(logModel);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// sup改变时的触发设置展示的panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VEMDTabStrip_SelectedTabChanged(object sender, SuperTabStripSelectedTabChangedEventArgs e)
        {
            // Same flow as the diagnostics strip, but this one calls showInfoPanel and does not
            // clear tpResult first.
            if (VEMDTabStrip.Tabs.Count > 0)
            {
                this.VEMDTabStrip.Refresh();
                SuperTabStrip t = (SuperTabStrip)sender;
                if (VEMDTabStrip.Tabs.Count > t.SelectedTabIndex)
                {
                    LogAnalyzeModel logModel = (LogAnalyzeModel)VEMDTabStrip.Tabs[t.SelectedTabIndex].Tag;
                    //创建VEMD树
                    if (logModel != null)
                    {
                        VEMDTabStrip.SelectedTabIndex = logModel.TabIndex;
                        if (logModel.CommandListQuery.Count > 0)
                        {
                            showInfoPanel(logModel);
                        }
                    }
                }
            }
        }

        private void deviceInfoPanel_Click(object sender, EventArgs e)
        {

        }

        #endregion
    }
}
