/*
 * A log4net minimal-locking model that deletes the log file when it is still empty after the lock
 * is released, so runs that log nothing leave no zero-byte files.
 */
using System.IO;
using log4net.Appender;

namespace SOSClickForOffice.Common.ErrorLogger
{
    public class RemoveEmptyResidualMinimalLock : FileAppender.MinimalLock
    {
        public override void ReleaseLock()
        {
            base.ReleaseLock();

            FileInfo fileInfo = new FileInfo(CurrentAppender.File);

            if (fileInfo.Exists && fileInfo.Length <= 0)
                fileInfo.Delete();
        }
    }
}
