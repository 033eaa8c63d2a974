/*
 * Checks that ErrorLog appends a caught exception's message and stack trace to the log under the
 * test data folder. It also checks that an appender using RemoveEmptyResidualMinimalLock deletes
 * its file when it is closed with nothing written.
 */
using System;
using System.IO;
using System.Text;
using log4net.Appender;
using log4net.Layout;
using SOSClickForOffice.Common.ErrorLogger;
using Xunit;

namespace SOSClickForOffice.Tests
{
    public class ErrorLogTests
    {
        /// <summary>
        /// Reading this first sets XDG_DATA_HOME to the temp folder before ErrorLog resolves
        /// LogFilePath.
        /// </summary>
        private readonly string dataPath = TestHome.DataPath;

        [Fact]
        public void LogErrorWritesTheMessageAndStackTrace()
        {
            try
            {
                throw new InvalidOperationException("settings folder is locked");
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
            }

            Assert.Equal(Path.Combine(dataPath, "SOSClick", "Logs", "ErrorLog.log"), ErrorLog.LogFilePath);
            string log = File.ReadAllText(ErrorLog.LogFilePath);
            Assert.Contains("ERROR - settings folder is locked", log);
            // The test method's name gets into the log through the thrown exception's stack trace.
            Assert.Contains(nameof(LogErrorWritesTheMessageAndStackTrace), log);
        }

        [Fact]
        public void AppenderThatWroteNothingLeavesNoFile()
        {
            string file = Path.Combine(dataPath, "empty", "nothing.log");
            var appender = new FileAppender
            {
                File = file,
                Encoding = new UTF8Encoding(false),
                Layout = new SimpleLayout(),
                LockingModel = new RemoveEmptyResidualMinimalLock()
            };
            appender.ActivateOptions();
            appender.Close();

            Assert.False(File.Exists(file));
        }
    }
}
