namespace dotNetBar.Form
{
    partial class FormSolveDetail
    {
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
            this.detailRTF = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // detailRTF
            // 
            this.detailRTF.BackColor = System.Drawing.Color.WhiteSmoke;
            this.detailRTF.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.detailRTF.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailRTF.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.detailRTF.ForeColor = System.Drawing.Color.Black;
            this.detailRTF.Location = new System.Drawing.Point(0, 0);
            this.detailRTF.Name = "detailRTF";
            this.detailRTF.Size = new System.Drawing.Size(635, 242);
            this.detailRTF.TabIndex = 0;
            this.detailRTF.Text = "";
            // 
            // FormSolveDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(635, 242);
            this.Controls.Add(this.detailRTF);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormSolveDetail";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "解决建议";
            this.Load += new System.EventHandler(this.FormSolveDetail_Load);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.RichTextBox detailRTF;
    }
}
