/*
 * Pulls each known module out of a log by matching its START and END marker lines, and adds the
 * text between them keyed by module name.
 */
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using DeviceCommon.Model;
namespace DeviceCommon
{
    public static partial class LogDeal
    {
        /// <summary>
        /// 按LogSortService.separator写入的模块分隔符提取日志各模块，以模块名为键加入集合
        /// </summary>
        public static void findLogModule(string logText, NameValueCollection nvc)
        {
            string[] modules = { LogModuleModel.VARIABLE, LogModuleModel.NET_LOG, LogModuleModel.LOCAL_LOG, LogModuleModel.PING_AND_TRACERT };
            foreach (string module in modules)
            {
                string name = Regex.Escape(module);
                // The lazy body stops at the first matching END. A line break is required on each
                // side of the body, so a module with START and END on consecutive lines is not
                // added. For example, "** START X **\r\nbody\r\n** END X **" yields "body".
                Match m = Regex.Match(logText, @"\*+ START " + name + @" \*+\r?\n([\s\S]*?)\r?\n\*+ END " + name + @" \*+");
                if (m.Success)
                {
                    nvc.Add(module, m.Groups[1].Value);
                }
            }
        }
    }
}
