/*
 * Gathers star ratings and a free-text suggestion from the evaluation page, posts them to the
 * server and then resets the page, and separately posts collect-time records. It also runs an
 * engineer log query: the click handler checks the inputs and saves them to settings, then starts
 * a background thread. That thread queries the logs and hands the results to the UI thread through
 * Invoke, which fills the list view. The load button stays disabled from the start of a query
 * until that query finishes or fails. The log name in the selected row's second column is what the
 * load button passes to the download.
 */
using DeviceCommon;
using DeviceCommon.Model.Entity;
using DeviceCommon.Tools;
using TordeRen.Bean;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace dotNetBar
{
    public partial class MainForm : DevComponents.DotNetBar.Office2007Form
    {
        #region 测试问题反馈 

        #region 给文本的属性下设置验证规则
        /// <summary>
        /// Shared Leave handler, so the sender is cast to TextBoxX and an InvalidCastException is
        /// thrown if it is attached to any other control type; on a failed rule focus goes back to
        /// the box, so the user cannot leave it while it is invalid.
        /// </summary>
        private void txtDeviceIP2_Leave(object sender, EventArgs e)
        {
            DevComponents.DotNetBar.Controls.TextBoxX textBox = (DevComponents.DotNetBar.Controls.TextBoxX)sender;
            bool isValidate = this.superValidator1.Validate(textBox);
            if (!isValidate)
            {
                textBox.Focus();
            }
        }
        #endregion

        #region 找到评价页面的每一个题目和答案
        /// <summary>
        /// Scans only the direct children of the given collection, unlike clearRating, which
        /// recurses; a RatingStar inside a nested container is not collected here.
        /// </summary>
        public List<LogTransferAPI.Model.QuestionModel> findQuestionList(Control.ControlCollection controls)
        {
            List<LogTransferAPI.Model.QuestionModel> questionList = new List<LogTransferAPI.Model.QuestionModel>();
            
            foreach (Control cont in controls)
            {
                if (cont is DevComponents.DotNetBar.Controls.RatingStar)
                {
                    DevComponents.DotNetBar.Controls.RatingStar star = (DevComponents.DotNetBar.Controls.RatingStar)cont;
                    // A zero rating means the question was not answered, and null is the signal
                    // submitBtn_Click uses to refuse submission, so no partial list is ever
                    // returned.
                    if (star.Rating == 0)
                    {
                        return null;
                    }

                    // Each star becomes an entry of kind 1 whose question is the star's Text and
                    // whose answer is the rating as a string, e.g. a rating of 4 is sent as "4".
                    questionList.Add(new LogTransferAPI.Model.QuestionModel(1, star.Text, star.Rating.ToString()));
                }
            }
            
            // The suggestion is always added last as a kind 3 entry, even when its text is empty,
            // so a page with two rated stars yields three entries.
            questionList.Add(new LogTransferAPI.Model.QuestionModel(3, suggestLabel.Text, suggestTextBox.Text));
            
            return questionList;
        }
        #endregion

        #region 情况每一个题目和答案
        /// <summary>
        /// Walks the whole control tree depth-first, so stars inside nested panels are reset as
        /// well; the suggestion box is cleared once at every level of the recursion, which leaves
        /// the same empty result.
        /// </summary>
        public void clearRating(Control.ControlCollection controls)
        {
            
            foreach (Control cont in controls)
            {
                if (cont.HasChildren)
                {
                    clearRating(cont.Controls);
                }
                if (cont is DevComponents.DotNetBar.Controls.RatingStar)
                {
                    DevComponents.DotNetBar.Controls.RatingStar star = (DevComponents.DotNetBar.Controls.RatingStar)cont;
                    if (star.Rating != 0)
                    {
                        star.Rating = 0;
                    }
                }

                
            }
            
            suggestTextBox.Text = "";
        }
        #endregion

        #region 问题评价提交
        private void submitBtn_Click(object sender, EventArgs e)
        {
            LogTransferAPI.Model.Entity.EvaluateEntity evaluate = new LogTransferAPI.Model.Entity.EvaluateEntity();
            List<LogTransferAPI.Model.QuestionModel> questionList = findQuestionList(ratingPanel.Controls);
            if (questionList == null)
            {
                Util.msgHint("您还有未评价的题目，请全评价完成后再提交！");
            }
            else
            {

                // The list is sent with paper type 2 and the current user taken from
                // Util.findUserInfo.
                evaluate.quesitonList = questionList;
                evaluate.paperType = 2;
                evaluate.user = Util.findUserInfo();
                HttpClientUtil.doPostMethodToObj("api/Evaluate", evaluate);

                // Switching tabs, the toast and the reset all follow the post unconditionally. The
                // post's result is not inspected.
                superTabControl.SelectedTab = collectTabItem;

                Util.notification(mainPanel, "您的反馈我们已收到，谢谢您的支持！🙃", DevComponents.DotNetBar.eToastPosition.MiddleCenter);
                clearRating(ratingPanel.Controls);
            }
           
        }
        #endregion
        #region 提交障点类型到服务器
        private void commitCollectTime(CollectTime collectTime)
        {
            // Nothing is sent while STOP_UNEXPECTED is set; otherwise the record is stamped with
            // the current button function type as its scene.
            if (!CommonData.STOP_UNEXPECTED)
            {
                collectTime.sence = CommonData.ButtonFunctionType.ToString();
                // IP and MAC are joined with no separator, so if one of them is empty the field
                // holds only the other.
                collectTime.ipOrMac = CommonData.TROUBLE_IP + CommonData.TROUBLE_MAC;

                collectTime.user = Util.findUserInfo();
                HttpClientUtil.doPostMethodToObj("api/CollectTime", collectTime);
            }
        }
        #endregion
        #region 点击进入页面
        private void evaluateEnterBtn_Click(object sender, EventArgs e)
        {
            evaluateTabItem.Visible = true;
            superTabControl.SelectedTab = evaluateTabItem;
        }
        #endregion

        #endregion  
        #region 前端人员下载日志
        private void lklbeQuery_Click(object sender, EventArgs e)
        {
            string workNo = txtWorkNo.Text.Trim();
            string userID = txtUserID.Text.Trim();
            string keyWord = txtKeyword.Text.Trim();
            // Checked on the trimmed values, so input made only of spaces is rejected; the keyword
            // may be empty.
            if (string.IsNullOrEmpty(workNo) || string.IsNullOrEmpty(userID))
            {
                Util.msgHint("工号、用户名不能为空");
                showengineerLoading(false);
            }
            else
            {
                // The untrimmed text is saved for the next session, while the trimmed values are
                // what go into the query.
                TordeRen.Properties.Settings.Default.QueryWorkNo = this.txtWorkNo.Text;
                TordeRen.Properties.Settings.Default.QueryUserID = this.txtUserID.Text;
                TordeRen.Properties.Settings.Default.Save();

                // The list is cleared and the load button disabled before the thread starts, so no
                // stale row can be loaded while the query runs.
                lsvLogList.Items.Clear();
                btnLoadServer.Enabled = false;
                showengineerLoading(true);
                DownloadKeyModel model = new DownloadKeyModel();
                model.Workno = workNo;
                model.Userid = userID;
                model.Keyword = keyWord;
                // A background thread keeps the network query off the UI thread and does not keep
                // the process alive on exit.
                System.Threading.Thread td = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(DownLoadData));
                td.IsBackground = true;
                td.Start(model);
            }
        }
        private void DownLoadData(object obj)
        {
            DownloadKeyModel model = (DownloadKeyModel)obj;
            DownloadModel downLoadModel = LogDeal.QueryLog(model.Workno, model.Userid, model.Keyword);
            // A nonzero ReturnValue is treated as failure: its Message is shown, then the button
            // and spinner are restored through Invoke, because this runs on the worker thread.
            if(downLoadModel.ReturnValue != 0)
            {
                Util.msgHint(downLoadModel.Message);
                this.Invoke(new MethodInvoker(() => { btnLoadServer.Enabled = true; }));
                showengineerLoading(false);
            }
            else
            {
                List<LogQuery> list = LogDeal.GetLogList(downLoadModel.DownloadData);
                logList(list);
            }
        }


        private void logList(List<LogQuery> list)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                // Column 0 is a 1-based row number, so the third log gets "3"; columns 1 to 3 hold
                // the log name, keyword and upload time.
                for (int i = 0; i < list.Count; i++)
                {
                    ListViewItem item = new ListViewItem((i + 1).ToString());
                    item.SubItems.Add(list[i].LogDateName);
                    item.SubItems.Add(list[i].KeyWord);
                    item.SubItems.Add(list[i].UpTime);
                    lsvLogList.Items.Add(item);
                }

                btnLoadServer.Enabled = true;
                showengineerLoading(false);
            }));
        }
        /// <summary>
        /// Always goes through Invoke, so it can be called from either thread; the form's handle
        /// must already exist.
        /// </summary>
        public void showengineerLoading(bool show)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                engineerLoading.Visible = show;
                engineerLoading.IsRunning = show;
                this.Refresh();
            }));
        }

        private void btnLoadServer_Click(object sender, EventArgs e)
        {
            if (lsvLogList.SelectedIndices.Count == 0)
            {
                Util.msgHint("请选择一个日志包后再点击加载");
                return;
            }
            ListViewItem item = lsvLogList.SelectedItems[0];
            // Subitem 1 is the log name column filled by logList, which is the value DownloadLog
            // receives.
            string filename = item.SubItems[1].Text;

            string msg=LogDeal.DownloadLog(filename);
            // An empty or null message from DownloadLog means no hint is shown.
            if (!string.IsNullOrEmpty(msg))
            {
                Util.msgHint(msg);
            }
        }

        #endregion

        #region 其它  

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
