/*
 * Builds one shared D10Settings instance in a static constructor that runs before the first use of
 * D10SettingsManager. It reads each value from application settings through ConfigReader, passing
 * a default argument equal to the property's own initial value. Every property is assigned here,
 * so the initializers in D10Settings matter only where the object is built some other way.
 * LogUtil's logger setup reads this instance, which runs this constructor if it has not run yet.
 */
namespace D10IntegrationLib {
    using D10IntegrationLib.Utils;
    public class D10SettingsManager {
        public static D10Settings D10Settings { get; set; }

        /// <summary>
        /// If any ConfigReader call throws, the exception surfaces as a
        /// TypeInitializationException, and D10SettingsManager stays unusable for the rest of the
        /// process.
        /// </summary>
        static D10SettingsManager() {
            D10Settings = new D10Settings();
            D10Settings.ConnectionType = ConfigReader.GetAppSettingString("D10.ConnectionType", "ethernet");
            D10Settings.EthernetPort = ConfigReader.GetAppSettingString("D10.EthernetPort", "12346");
            D10Settings.ComPort = ConfigReader.GetAppSettingString("D10.ComPort", "COM9");
            D10Settings.BaudRate = ConfigReader.GetAppSettingInt("D10.BaudRate", 115200);
            D10Settings.DataBits = ConfigReader.GetAppSettingInt("D10.DataBits", 8);
            D10Settings.Parity = ConfigReader.GetAppSettingInt("D10.Parity", 0);
            D10Settings.StopBits = ConfigReader.GetAppSettingInt("D10.StopBits", 0);
            // The config key is D10.SliplerPostaBasilacak, not a key named after the property.
            D10Settings.PrintSlipsOnPos = ConfigReader.GetAppSettingBoolean("D10.SliplerPostaBasilacak", true);
            D10Settings.DigitalSlipDestekleniyor = ConfigReader.GetAppSettingBoolean("D10.DigitalSlipDestekleniyor", false);
            D10Settings.SendAcquirerIdOnInternalConfigMsg = ConfigReader.GetAppSettingBoolean("D10.SendAcquirerIdOnInternalConfigMsg", true);
            D10Settings.TimeoutAfterSending = ConfigReader.GetAppSettingInt("D10.TimeoutAfterSending", 100);
            // Key D10.AckTimeout fills the property D10AckTimeout.
            D10Settings.D10AckTimeout = ConfigReader.GetAppSettingInt("D10.AckTimeout", 30000);
            // Unlike the other keys, these two have no D10. prefix, so they are set under their
            // bare names in configuration.
            D10Settings.ResendAckTimeout = ConfigReader.GetAppSettingInt("ResendAckTimeout", 3000);
            D10Settings.ResendAckTryCount = ConfigReader.GetAppSettingInt("ResendAckTryCount", 10);
            D10Settings.D10MsgDurationTimeout = ConfigReader.GetAppSettingInt("D10.MsgDurationTimeout", 120000);
            D10Settings.ApiEndpoint = ConfigReader.GetAppSettingString("D10.ApiEndpoint", "http://localhost:12345");
            D10Settings.ApiLogUseRepoMode = ConfigReader.GetAppSettingBoolean("D10.ApiLogUseRepoMode", true);
            D10Settings.ApiLogsFilePath = ConfigReader.GetAppSettingString("D10.ApiLogsFilePath", "Logs\\ApiLog.log");
            D10Settings.ApiLogsMaximumFileSize = ConfigReader.GetAppSettingString("D10.ApiLogsMaximumFileSize", "10MB");
            D10Settings.ApiLogsmaxSizeRollBackups = ConfigReader.GetAppSettingInt("D10.ApiLogsmaxSizeRollBackups", 50);
            D10Settings.D10EnableNativeLogsFile = ConfigReader.GetAppSettingBoolean("D10.EnableNativeLogsFile", true);
            D10Settings.D10NativeLogsFile = ConfigReader.GetAppSettingString("D10.NativeLogsFile", "Logs\\D10Logs.log");
            D10Settings.EthernetCommTimeout = ConfigReader.GetAppSettingInt("D10.EthernetCommTimeout", 30000);
        }

    }
}
