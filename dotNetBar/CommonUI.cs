/*
 * Clones designer template controls into result rows. copyControl copies position, size, font and
 * colors from the template, sets the text and puts the result in Tag. The public methods then add
 * the details for each control type.
 */
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DeviceCommon.Tools;
namespace dotNetBar
{
    /// <summary>
    /// 诊断结果面板：按模板控件为每条诊断结果复制一份控件，控件的Tag即该诊断结果
    /// </summary>
    public partial class CommonUI
    {
        public LabelX createResultIDLabel(DiagnosticsModel dm, LabelX template)
        {
            // Shows the result ID as text.
            return copyLabel(dm, template, dm.ID.ToString());
        }

        public LabelX createResultTextLabel(DiagnosticsModel dm, LabelX template)
        {
            LabelX label = copyLabel(dm, template, dm.Result);
            // Long results are cut with an ellipsis, and the hand cursor marks the label as
            // clickable.
            label.AutoEllipsis = true;
            label.Cursor = Cursors.Hand;
            return label;
        }

        public LabelX createResultGradeLabel(DiagnosticsModel dm, LabelX template)
        {
            string grade = "";
            // dm.grade is cast to RESULT_GRADE; a value outside the four cases leaves the label
            // empty.
            switch ((CommonData.RESULT_GRADE)dm.grade)
            {
                case CommonData.RESULT_GRADE.URGENCY: grade = "紧急"; break;
                case CommonData.RESULT_GRADE.IMPORTANCE: grade = "重要"; break;
                case CommonData.RESULT_GRADE.COMMOM: grade = "普通"; break;
                case CommonData.RESULT_GRADE.GENERAL: grade = "一般"; break;
            }
            return copyLabel(dm, template, grade);
        }

        public ButtonX createResultDetailBtn(DiagnosticsModel dm, ButtonX template)
        {
            ButtonX btn = new ButtonX();
            // The button keeps the template's caption; besides the common properties, only its
            // look is copied.
            copyControl(dm, template, btn, template.Text);
            btn.ColorTable = template.ColorTable;
            btn.Shape = template.Shape;
            btn.Style = template.Style;
            return btn;
        }

        /// <summary>
        /// 结果行停靠在顶部，后加入的行在上方
        /// </summary>
        public PanelEx createResultPanel(DiagnosticsModel dm, PanelEx template)
        {
            PanelEx panel = new PanelEx();
            copyControl(dm, template, panel, "");
            panel.Dock = DockStyle.Top;
            return panel;
        }

        private LabelX copyLabel(DiagnosticsModel dm, LabelX template, string text)
        {
            LabelX label = new LabelX();
            copyControl(dm, template, label, text);
            label.TextAlign = template.TextAlign;
            return label;
        }

        private void copyControl(DiagnosticsModel dm, Control template, Control c, string text)
        {
            // Location only matters for undocked controls; the result panel's DockStyle.Top
            // overrides it.
            c.Location = template.Location;
            c.Size = template.Size;
            c.Font = template.Font;
            c.ForeColor = template.ForeColor;
            c.BackColor = template.BackColor;
            c.Text = text;
            c.Tag = dm;
        }
    }
}
