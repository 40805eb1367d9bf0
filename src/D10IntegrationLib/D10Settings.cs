/*
 * Holds the integration's settings as mutable properties with initial values: connection choice,
 * serial-port framing, timeouts and retry counts, the API endpoint and the log file options. The
 * constructor is internal, so code outside the assembly gets the instance through
 * D10SettingsManager, whose static constructor assigns every property from configuration.
 */
namespace D10IntegrationLib {
    public class D10Settings {
        public string ConnectionType {
            get;
            set;
        } = "ethernet";
        /// <summary>
        /// Kept as a string, not a number, unlike BaudRate.
        /// </summary>
        public string EthernetPort {
            get;
            set;
        } = "12346";
        public string ComPort {
            get;
            set;
        } = "COM9";
        public int BaudRate {
            get;
            set;
        } = 115200;
        public int DataBits {
            get;
            set;
        } = 8;
        public bool PrintSlipsOnPos {
            get;
            set;
        } = true;
        public bool SendAcquirerIdOnInternalConfigMsg {
            get;
            set;
        } = true;
        public int TimeoutAfterSending {
            get;
            set;
        } = 100;
        public int D10AckTimeout {
            get;
            set;
        } = 30000;

        public int ResendAckTimeout {
            get;
            set;
        } = 3000;

        public int ResendAckTryCount {
            get;
            set;
        } = 10;

        public int D10MsgDurationTimeout {
            get;
            set;
        } = 120000;
        public string ApiEndpoint {
            get;
            set;
        } = "http://localhost:12345";
        /// <summary>
        /// LogUtil reads this once, when it builds its logger: true selects a separate log
        /// repository with its own rolling file, and false selects the default log4net repository.
        /// </summary>
        public bool ApiLogUseRepoMode {
            get;
            set;
        } = true;
        public string ApiLogsFilePath {
            get;
            set;
        } = "Logs\\ApiLog.log";
        /// <summary>
        /// Size text with a unit suffix; LogUtil passes it unchanged to the log4net rolling
        /// appender's MaximumFileSize.
        /// </summary>
        public string ApiLogsMaximumFileSize {
            get;
            set;
        } = "10MB";
        public int ApiLogsmaxSizeRollBackups {
            get;
            set;
        } = 50;
        public bool D10EnableNativeLogsFile {
            get;
            set;
        } = true;
        public string D10NativeLogsFile {
            get;
            set;
        } = "Logs\\D10Logs.log";
        public int EthernetCommTimeout {
            get;
            set;
        } = 30000;

        internal D10Settings() {
        }

        /// <summary>
        /// Parity, StopBits and DigitalSlipDestekleniyor have no initializer, so they start at 0, 0
        /// and false.
        /// </summary>
        public int Parity {
            get;
            set;
        }

        public int StopBits {
            get;
            set;
        }

        public bool DigitalSlipDestekleniyor {
            get;
            set;
        }
    }
}
