using System;
using System.IO;
using System.Text;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace SOSClickForOffice.Common.ErrorLogger
{
    /// <summary>
    /// Writes caught exceptions to LocalApplicationData\SOSClick\Logs\ErrorLog.log. log4net is
    /// configured in code, once, in a repository of its own, so the add-in needs no config file
    /// and leaves the host's logging alone.
    /// </summary>
    public static class ErrorLog
    {
        public static string LogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationConfig.ApplicationName, "Logs", "ErrorLog.log");
        private static readonly ILog Logger = CreateLogger();

        /// <summary>
        /// The file is opened only while an entry is written, and RemoveEmptyResidualMinimalLock
        /// deletes it again when nothing was written.
        /// </summary>
        private static ILog CreateLogger()
        {
            var layout = new PatternLayout("%date %-5level - %message%newline%exception");
            layout.ActivateOptions();
            var appender = new FileAppender
            {
                File = LogFilePath,
                AppendToFile = true,
                // No byte order mark, so a file that got no entry is empty and can be removed.
                Encoding = new UTF8Encoding(false),
                Layout = layout,
                LockingModel = new RemoveEmptyResidualMinimalLock()
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(LogManager.CreateRepository(ApplicationConfig.ApplicationName), appender);
            return LogManager.GetLogger(ApplicationConfig.ApplicationName, typeof(ErrorLog));
        }

        /// <summary>
        /// Writes the exception's message, type and stack trace.
        /// </summary>
        public static void LogError(Exception ex)
        {
            Logger.Error(ex.Message, ex);
        }
    }
}
