/*
 * Shows one diagnosis result dialog. The model constructor copies the model's result text into the
 * form, adds an optional ping table, a suggestion web page and one text box per information entry.
 * browser builds the page: parseToHTML rewrites the model's Suggest, the result is appended to a
 * template, saved as index.html and loaded with this form as the scripting object, so page script
 * can call its public methods. Both feedback buttons go through goodBtn_Click, which posts a
 * survey built from the held model and closes the form. Link labels and solveDetail open
 * FormSolveDetail windows, and each closes its own previous one first.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using dotNetBar;
using dotNetBar.Form;
using TordeRen.Form;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using DeviceCommon;
using DeviceCommon.Model;
using System.Runtime.InteropServices;

namespace TordeRen.Form
{
    /// <summary>
    /// 诊断结果类
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class FormResult : Office2007Form
    {
        /// <summary>
        /// Held so the survey post can read ID and grade; without a diagnosis it is an empty one.
        /// </summary>
        private DiagnosticsModel dm;
        /// <summary>
        /// Detail window opened by solveDetail; kept so the previous one can be closed before a new
        /// one replaces it.
        /// </summary>
        private FormSolveDetail formSolveDetail;
        /// <summary>
        /// Maps a link label's text to the detail content shown when that link is clicked;
        /// linkLabel1_LinkClicked indexes it directly, so a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> linkLabelDict = new Dictionary<string, string>();
        /// <summary>
        /// Running weighted length of every text passed to calcStrNum; it only grows and is never
        /// reset here.
        /// </summary>
        private int strNum = 0;
        public FormResult()
        {
            InitializeComponent();
            this.dm = new DiagnosticsModel();
            // ShowDialog runs inside the constructor, so creating a form this way blocks until the
            // dialog is closed.
            this.ShowDialog();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="diagModel"></param>
        public FormResult(DiagnosticsModel diagModel)
        {
            InitializeComponent();
            this.dm = diagModel;
            txtResult.Text = diagModel.Result;
            // The ping table is shown only when ruleA is present; each entry's value fills one row
            // in column order: IP, minimum, maximum and average delay, then loss.
            if(diagModel.ruleA != null)
            {
                this.resultTable.Visible = true;
                foreach (var d in diagModel.ruleA)
                {
                    ListViewItem lv = new ListViewItem();
                    lv.Text = d.Value.pingIP;
                    lv.SubItems.Add(d.Value.pcGatewayMin);
                    lv.SubItems.Add(d.Value.pcGatewayMax);
                    lv.SubItems.Add(d.Value.pcGatewayAverage);
                    lv.SubItems.Add(d.Value.pcGatewayLost);

                    this.resultTable.Items.Add(lv);
                }
            }
            else
            {
                this.resultTable.Visible = false;
            }
           

            //细分问题解决方法
            this.browser(diagModel);
            //解析信息
            var InfomationList = diagModel.InfomationList;
            // Each entry becomes a read-only text box holding the key, 30 pixels high per unit of
            // the value: a value of 4 gives 120, while zero or a negative value falls back to 150.
            foreach (KeyValuePair<string, int> kvp in InfomationList)
            {
                int height = 0;
                if (kvp.Value > 0)
                {
                    height += kvp.Value * 30;
                }
                else
                {
                    height = 150;
                }
                RichTextBoxEx richTextBoxEx1 = new RichTextBoxEx();
                richTextBoxEx1.ReadOnly = true;
                // 
                // richTextBoxEx1
                // 
                richTextBoxEx1.BackgroundStyle.Class = "RichTextBoxBorder";
                richTextBoxEx1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
                richTextBoxEx1.Dock = DockStyle.Top;
                richTextBoxEx1.Font = new Font("微软雅黑", 10.2F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
                richTextBoxEx1.Location = new Point(0, 0);
                richTextBoxEx1.Text = (kvp.Key);
                richTextBoxEx1.Size = new Size(900, height);
                this.infoPanel.Controls.Add(richTextBoxEx1);
            }
            //滚动条归零
            this.infoPanel.VerticalScroll.Value = infoPanel.VerticalScroll.Minimum;
        }

        #region  细分问题解决方法
        /// <summary>
        /// Builds the suggestion page from the text of template.html, then the rewritten Suggest,
        /// then closing tags, saves it as index.html and loads it into txtSuggest. parseToHTML must
        /// run before the append because it changes diagModel.Suggest in place.
        /// </summary>
        public void browser(DiagnosticsModel diagModel)
        {
            XmlDocument doc = new XmlDocument();
            String tempHTML = Application.StartupPath + "/Browser/template.html";
            String resultHTML = Application.StartupPath + "/Browser/index.html";
            StringBuilder content = new StringBuilder(File.ReadAllText(tempHTML));
            this.parseToHTML(diagModel);
            content.Append(diagModel.Suggest);
            content.Append("</body></ html > ");
            File.WriteAllText(resultHTML,content.ToString());
            txtSuggest.Navigate(Application.StartupPath + "/Browser/index.html");
            // Exposes this form to page script; the class's ComVisible attribute is what lets the
            // WebBrowser accept it as the scripting object.
            txtSuggest.ObjectForScripting = this;
        }

        /// <summary>
        /// Rewrites each hint(this, '...') argument, matched lazily up to the nearest &lt;/a&gt;,
        /// so that line breaks stay legal inside a JavaScript string: a\r\nb becomes
        /// a'+'&lt;br/&gt;b, which script reads as 'a'+'&lt;br/&gt;b'. string.Replace changes every
        /// occurrence of the captured text, not only the matched one.
        /// </summary>
        public void parseToHTML(DiagnosticsModel diagModel)
        {
            String suggest = diagModel.Suggest;
            String pattern = "onclick=\"hint\\(this, '([\\s\\S]*?)</a>";

            MatchCollection matchs = Regex.Matches(diagModel.Suggest, pattern);
            foreach (Match match in matchs)
            {
                string rep = match.Groups[1].Value;
                rep = rep.Replace("\r\n", "'+'<br/>");
                suggest = suggest.Replace(match.Groups[1].Value, rep);
            }
            diagModel.Suggest = suggest;
        }

        //解决方法详情,打开新的窗口
        public void solveDetail(String content)
        {
            // Turns the <br/> markers written by parseToHTML back into line breaks before the text
            // goes to the detail window.
            content = content.Replace("<br/>", "\r\n");
            if (this.formSolveDetail != null)
            {
                this.formSolveDetail.Close();
            }
            formSolveDetail = new FormSolveDetail(content);
        }

        ///执行JS 代码
        private object EXEC_JS(WebBrowser webBrowser, string tag)
        {
            // The first |-separated part names the script function and the rest become its string
            // arguments: show|a|b calls show("a", "b").
            string[] tags = tag.Split(new char[] { '|' });
            if (tags.Length == 1)
            {
                return webBrowser.Document.InvokeScript(tags[0]);
            }
            else
            {
                object[] param = new object[tags.Length - 1];
                Array.Copy(tags, 1, param, 0, param.Length);
                return webBrowser.Document.InvokeScript(tags[0], param);
            }
        }
        //动态添加label
        public void addLabel(String text)
        {
            Label btn = new Label();
            // 设置基于字体高度的自动调整大小
            btn.AutoSize = true;
            // 设置按钮在父容器中的位置，坐标相对于父容器左上角
            btn.Location = new Point(10, 10);
            btn.Margin = new Padding(0, 10, 0, 0);
            btn.ForeColor = Color.Black;
            btn.TabIndex = 0;
            btn.Text = text;
            // Label text is tallied into strNum the same way as link titles.
            this.calcStrNum(text);
            this.txtSuggest.Controls.Add(btn);
        }

        /// <summary>
        /// The click handler looks the title up in linkLabelDict, so the title must already be a
        /// key there before the link is clicked.
        /// </summary>
        public void addLabellink(String title)
        {
            LinkLabel llabel = new LinkLabel();
            // 设置基于字体高度的自动调整大小
            llabel.AutoSize = true;
            // 设置按钮在父容器中的位置，坐标相对于父容器左上角
            llabel.Location = new Point(10, 10);
            llabel.Margin = new Padding(0, 10, 0, 0);
            llabel.ActiveLinkColor = Color.FromArgb(0, 112, 192);
            llabel.LinkColor = Color.FromArgb(0, 176, 240);
            llabel.TabIndex = 0;
            llabel.Text = title;
            this.calcStrNum(title);
            // 处理点击事件
            llabel.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
            this.txtSuggest.Controls.Add(llabel);
        }

        /*
         * 计算文本长短
         */
        public void calcStrNum(String text)
        {
            //计算汉字
            string forClassStmt = "[\u4e00-\u9fa5]+";
            // Characters in the CJK range 4E00 to 9FA5 count 2 each, and ASCII letters and digits
            // count 1 each; spaces and punctuation add nothing. For Ping测试1 that is 4 for Ping, 4
            // for the two ideographs and 1 for the digit, so strNum grows by 9.
            MatchCollection mc = Regex.Matches(text, forClassStmt);
            foreach (Match ma in mc)
            {
                this.strNum += ma.Value.ToCharArray().Length * 2;
            }
            //计算英文大小以及数字
            forClassStmt = @"[a-zA-Z\d]+";
            mc = Regex.Matches(text, forClassStmt);
            foreach (Match ma in mc)
            {
                this.strNum += ma.Value.ToCharArray().Length;
            }

        }
        #endregion

        private void FormResult_Load(object sender, EventArgs e)
        {

        }

        private FormSolveDetail fsd;
        /// <summary>
        /// Only one detail popup is kept: the previous one is closed, then a non-modal window opens
        /// at the clicked link's right edge, level with its top, in screen coordinates.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkLabel button = sender as LinkLabel;
            if (this.fsd != null)
            {
                this.fsd.Close();
            }
            fsd = new FormSolveDetail(linkLabelDict[button.Text]);
            fsd.StartPosition = FormStartPosition.Manual;
            fsd.Location = button.PointToScreen(new Point(button.Width, 0));
            fsd.Show();
        }


        private void FormResult_MouseLeave(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Form2_Load(object sender, EventArgs e)
        {

        }

        private void lbeNo_Click(object sender, EventArgs e)
        {
            // Opens another result dialog, modally, for an empty DiagnosticsModel.
            new FormResult(new DiagnosticsModel()).ShowDialog();
        }

        private void goodBtn_Click(object sender, EventArgs e)
        {
            // Both feedback buttons are wired here, and each button's own Text is sent as the
            // survey result, so renaming a button changes the recorded value.
            ButtonX b = sender as ButtonX;
            this.diagnosticsSurvey(b.Text);
            this.Close();
        }

        public void diagnosticsSurvey(String value)
        {
            // dm is set by both constructors, so ID and grade are read from it; scene and user
            // come from Util, and the object is posted to the api/Diagnostics path.
            DiagnosticsSurvey ds = new DiagnosticsSurvey();
            ds.roleId = dm.ID;
            ds.result = value;
            ds.roleGrade = dm.grade;
            ds.sence = Util.findSence();
            ds.user = Util.findUserInfo();
            HttpClientUtil.doPostMethodToObj("api/Diagnostics", ds);
        }
    }
}
