/*
 * Reads appSettings values through ConfigurationManager and returns the caller's default when a
 * value is absent.
 */
namespace D10IntegrationLib.Utils {
    using System.Configuration;
    public static class ConfigReader {
        public static string GetAppSettingString(string key, string defaultValue) {
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }

        public static int GetAppSettingInt(string key, int defaultValue) {
            int value;
            // A missing key gives null, which TryParse rejects, so missing and unparsable values
            // (e.g. "12x") both give defaultValue.
            return int.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }

        public static bool GetAppSettingBoolean(string key, bool defaultValue) {
            bool value;
            return bool.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }
    }
}
