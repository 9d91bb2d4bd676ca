using dotNetBar.FormDesign;

namespace TordeRen.Service
{
    /// <summary>
    /// 新装或升级后做过诊断的用户，关闭工具时邀请评价
    /// </summary>
    public class EvaluateService
    {
        /// <summary>
        /// 询问是否评价工具；返回 true 表示用户愿意评价，主窗口取消关闭并转到评价页
        /// </summary>
        public bool confirmEvaluate()
        {
            return new Hint().customHint("感谢使用！花一分钟为本工具打个分吧，您的评价将帮助我们改进。", "去评价", "退出");
        }
    }
}
