using System.Configuration;

namespace TordeRen.Tools
{
    /// <summary>
    /// 读写程序自身 exe.config 中的 appSettings
    /// </summary>
    public class SettingHelper
    {
        /// <summary>
        /// 从配置文件读取，不用 ConfigurationManager.AppSettings 的缓存，读到的是最新写入的值
        /// </summary>
        public static string ReadSetting(string key)
        {
            KeyValueConfigurationElement setting = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key];
            return setting == null ? null : setting.Value;
        }

        public static void AddUpdateAppSettings(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            KeyValueConfigurationCollection settings = config.AppSettings.Settings;
            if (settings[key] == null)
            {
                settings.Add(key, value);
            }
            else
            {
                settings[key].Value = value;
            }
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);
        }
    }
}
