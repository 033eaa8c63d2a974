using System;
using System.IO;

namespace SOSClickForOffice.Tests
{
    /// <summary>
    /// Points LocalApplicationData (XDG_DATA_HOME under Mono) at a new temp folder, so the tests
    /// never touch the user's own settings or log. Each test class reads DataPath in its
    /// constructor, before it uses a type of the product that reads the folder once.
    /// </summary>
    internal static class TestHome
    {
        public static readonly string DataPath = Create();

        private static string Create()
        {
            string path = Path.Combine(Path.GetTempPath(), "SOSClickTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", path);
            return path;
        }
    }
}
