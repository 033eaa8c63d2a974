/*
 * Uninstall step that deletes per-user settings stored under the local application data folder.
 * Uninstall lets the base installer finish first. It then reads the optional appType parameter
 * from the install context to decide how much to remove: the whole Settings folder, or only the
 * subfolder named by that parameter.
 */
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using SOSClickForOffice.Common;

namespace CustomActions
{
	[RunInstaller(true)]
	public class InstallProcess : Installer
	{
		private IContainer components = null;

		public InstallProcess()
		{
			InitializeComponent();
		}

		public override void Uninstall(IDictionary savedState)
		{

			base.Uninstall(savedState);

			string mode = Context.Parameters["appType"];
			string absPath = "";

			// With no appType, everything under Settings is removed; with appType "X", only
			// Settings\X is removed.
			if (string.IsNullOrEmpty(mode))
			{
				absPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), ApplicationConfig.ApplicationName, "Settings");
			}
			else
			{				
				absPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), ApplicationConfig.ApplicationName, "Settings", mode);				
			}


			// The existence check avoids DeleteDirectory throwing when no settings were ever
			// written.
			if (Directory.Exists(absPath))
			{
				FileSystem.DeleteDirectory(absPath, DeleteDirectoryOption.DeleteAllContents);
			}

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
	}
		
}
