/*
 * The main window of a device diagnostics tool. On load it styles the form, sets its title from
 * the app settings and records a start event. A BackgroundWorker then compares a machine
 * fingerprint with the stored one, and its completion handler goes on to device selection.
 * Meanwhile a background thread checks for an upgrade and can end the process. Device entry,
 * scenario choice and reset methods share state through the static CommonData fields, above all
 * ButtonFunctionType, and through defaultDevice.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Validator;
using dotNetBar.FormDesign;
using DeviceCommon;
using DeviceCommon.Service;
using DeviceCommon.Tools;
using TordeRen.Form;
using TordeRen.Tools;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace dotNetBar
{
	public partial class MainForm : global::DevComponents.DotNetBar.Office2007Form
	{
		/// <summary>
		/// This is the Win32 left-button-down message (0x0201). PreFilterMessage compares incoming
		/// messages against it.
		/// </summary>
		private const int WM_LBUTTONDOWN = 513;

		private CommonUI commonUI = new CommonUI();

		private bool backHomeState = false;

		/// <summary>
		/// This path is relative, while DeleteDevice builds the same file path under
		/// Application.StartupPath.
		/// </summary>
		private string StrDeviceXML = "Data\\Device.xml";

		private List<DeviceModel> listDevice = new List<DeviceModel>();

		private Thread threadDeviceCommon = null;

		/// <summary>
		/// This field is volatile so that a write on one thread is seen by reads on another.
		/// addDevice_Click clears it and then fills it through findSingleDevice by ref.
		/// </summary>
		public volatile DeviceModel defaultDevice = null;

		public volatile DeviceModel oppositeDevice = null;

		private FormResult frmResult = null;

		private CommonLogAnalyze commonLogAnalyze = new CommonLogAnalyze();

		private List<string> listCommandQuery = new List<string>();

		private string[] arrStringCommand = new string[0];

		private List<DeviceModel> deviceList = null;

		private bool whetherLocal = false;

		private Dictionary<string, DeviceModel> deviceMap = new Dictionary<string, DeviceModel>();

		private string whetherTxt = null;

		private Dictionary<string, string> dictLocalLog = new Dictionary<string, string>();

		private int LogTypeFrom = 0;

		private bool whetherClearInputFlag = true;

		private IntPtr hwnd;

		private Rectangle imgRect;

		private MainForm.NativeCombo nativeCombo = new MainForm.NativeCombo();

		private Rectangle deleteIconRec = default(Rectangle);

		public int selectedTabIndex = 0;

		private System.ComponentModel.IContainer components = null;

		public RegularExpressionValidator regularExpressionValidator1;

		public PanelEx infoCollectPanel;

		private ExpandablePanel terminalExpandPanel;

		private RadioButton noPCRadio;

		private RadioButton isPcRadio;

		private LabelX labelX3;

		private LabelX IPAndMacLabel;

		private ExpandablePanel troubleExpandPanel;

		private LabelX labelX2;

		private ExpandablePanel chooseProductExpandPanel;

		private LabelX labelX1;

		private ItemPanel chooseSenceComBoBox;

		private ButtonItem chooseModule;

		internal PictureBox picLoading;

		private ButtonItem notNetModule;

		private ButtonItem evdoModule;

		private ButtonItem ipsecUnionModule;

		private ButtonItem portMapModule;

		private ControlContainerItem controlContainerItem1;

		private BalloonTip balloonTip1;

		private ButtonItem pleaseChoose;

		private ButtonItem infoCollectModule;

		private ButtonItem ARModule;

		private ButtonItem fatInfoCollectModule;

		private ButtonItem wifiGenenalCollectModule;

		private ButtonItem wifiNotOnlineCollectModule;

		private ButtonItem thinAPNotOnLineModule;

		private ButtonItem wifiCardCollectModule;

		private RequiredFieldValidator requiredFieldValidator1;

		private LabelX APIPLable;

		private RegularExpressionValidator APIPValidator;

		private TextBoxX IPAndMacInput;

		private ExpandablePanel oppositeEndExpandPanel;

		private ButtonItem buttonItem1;

		private ControlContainerItem controlContainerItem2;

		private PanelEx tpCltSingle;

		private System.Windows.Forms.Label label11;

		private TextBoxX txtDeviceAuthpass;

		private TextBoxX txtDevicePass;

		private System.Windows.Forms.ComboBox cbxConnType;

		private System.Windows.Forms.Label label2;

		private System.Windows.Forms.Label label10;

		private System.Windows.Forms.Label label9;

		private System.Windows.Forms.Label label8;

		private TextBoxX txtDevicePort;

		private TextBoxX txtDeviceUser;

		private TextBoxX txtDeviceIP;

		private System.Windows.Forms.Label label1;

		private System.Windows.Forms.LinkLabel linkLabel1;

		private RegularExpressionValidator regularExpressionValidator2;

		private RegularExpressionValidator regularExpressionValidator3;

		private System.Windows.Forms.PictureBox pictureBox1;

		private System.Windows.Forms.PictureBox macHelpPicture;

		private System.Windows.Forms.PictureBox pictureBox2;

		private PictureBox pictureBox8;

		private System.Windows.Forms.ComboBox historyDeviceBox;

		public System.Windows.Forms.PictureBox deletePic;

		private System.Windows.Forms.Label label4;

		private ExpandablePanel diagnoseExpandPanel;

		private PanelEx panelEx1;

		private LabelX resultExplain;

		private ExpandablePanel showInfoExpandPanel;

		private PanelEx infoShowPanel;

		private PanelEx cmdContainerPanel;

		private System.Windows.Forms.ListBox lstQueryCommand;

		private System.Windows.Forms.ListBox lstCommand;

		private PanelEx cmdRightPanel;

		private RichTextBoxEx txtCmdReturn;

		private TextBoxX txtQueryCmd;

		private System.Windows.Forms.ListView lsvInterfaceStatus;

		private System.Windows.Forms.ColumnHeader colAlyName;

		private System.Windows.Forms.ColumnHeader colAlyIP;

		private System.Windows.Forms.ColumnHeader currentUpBand;

		private System.Windows.Forms.ColumnHeader currentDownBand;

		private System.Windows.Forms.ColumnHeader colAlyRate;

		private System.Windows.Forms.ColumnHeader colAlyInterface;

		private System.Windows.Forms.ColumnHeader colAlyCRC;

		private System.Windows.Forms.ColumnHeader colAlyDrop;

		private System.Windows.Forms.ColumnHeader colAlyNobuffer;

		private PanelEx deviceInfoPanel;

		private System.Windows.Forms.Label lbeAlyFlowUsed;

		private System.Windows.Forms.Label lbeAlyCpu5Min;

		private System.Windows.Forms.Label lbeAlyCpu1Min;

		private System.Windows.Forms.Label lbeAlyMemory;

		private System.Windows.Forms.Label lbeAlyUserOnline;

		private System.Windows.Forms.Label lbeAlySN;

		private System.Windows.Forms.Label lbeAlySoftware;

		private System.Windows.Forms.Label lbeAlyRunTime;

		private System.Windows.Forms.Label lbeAlyStartTime;

		private System.Windows.Forms.TextBox txtAlyCpuOver5Sec;

		private System.Windows.Forms.Label label22;

		private System.Windows.Forms.Label label16;

		private System.Windows.Forms.Label label21;

		private System.Windows.Forms.Label label20;

		private System.Windows.Forms.Label label18;

		private System.Windows.Forms.Label label17;

		private System.Windows.Forms.Label label7;

		private System.Windows.Forms.Label label12;

		private System.Windows.Forms.Label label13;

		private System.Windows.Forms.Label label14;

		private PanelEx infoCollectRatePanel;

		private System.Windows.Forms.Label label3;

		private System.Windows.Forms.Label collectModuleShow;

		private TextBoxX txtDeviceAuthpass2;

		private TextBoxX txtDevicePass2;

		private System.Windows.Forms.ComboBox cbxConnType2;

		private System.Windows.Forms.Label label25;

		private System.Windows.Forms.Label label26;

		private System.Windows.Forms.Label label27;

		private System.Windows.Forms.Label label28;

		private TextBoxX txtDevicePort2;

		private TextBoxX txtDeviceUser2;

		private TextBoxX txtDeviceIP2;

		private System.Windows.Forms.Label label29;

		private PictureBox pictureBox5;

		private PictureBox pictureBox4;

		private PictureBox pictureBox3;

		private System.Windows.Forms.Label lbeAlyAPCount;

		private System.Windows.Forms.Label lbeAPUserCount;

		private System.Windows.Forms.Label lbeAlyAPSoftware;

		private System.Windows.Forms.ListView lsvWlanInfo;

		private System.Windows.Forms.ColumnHeader columnHeader1;

		private System.Windows.Forms.ColumnHeader columnHeader2;

		private System.Windows.Forms.ColumnHeader columnHeader3;

		private System.Windows.Forms.ColumnHeader columnHeader4;

		private System.Windows.Forms.ColumnHeader columnHeader5;

		private System.Windows.Forms.ColumnHeader columnHeader6;

		private System.Windows.Forms.ColumnHeader columnHeader7;

		private System.Windows.Forms.ColumnHeader columnHeader8;

		private System.Windows.Forms.ColumnHeader columnHeader9;

		private System.Windows.Forms.Label label23;

		private System.Windows.Forms.Label label15;

		private System.Windows.Forms.Label label6;

		private ExpandableSplitter expandableSplitter5;

		private PanelEx panelEx8;

		private ExpandableSplitter expandableSplitter4;

		private PanelEx interfaceDataPanel;

		private PanelEx wifiDataPanel;

		private ExpandableSplitter expandableSplitter1;

		private PanelEx cmdLeftPanel;

		private PictureBox pictureBox6;

		private System.Windows.Forms.Label versionRepository;

		private System.Windows.Forms.Label label24;

		private PanelEx tpResult;

		private PictureBox pictureBox9;

		private PictureBox pictureBox10;

		private System.Windows.Forms.Label label19;

		/// <summary>
		/// This is the user32 import that fills a COMBOBOXINFO structure for the combo box whose
		/// window handle is passed.
		/// </summary>
		[DllImport("user32", EntryPoint = "GetComboBoxInfo")]
		private static extern int GetComboBoxInfo(IntPtr hwnd, out MainForm.COMBOBOXINFO comboInfo);

		private RegularExpressionValidator port2RegularExpressionValidator;

		private RegularExpressionValidator regularExpressionValidator4;

		private TabItem tabItem1;

		private SuperTabStrip VEMDTabStrip;

		private ExpandablePanel collectStateExpandPanel;

		private PanelEx panelEx2;

		public RichTextBoxEx rtbCmdDisplay;

		private SuperTabStrip diagnosticsTabStrip;

		private RequiredFieldValidator requiredFieldValidator2;

		private RequiredFieldValidator requiredFieldValidator3;

		private RegularExpressionValidator branchIPValidator;

		private PanelEx progressPanel;

		public ProgressBarX proBarCollect;

		public System.Windows.Forms.Label tsslCollectProgress;

		private System.Windows.Forms.Label IPAdressLabel;

		private PanelEx collectTipPanel;

		private PanelEx collectPanel;

		private PanelEx panelEx3;

		private PanelEx terminalPanel;

		private PanelEx oppositeEndPanel;

		private PanelEx troublePanel;

		private PanelEx panelEx4;

		private CircularProgress diagnosticsCircularProgress;

		private PanelEx smbSizeFlag;

		private RegularExpressionValidator regularExpressionValidator5;

		private SuperValidator superValidator1;

		private ErrorProvider errorProvider1;

		private Highlighter highlighter1;

		private RegularExpressionValidator regularExpressionValidator6;

		private RegularExpressionValidator deviceIP2Validator;

		private RegularExpressionValidator deviceIPValidator;

		private RegularExpressionValidator devicePort2Validator;

		private RegularExpressionValidator devicePortValidator;

		private Line line1;

		private ToolTip toolTip1;

		private StyleManager styleManager1;

		private ButtonX addDeviceBtn;

		private ButtonX startAndStopBtn;

		private ButtonX addDeviceBtn2;

		private ButtonX importLogBtn;

		private ButtonX exportLogBtn;

		private ButtonX importLogByCollectBtn;

		private PanelEx resultPanel;

		private ButtonX resultDetailBtn;

		private LabelX resultIDLabel;

		private LabelX resultGradeLabel;

		private LabelX resultTextLabel;

		private PanelEx mainPanel;

		private SuperTabControl superTabControl;

		private SuperTabControlPanel superTabControlPanel3;

		private SuperTabItem engineerTabItem;

		private SuperTabControlPanel superTabControlPanel2;

		private SuperTabItem evaluateTabItem;

		private SuperTabControlPanel superTabControlPanel1;

		private SuperTabControlPanel superTabControlPanel4;

		private SuperTabItem collectTabItem;

		private CircularProgress showInfoCircularProgress;

		private RegularExpressionValidator MACValidator;

		private RegularExpressionValidator IPValidator;

		private TextBoxX APIPInput;

		private PanelEx diagnosePanel;

		private PanelEx panelEx6;

		private PanelEx ratingPanel;

		private ButtonX exitBtn;

		private TextBoxX suggestTextBox;

		private ButtonX submitBtn;

		private LabelX suggestLabel;

		private RatingStar ratingStar4;

		private RatingStar ratingStar3;

		private RatingStar ratingStar2;

		private RatingStar ratingStar1;

		private Line line2;

		private LabelX labelX4;

		private ButtonX evaluateEnterBtn;

		private TableLayoutPanel evaluateTableLayoutPanel;

		private PanelEx EngineerPanel;

		private LabelX jobNumberLabel;

		private LabelX labelX5;

		private LabelX labelX6;

		private TextBoxX txtWorkNo;

		private TextBoxX txtKeyword;

		private TextBoxX txtUserID;

		private ButtonX lklbeQuery;

		private ListView lsvLogList;

		private ColumnHeader colLogID;

		private ColumnHeader colLogName;

		private ColumnHeader colLogKeyword;

		private ColumnHeader colLogDate;

		private ButtonX btnLoadServer;

		private CircularProgress engineerLoading;

		private LabelX labelX7;

		private TableLayoutPanel tableLayoutPanel1;

		/// <summary>
		/// Glass is turned off before InitializeComponent builds the controls. initHistoryBox runs
		/// after it because it needs historyDeviceBox to exist.
		/// </summary>
		public MainForm()
		{
			base.EnableGlass = false;
			this.InitializeComponent();
			this.initHistoryBox();
		}

		/// <summary>
		/// The version is built as the external version, a dot, and 10000 plus 79 times the
		/// internal version. For example, external "2.1" and internal "3" give "2.1.10237".
		/// int.Parse throws if InternalVersion is missing or not numeric.
		/// </summary>
		public string findVersion()
		{
			string internalVersion = ConfigurationManager.AppSettings["InternalVersion"];
			string externalVersion = ConfigurationManager.AppSettings["ExternalVersion"];
			return externalVersion + "." + (10000 + int.Parse(internalVersion) * 79);
		}

		private void Form1_SizeChanged(object sender, EventArgs e)
		{
		}

		public bool PreFilterMessage(ref System.Windows.Forms.Message m)
		{
			if (m.Msg == WM_LBUTTONDOWN)
			{
			}
			return false;
		}

		/// <summary>
		/// The fingerprint check runs on a worker thread. Because the worker is created on the UI
		/// thread, bwCompletechooseDevice is raised back on the UI thread. The version check runs
		/// on its own thread at the same time, so the two do not wait for each other.
		/// </summary>
		private void Form1_Load(object sender, EventArgs e)
		{
			this.styleManager1.MetroColorParameters = new DevComponents.DotNetBar.Metro.ColorTables.MetroColorGeneratorParameters(System.Drawing.Color.WhiteSmoke, System.Drawing.Color.FromArgb(49, 99, 146));
			this.expandeChange(MainForm.EXPANDED_STATE.FILL_DATA);
			this.identifyRelease();
			Util.operateRecord("启动");
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bwCompletechooseDevice);
			backgroundWorker.DoWork += new DoWorkEventHandler(this.changePC);
			backgroundWorker.RunWorkerAsync();
			// IsBackground lets the application exit without waiting for this thread if the check
			// is still running.
			Thread thread = new Thread(new ThreadStart(this.checkVersion))
			{
				IsBackground = true
			};
			thread.Start();
		}

		/// <summary>
		/// The title depends on APPType. A missing key is written with the release value and gets
		/// the Release title. The matching release value also gets the Release title. One other
		/// value gets the Alpha title and sets CommonData.INTERNAL_VERSION. Any other value leaves
		/// the title unchanged.
		/// </summary>
		public void identifyRelease()
		{
			string text = ConfigurationManager.AppSettings["APPType"];
			if (text == null || text.Equals("5a24ee2af4349202034be10a50e7c737ruijie"))
			{
				if (text == null)
				{
					SettingHelper.AddUpdateAppSettings("APPType", "5a24ee2af4349202034be10a50e7c737ruijie");
				}
				base.Text = "阿星的法杖_V" + this.findVersion() + "_Release（仅用于学习交流，请勿做为商业用途进行传播）";
				return;
			}
			if (text.Equals("503b4ca636fda02be47f1181f56de7b1ruijie"))
			{
				base.Text = "阿星的法杖_V" + this.findVersion() + "_Alpha（仅用于学习交流，请勿做为商业用途进行传播）";
				CommonData.INTERNAL_VERSION = true;
			}
		}

		/// <summary>
		/// An exception thrown in changePC arrives here as e.Error. It is only logged, and
		/// chooseDevice runs in every case.
		/// </summary>
		public void bwCompletechooseDevice(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				MainForm.logger.Error("更换电脑检查失败：", e.Error);
			}
			this.chooseDevice();
		}

		/// <summary>
		/// Three cases follow. If the stored fingerprint equals the MAC-based id, it is replaced
		/// with the host code and nothing is deleted. If it differs from the host code, including
		/// when the key is missing, the saved devices and the log files are deleted, and the host
		/// code and a NewUser timestamp are written. If it already equals the host code, nothing
		/// happens.
		/// </summary>
		public void changePC(object sender, DoWorkEventArgs e)
		{
			string text = FingerPrint.macId();
			string text2 = FingerPrint.hostCode();
			string text3 = ConfigurationManager.AppSettings["FingerPrint"];
			MainForm.logger.Info("新指纹：" + text2 + "旧指纹：" + text3);
			if (string.Equals(text, text3))
			{
				SettingHelper.AddUpdateAppSettings("FingerPrint", text2);
				return;
			}
			if (!string.Equals(text2, text3))
			{
				MainForm.logger.Info("写入新指纹中");
				this.DeleteDevice();
				this.DeleteLog();
				SettingHelper.AddUpdateAppSettings("FingerPrint", text2);
				SettingHelper.AddUpdateAppSettings("NewUser", DateTime.Now.ToString("yyyyMMddHHmmss"));
			}
		}

		/// <summary>
		/// Deletes the saved device list under the startup folder. An absent file is skipped.
		/// </summary>
		private void DeleteDevice()
		{
			string deviceXmlPath = Application.StartupPath + "\\Data\\Device.xml";
			if (File.Exists(deviceXmlPath))
			{
				File.Delete(deviceXmlPath);
			}
		}

		/// <summary>
		/// Only files directly in the log folder are deleted, not subfolders. If a delete throws,
		/// the files after it are left in place.
		/// </summary>
		private void DeleteLog()
		{
			string logFolder = Application.StartupPath + "\\log\\";
			if (Directory.Exists(logFolder))
			{
				string[] files = Directory.GetFiles(logFolder);
				for (int i = 0; i < files.Length; i++)
				{
					File.Delete(files[i]);
				}
			}
		}

		/// <summary>
		/// The timer is stopped first so the check runs once per start. Because a Forms timer fires
		/// on the UI thread, checkVersion runs there when started this way.
		/// </summary>
		private void tmr1_Tick(object sender, EventArgs e)
		{
			System.Windows.Forms.Timer timer = sender as System.Windows.Forms.Timer;
			timer.Stop();
			timer.Enabled = false;
			this.checkVersion();
		}

		/// <summary>
		/// After a one-second pause it asks UpgradeHelper for a newer version. A null result
		/// returns without doing anything. Otherwise the user is told through Invoke on the UI
		/// thread, the upgrade is started and the process exits with code 0.
		/// </summary>
		public void checkVersion()
		{
			Thread.Sleep(TimeSpan.FromSeconds(1.0));
			FullVersionModel fullVersionModel = UpgradeHelper.CheckNewVersion();
			if (fullVersionModel != null)
			{
				MainForm.logger.Info("检测到版本更新");
				base.Invoke(new MethodInvoker(() => Util.msgHint("检测到版本更新，更新后体验更好，功能更全，点击确认自动更新")));
				string upgradeInternalVersion = ConfigurationManager.AppSettings["UpgradeInternalVersion"];
				// GoUpgrade runs when no upgrade version is stored or the stored one is lower. For
				// example, a stored "5" against a server's "7" runs it. Either value throws if it
				// is not numeric.
				if (string.IsNullOrEmpty(upgradeInternalVersion) || int.Parse(upgradeInternalVersion) < int.Parse(fullVersionModel.UpgradeInternalVersion))
				{
					// The server's version is written only when the key is absent. An empty stored
					// value still leads to GoUpgrade but is not overwritten.
					if (upgradeInternalVersion == null)
					{
						SettingHelper.AddUpdateAppSettings("UpgradeInternalVersion", fullVersionModel.UpgradeInternalVersion);
					}
					Tools.Upgrade.GoUpgrade(fullVersionModel);
				}
				// These last steps run whether or not GoUpgrade ran. Environment.Exit ends the
				// whole process, including the UI thread.
				SettingHelper.AddUpdateAppSettings("UpdateTime", DateTime.Now.ToString("yyyyMMddHHmmss"));
				UpgradeHelper.StarUpgrade(fullVersionModel);
				Environment.Exit(0);
			}
		}

		private void collectTabItem_Click(object sender, EventArgs e)
		{
			base.Refresh();
		}

		private void engineerMenu_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The saved work number and user ID are restored into the query boxes each time this tab
		/// is clicked.
		/// </summary>
		private void engineerTabItem_Click(object sender, EventArgs e)
		{
			this.txtWorkNo.Text = TordeRen.Properties.Settings.Default.QueryWorkNo;
			this.txtUserID.Text = TordeRen.Properties.Settings.Default.QueryUserID;
			base.Refresh();
		}

		/// <summary>
		/// Returns true when any check fails, not when all pass. Each failure shows its own Hint,
		/// so one call can show up to four messages.
		/// </summary>
		public bool deviceValidator(TextBoxX ip, TextBoxX port)
		{
			bool result = false;
			if (string.IsNullOrEmpty(ip.Text))
			{
				new Hint("IP地址不能为空！", false);
				result = true;
			}
			if (string.IsNullOrEmpty(port.Text))
			{
				new Hint("端口号不能为空！", false);
				result = true;
			}
			bool flag = true;
			// The validator runs on each box even when it is empty, so an empty field can be
			// reported both as missing and as invalid.
			flag = this.superValidator1.Validate(ip);
			if (!flag)
			{
				new Hint("IP地址填写有误！", false);
				result = true;
			}
			flag = this.superValidator1.Validate(port);
			if (!flag)
			{
				new Hint("端口号填写错误", false);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// The device is built from the input boxes, and findSingleDevice stores what it finds in
		/// defaultDevice. senceMatch is called with that result even when it is null.
		/// </summary>
		private void addDevice_Click(object sender, EventArgs e)
		{
			// txtDeviceUser is tested twice and cbxConnType must have text. As the hint below says,
			// the password is required and the privileged password may be empty.
			if (!string.IsNullOrEmpty(this.txtDeviceIP.Text) && !string.IsNullOrEmpty(this.cbxConnType.Text) && !string.IsNullOrEmpty(this.txtDeviceUser.Text) && !string.IsNullOrEmpty(this.txtDevicePass.Text) && !string.IsNullOrEmpty(this.txtDevicePort.Text) && !string.IsNullOrEmpty(this.txtDeviceUser.Text))
			{
				// The stop flag and the previous device are cleared, and the current scenario is
				// disposed, before the new device is looked up.
				CommonData.STOP_UNEXPECTED = false;
				this.defaultDevice = null;
				this.disposeSence();
				this.addDeviceBtn.Text = "加入中...";
				this.addDeviceBtn.Enabled = false;
				DeviceModel deviceModel = this.deviceToObject();
				bool flag = this.findSingleDevice(deviceModel, ref this.defaultDevice, false);
				this.senceMatch(this.defaultDevice);
				// The button is restored only when the lookup fails. On success it keeps its busy
				// text and stays disabled here.
				if (!flag)
				{
					this.addDeviceBtn.Text = "添加";
					this.addDeviceBtn.Enabled = true;
				}
				CommonData.DEVICE_SOURCE_RECORD = CommonData.DEVICE_SOURCE.ADD_DEVICE;
				Util.operateRecord("添加设备");
				return;
			}
			new Hint("1、IP地址、用户名、密码不能为空 \r\n 2、特权密码如果无需输入可以留空 \r\n 3、连接方式（默认使用TELNET）、端口号（默认23）", false);
		}

		private void reflectionImage7_Click(object sender, EventArgs e)
		{
		}

		private void labelX5_Click(object sender, EventArgs e)
		{
		}

		private void dataGridViewX1_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
		}

		private void listViewEx1_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void label16_Click(object sender, EventArgs e)
		{
		}

		private void lbeAlyFlowUsed_Click(object sender, EventArgs e)
		{
		}

		private void buttonItem1_Click_1(object sender, EventArgs e)
		{
		}

		private void buttonItem4_Click(object sender, EventArgs e)
		{
		}

		private void fatInfoCollectModule_Click(object sender, EventArgs e)
		{
			this.clickModule(sender, CommonData.CollectFunctionType.FAT_AP);
		}

		private void infoCollectModule_Click(object sender, EventArgs e)
		{
			this.clickModule(sender, CommonData.CollectFunctionType.RAC_COMPOSITE);
		}

		public void chooseModuleText(object sender)
		{
			this.clickModule(sender, CommonData.CollectFunctionType.NO_CHOOSE);
		}

		/// <summary>
		/// sender must be a ButtonItem. Any other sender makes the cast null, and reading its Text
		/// then throws. The chosen type goes into the static CommonData.ButtonFunctionType, which
		/// expandPanelState reads right after.
		/// </summary>
		public void clickModule(object sender, CommonData.CollectFunctionType module)
		{
			ButtonItem buttonItem = sender as ButtonItem;
			this.chooseModule.Text = buttonItem.Text;
			CommonData.ButtonFunctionType = module;
			this.expandPanelState();
			this.senceValidator();
			// The placeholder item changes the panels and the validator but does not collapse or
			// expand any panel or record an operation.
			if (!buttonItem.Text.Equals("请选择"))
			{
				this.changeExpand(this.troubleExpandPanel, false);
				// The terminal panel is expanded for every scenario except IPsec, which uses the
				// opposite-end panel instead (see expandPanelState).
				if (CommonData.ButtonFunctionType != CommonData.CollectFunctionType.IPSEC)
				{
					this.changeExpand(this.terminalExpandPanel, true);
				}
				Util.operateRecord("选择故障场景");
			}
		}

		/// <summary>
		/// IPsec shows the opposite-end panel. Every other scenario shows the terminal panel.
		/// </summary>
		public void expandPanelState()
		{
			if (CommonData.ButtonFunctionType != CommonData.CollectFunctionType.IPSEC)
			{
				this.terminalOrOppositePanel(false, true);
				return;
			}
			this.terminalOrOppositePanel(true, true);
		}

		/// <summary>
		/// Order matters here. Static data is reset first, then the collect and result panels are
		/// emptied, then the layout switches to the collect view, the UI is disabled and the form
		/// repaints.
		/// </summary>
		public void init()
		{
			this.initData();
			this.initUI();
			this.expandeChange(MainForm.EXPANDED_STATE.COLLECT_INFO);
			this.startOrDisableUI(false);
			this.refreshAll();
		}

		public void initUI()
		{
			this.collectPanel.Controls.Clear();
			this.tpResult.Controls.Clear();
		}

		/// <summary>
		/// These are static fields, so the reset affects every reader of CommonData, not just this
		/// form.
		/// </summary>
		public void initData()
		{
			CommonData.TROUBLE_IP = "";
			CommonData.TROUBLE_MAC = "";
			CommonData.OPEN_DEBUG = false;
			CommonData.IPSEC_TYPE_FLAG = CommonData.IPSEC_TYPE.NO_CHOOSE;
			CommonData.DEVICE_NUM = 0;
			CommonData.STOP_UNEXPECTED = false;
			CommonData.LOCAL_OVER = false;
			CommonData.NET_OVER_NUM = 0;
			CommonData.IPSEC_TYPE_FLAG = CommonData.IPSEC_TYPE.NO_CHOOSE;
		}

		/// <summary>
		/// Invoke runs the repaint on the UI thread, so this can be called from a worker thread.
		/// The caller waits until the repaint finishes.
		/// </summary>
		public void refreshAll()
		{
			base.Invoke(new MethodInvoker(delegate
			{
				base.Refresh();
				// Only direct children of the form are checked, and only those that are Panels get
				// an explicit Refresh.
				foreach (Control control in this.Controls)
				{
					if (control is Panel)
					{
						Panel panel = control as Panel;
						panel.Refresh();
					}
				}
			}));
		}
	}
}
