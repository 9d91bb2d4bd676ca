namespace TordeRen.Form
{
    partial class FormResult
    {
        private System.Windows.Forms.Label lbeSuggest;
        private System.Windows.Forms.Label lbeInfo;
        private System.Windows.Forms.WebBrowser txtSuggest;
        private System.Windows.Forms.Label txtResult;
        private System.Windows.Forms.Panel infoPanel;
        private System.Windows.Forms.Label lbeNo;
        private System.Windows.Forms.TableLayoutPanel resultTableLayoutPanel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ListView resultTable;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.Panel resultPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevComponents.DotNetBar.ButtonX badBtn;
        private DevComponents.DotNetBar.ButtonX goodBtn;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtResult = new System.Windows.Forms.Label();
            this.lbeSuggest = new System.Windows.Forms.Label();
            this.lbeInfo = new System.Windows.Forms.Label();
            this.txtSuggest = new System.Windows.Forms.WebBrowser();
            this.infoPanel = new System.Windows.Forms.Panel();
            this.lbeNo = new System.Windows.Forms.Label();
            this.resultTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.resultPanel = new System.Windows.Forms.Panel();
            this.resultTable = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.badBtn = new DevComponents.DotNetBar.ButtonX();
            this.goodBtn = new DevComponents.DotNetBar.ButtonX();
            this.resultTableLayoutPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.resultPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtResult
            // 
            this.txtResult.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtResult.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtResult.Font = new System.Drawing.Font("微软雅黑", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtResult.ForeColor = System.Drawing.Color.Red;
            this.txtResult.Location = new System.Drawing.Point(0, 0);
            this.txtResult.Margin = new System.Windows.Forms.Padding(3);
            this.txtResult.Name = "txtResult";
            this.txtResult.Size = new System.Drawing.Size(969, 66);
            this.txtResult.TabIndex = 43;
            this.txtResult.Text = "NBR路由器上没有10.18.75.96对应的MAC地址，无法查询无线用户连接哪个AP，可以尝试填写故障终端的MAC地址";
            this.txtResult.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbeSuggest
            // 
            this.lbeSuggest.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbeSuggest.AutoSize = true;
            this.lbeSuggest.BackColor = System.Drawing.Color.WhiteSmoke;
            this.lbeSuggest.Font = new System.Drawing.Font("微软雅黑", 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbeSuggest.ForeColor = System.Drawing.Color.FromArgb(0, 112, 192);
            this.lbeSuggest.Location = new System.Drawing.Point(30, 147);
            this.lbeSuggest.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
            this.lbeSuggest.Name = "lbeSuggest";
            this.lbeSuggest.Size = new System.Drawing.Size(145, 26);
            this.lbeSuggest.TabIndex = 1;
            this.lbeSuggest.Text = "问题解决方法：";
            // 
            // lbeInfo
            // 
            this.lbeInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbeInfo.AutoSize = true;
            this.lbeInfo.BackColor = System.Drawing.Color.WhiteSmoke;
            this.lbeInfo.Font = new System.Drawing.Font("微软雅黑", 10.8F, System.Drawing.FontStyle.Bold);
            this.lbeInfo.ForeColor = System.Drawing.Color.FromArgb(0, 112, 192);
            this.lbeInfo.Location = new System.Drawing.Point(30, 356);
            this.lbeInfo.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
            this.lbeInfo.Name = "lbeInfo";
            this.lbeInfo.Size = new System.Drawing.Size(183, 26);
            this.lbeInfo.TabIndex = 2;
            this.lbeInfo.Text = "相关诊断信息查看：";
            // 
            // txtSuggest
            // 
            this.txtSuggest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSuggest.Location = new System.Drawing.Point(0, 0);
            this.txtSuggest.MinimumSize = new System.Drawing.Size(20, 20);
            this.txtSuggest.Name = "txtSuggest";
            this.txtSuggest.ScriptErrorsSuppressed = true;
            this.txtSuggest.Size = new System.Drawing.Size(990, 166);
            this.txtSuggest.TabIndex = 41;
            // 
            // infoPanel
            // 
            this.infoPanel.AutoScroll = true;
            this.infoPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.infoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoPanel.ForeColor = System.Drawing.Color.Black;
            this.infoPanel.Location = new System.Drawing.Point(3, 390);
            this.infoPanel.Name = "infoPanel";
            this.infoPanel.Size = new System.Drawing.Size(990, 226);
            this.infoPanel.TabIndex = 44;
            // 
            // lbeNo
            // 
            this.lbeNo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbeNo.AutoSize = true;
            this.lbeNo.BackColor = System.Drawing.Color.WhiteSmoke;
            this.lbeNo.Font = new System.Drawing.Font("微软雅黑", 10.8F, System.Drawing.FontStyle.Bold);
            this.lbeNo.ForeColor = System.Drawing.Color.FromArgb(0, 112, 192);
            this.lbeNo.Location = new System.Drawing.Point(30, 5);
            this.lbeNo.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
            this.lbeNo.Name = "lbeNo";
            this.lbeNo.Size = new System.Drawing.Size(145, 26);
            this.lbeNo.TabIndex = 0;
            this.lbeNo.Text = "诊断结果说明：";
            this.lbeNo.Click += new System.EventHandler(this.lbeNo_Click);
            // 
            // resultTableLayoutPanel
            // 
            this.resultTableLayoutPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.resultTableLayoutPanel.ColumnCount = 1;
            this.resultTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.resultTableLayoutPanel.Controls.Add(this.lbeSuggest, 0, 2);
            this.resultTableLayoutPanel.Controls.Add(this.lbeInfo, 0, 4);
            this.resultTableLayoutPanel.Controls.Add(this.infoPanel, 0, 5);
            this.resultTableLayoutPanel.Controls.Add(this.lbeNo, 0, 0);
            this.resultTableLayoutPanel.Controls.Add(this.panel1, 0, 3);
            this.resultTableLayoutPanel.Controls.Add(this.resultPanel, 0, 1);
            this.resultTableLayoutPanel.Controls.Add(this.tableLayoutPanel1, 0, 6);
            this.resultTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resultTableLayoutPanel.ForeColor = System.Drawing.Color.Black;
            this.resultTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.resultTableLayoutPanel.Name = "resultTableLayoutPanel";
            this.resultTableLayoutPanel.RowCount = 7;
            this.resultTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.060606F));
            this.resultTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 17.00337F));
            this.resultTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.060606F));
            this.resultTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 27.77778F));
            this.resultTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.resultTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 37.37374F));
            this.resultTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 58F));
            this.resultTableLayoutPanel.Size = new System.Drawing.Size(996, 681);
            this.resultTableLayoutPanel.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.txtSuggest);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(3, 182);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(990, 166);
            this.panel1.TabIndex = 45;
            // 
            // resultPanel
            // 
            this.resultPanel.AutoScroll = true;
            this.resultPanel.BackColor = System.Drawing.Color.White;
            this.resultPanel.Controls.Add(this.resultTable);
            this.resultPanel.Controls.Add(this.txtResult);
            this.resultPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resultPanel.ForeColor = System.Drawing.Color.Black;
            this.resultPanel.Location = new System.Drawing.Point(3, 40);
            this.resultPanel.Name = "resultPanel";
            this.resultPanel.Size = new System.Drawing.Size(990, 99);
            this.resultPanel.TabIndex = 46;
            // 
            // resultTable
            // 
            this.resultTable.AllowColumnReorder = true;
            this.resultTable.BackColor = System.Drawing.Color.White;
            this.resultTable.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
            this.resultTable.Dock = System.Windows.Forms.DockStyle.Top;
            this.resultTable.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.resultTable.ForeColor = System.Drawing.Color.Black;
            this.resultTable.FullRowSelect = true;
            this.resultTable.GridLines = true;
            this.resultTable.Location = new System.Drawing.Point(0, 66);
            this.resultTable.Margin = new System.Windows.Forms.Padding(2);
            this.resultTable.Name = "resultTable";
            this.resultTable.Size = new System.Drawing.Size(969, 132);
            this.resultTable.TabIndex = 42;
            this.resultTable.UseCompatibleStateImageBehavior = false;
            this.resultTable.View = System.Windows.Forms.View.Details;
            this.resultTable.Visible = false;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "PING测试的IP地址";
            this.columnHeader2.Width = 150;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "最短延迟（ms）";
            this.columnHeader3.Width = 186;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "最长延迟（ms）";
            this.columnHeader4.Width = 181;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "平均延迟（ms）";
            this.columnHeader5.Width = 187;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "丢包率（%）";
            this.columnHeader6.Width = 150;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 170F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 163F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.badBtn, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.goodBtn, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 622);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(990, 56);
            this.tableLayoutPanel1.TabIndex = 47;
            // 
            // badBtn
            // 
            this.badBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.badBtn.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.badBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.Blue;
            this.badBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.badBtn.Font = new System.Drawing.Font("微软雅黑", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.badBtn.Location = new System.Drawing.Point(501, 3);
            this.badBtn.Name = "badBtn";
            this.badBtn.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor();
            this.badBtn.Size = new System.Drawing.Size(138, 44);
            this.badBtn.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.badBtn.Symbol = "\uF088";
            this.badBtn.SymbolColor = System.Drawing.Color.Black;
            this.badBtn.SymbolSize = 15F;
            this.badBtn.TabIndex = 236;
            this.badBtn.Text = "没用";
            this.badBtn.Click += new System.EventHandler(this.goodBtn_Click);
            // 
            // goodBtn
            // 
            this.goodBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.goodBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.goodBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.goodBtn.Font = new System.Drawing.Font("微软雅黑", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.goodBtn.Location = new System.Drawing.Point(331, 3);
            this.goodBtn.Name = "goodBtn";
            this.goodBtn.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor();
            this.goodBtn.Size = new System.Drawing.Size(138, 47);
            this.goodBtn.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.goodBtn.Symbol = "\uF087";
            this.goodBtn.SymbolColor = System.Drawing.Color.White;
            this.goodBtn.SymbolSize = 15F;
            this.goodBtn.TabIndex = 235;
            this.goodBtn.Text = "有用";
            this.goodBtn.Click += new System.EventHandler(this.goodBtn_Click);
            // 
            // FormResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(996, 681);
            this.Controls.Add(this.resultTableLayoutPanel);
            this.DoubleBuffered = true;
            this.Name = "FormResult";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "诊断说明";
            this.Load += new System.EventHandler(this.Form2_Load);
            this.resultTableLayoutPanel.ResumeLayout(false);
            this.resultTableLayoutPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.resultPanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
