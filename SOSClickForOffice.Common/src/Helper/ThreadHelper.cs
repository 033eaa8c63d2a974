/*
 * A single shared System.Timers.Timer for document saving, which callers configure and start.
 */
using System.Timers;

namespace SOSClickForOffice.Common.Helper
{
    public static class ThreadHelper
    {
        public static Timer docSaveTimer = new Timer();
    }
}
