/*
 * Remembers the work number and user name last entered for log queries, per user; both default to
 * empty.
 */
using System.Configuration;

namespace TordeRen.Properties
{
    /// <summary>
    /// 用户设置：工程师查询日志时填写的工号和用户名
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single shared instance so concurrent access is serialized;
        /// changed values persist only after Save is called on it.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string QueryWorkNo
        {
            get { return (string)this["QueryWorkNo"]; }
            set { this["QueryWorkNo"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string QueryUserID
        {
            get { return (string)this["QueryUserID"]; }
            set { this["QueryUserID"] = value; }
        }
    }
}
