/*
 * Wraps one log4net logger behind static methods for plain messages, numbered step lines and JSON
 * dumps of requests and responses. D10Logger.GetLogInstance creates the logger once, when the
 * class is first used, and reads D10SettingsManager settings to do so. In repository mode it
 * builds or reuses a separate repository named D10LogRepo, whose root writes through a rolling
 * file appender set up from those settings. Otherwise it takes a logger from the default
 * repository, whose output depends on how that repository is configured. Settings changed after
 * that first use do not affect the logger.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using System;
using System.Reflection;
using static log4net.LogManager;

namespace D10IntegrationLib.Utils {
    public static class LogUtil {
        #region Standard LOG
        public static void Info(string message) {
            log.Info(message);
        }
        public static void Warn(string message) {
            log.Warn(message);
        }
        public static void Error(string message) {
            log.Error(message);
        }
        public static void Error(string message, Exception exception) {
            log.Error(message, exception);
        }

        #endregion

        #region STEP LOG
        /// <summary>
        /// Shared by all callers with no locking. Each StepLog call prints the current number and
        /// then increments it. Example: after ResetStepNo, StepLog("A") then StepLog("B") log "[1]
        /// &gt; A" and "[2] &gt; B".
        /// </summary>
        private static int stepNo = 1;
        public static void ResetStepNo() {
            stepNo = 1;
        }
        public static void StepLog(string methodName) {
            log.Info($"[{stepNo}] > {methodName}");
            stepNo++;
        }
        #endregion

        #region REQUEST - RESPONSE LOG
        public static void RequestLog(object req) {
            log.Info("**************************************************************************************************************************");
            log.Info("***********************************************   REQUEST   **************************************************************");
            log.Info("**************************************************************************************************************************");
            // Indented JSON with null properties left out, placed on a new line so it starts below
            // the banner.
            string reqJsonStr = $"{Environment.NewLine}{Utilities.ConvertToJson(req, Newtonsoft.Json.Formatting.Indented, Newtonsoft.Json.NullValueHandling.Ignore)}";
            log.Info(reqJsonStr);
        }
        public static void ResponseLog(object resp) {
            log.Info("***************************************************************************************************************************");
            log.Info("***********************************************   RESPONSE   **************************************************************");
            log.Info("***************************************************************************************************************************");
            string respJsonStr = $"{Environment.NewLine}{Utilities.ConvertToJson(resp, Newtonsoft.Json.Formatting.Indented, Newtonsoft.Json.NullValueHandling.Ignore)}";
            log.Info(respJsonStr);
        }
        #endregion

        /// <summary>
        /// Set during static initialization, before any method here runs; every logging method goes
        /// through this instance.
        /// </summary>
        private static readonly ILog log = D10Logger.GetLogInstance();

        internal static class D10Logger {
            private const string RollingFileAppenderNameDefault = "Rolling";
            /// <summary>
            /// Cached only in repository mode; the other branch asks LogManager on each call.
            /// </summary>
            internal static ILog logInstance = null;

            internal static ILog GetLogInstance() {
                if (D10SettingsManager.D10Settings.ApiLogUseRepoMode) {
                    if (logInstance == null)
                        logInstance = GetLogger("D10LogRepo", "D10Log");
                    return logInstance;
                } else {
                    // Returns a logger named after D10Logger's type, from the default repository.
                    return LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                }
            }

            /// <summary>
            /// Looks for an existing repository by exact name first, so repeated calls reuse it and
            /// CreateRepository is not called twice for the same name.
            /// </summary>
            public static ILog GetLogger(string repositoryName, string name) {
                ILoggerRepository loggerRepository = null;
                foreach (var rep in GetAllRepositories()) {
                    if (rep.Name.Equals(repositoryName)) {
                        loggerRepository = rep;
                        break;
                    }
                }

                if (loggerRepository == null) {
                    loggerRepository = CreateRepository(repositoryName);
                    // The cast relies on CreateRepository returning log4net's Hierarchy, its
                    // default repository type.
                    var repo = (log4net.Repository.Hierarchy.Hierarchy)loggerRepository;
                    repo.Root.Additivity = false;

                    var appender = GetRollingAppender(repositoryName);
                    repo.Root.AddAppender(appender);
                    BasicConfigurator.Configure(loggerRepository);
                }

                return LogManager.GetLogger(repositoryName, name);
            }
            /// <summary>
            /// The appender name becomes "Rolling" plus the repository name, for example
            /// RollingD10LogRepo. ActivateOptions is called on both the layout and the appender,
            /// because log4net applies property changes only when it runs.
            /// </summary>
            private static IAppender GetRollingAppender(string arg) {
                Level appenderLevel = Level.All;
                PatternLayout patternLayout = new PatternLayout();
                patternLayout.ConversionPattern = "[%date{yyyy-MM-dd HH:mm:ss.fff}] [%level] %message%newline";
                patternLayout.ActivateOptions();
                string name = $"{RollingFileAppenderNameDefault}{arg}";
                RollingFileAppender roller = new RollingFileAppender();
                roller.Name = name;
                roller.Threshold = appenderLevel;
                // A value of zero or more leaves rolled files under their numbers and gives the
                // newest backup the highest number.
                roller.CountDirection = 0;
                roller.AppendToFile = true;
                // MinimalLock opens the file only while writing, so other processes can open it
                // between writes.
                roller.LockingModel = new FileAppender.MinimalLock();
                roller.DatePattern = "yyyyMMdd";
                roller.Layout = patternLayout;
                roller.File = D10SettingsManager.D10Settings.ApiLogsFilePath;
                roller.MaximumFileSize = D10SettingsManager.D10Settings.ApiLogsMaximumFileSize;
                roller.MaxSizeRollBackups = D10SettingsManager.D10Settings.ApiLogsmaxSizeRollBackups;

                roller.ActivateOptions();
                return roller;
            }
        }


    }
}
