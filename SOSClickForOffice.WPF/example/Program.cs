using System;
using System.Windows;
using SOSClickForOffice.Common;

namespace SOSClickForOffice.WPF.Example
{
    /// <summary>
    /// Does the add-in's part and no more: names the editor (Word, Excel or PowerPoint, Word when
    /// no argument is given) and shows the settings window. Runs on Windows only.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            ApplicationConfig.ApplicationType = args.Length > 0 ? args[0] : "Word";
            new Application().Run(new SOSWindow());
        }
    }
}
