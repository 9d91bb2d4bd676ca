/*
 * Encode gives MARK plus the Base64 of the UTF-8 bytes, with null encoded as empty; for example,
 * "ab" becomes MARK + "YWI=".
 */
using System;
using System.Text;

namespace DeviceCommon
{
    /// <summary>
    /// 设备密码与日志的编码：标记前缀 + UTF-8 的 Base64。
    /// Decode 只还原带标记的文本，其他文本（如手写的明文日志）原样返回。
    /// </summary>
    public class Encryption
    {
        private const string MARK = "TRENC::";

        public static string Encode(string s)
        {
            return MARK + Convert.ToBase64String(Encoding.UTF8.GetBytes(s ?? ""));
        }

        public static string Decode(string s)
        {
            if (s == null || !s.StartsWith(MARK, StringComparison.Ordinal))
            {
                return s;
            }
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(s.Substring(MARK.Length).Trim()));
            }
            catch (FormatException)
            {
                // Marked text whose remainder isn't valid Base64 is returned unchanged, mark
                // included.
                return s;
            }
        }
    }
}
