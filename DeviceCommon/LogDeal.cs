/*
 * Joins name and value with CommonData.VARIABLE_SEPARATOR and ends the line with CRLF; values are
 * not escaped, so a line break inside one splits the entry.
 */
using DeviceCommon.Tools;
using dotNetBar;
namespace DeviceCommon
{
    public static partial class LogDeal
    {
        /// <summary>
        /// 数据信息中记一行 name::value（诊断时由 CommonDiagnostics.findLogByVariable 读回）
        /// </summary>
        public static void addVariableToLog(DeviceModel dm, string name, string value)
        {
            dm.logModel.variableLog.Append(name + CommonData.VARIABLE_SEPARATOR + value + "\r\n");
        }
    }
}
