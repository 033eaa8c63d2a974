using System.Collections;
using System.Configuration.Install;

namespace CustomActions.Example
{
    /// <summary>
    /// Does the installer's part on uninstall and no more: the first argument (Word, Excel or
    /// PowerPoint) is passed on as the appType that CustomActionData carries on Windows.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var installProcess = new InstallProcess();
            installProcess.Context = new InstallContext();
            // Set directly, since Mono's command-line parsing would lower-case the value.
            if (args.Length > 0)
                installProcess.Context.Parameters["appType"] = args[0];
            installProcess.Uninstall(new Hashtable());
        }
    }
}
