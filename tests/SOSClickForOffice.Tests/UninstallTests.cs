/*
 * Runs InstallProcess.Uninstall as the installer does, with or without an appType parameter,
 * against settings folders made under the test data folder. The tests check that an appType
 * removes only that editor's subfolder and that no appType removes the whole Settings folder but
 * keeps SOSClick. They also check that folders already gone cause no error.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using CustomActions;
using Xunit;

namespace SOSClickForOffice.Tests
{
    public class UninstallTests
    {
        /// <summary>
        /// The field initializer reads TestHome.DataPath, so XDG_DATA_HOME is set before Uninstall
        /// runs.
        /// </summary>
        private readonly string settingsPath = Path.Combine(TestHome.DataPath, "SOSClick", "Settings");

        private void Uninstall(string appType)
        {
            var installProcess = new InstallProcess { Context = new InstallContext() };
            // A null appType leaves the parameter out, which is the case where no editor was
            // named.
            if (appType != null)
                installProcess.Context.Parameters["appType"] = appType;
            installProcess.Uninstall(new Hashtable());
        }

        private void CreateSettings(params string[] appTypes)
        {
            foreach (string appType in appTypes)
            {
                Directory.CreateDirectory(Path.Combine(settingsPath, appType));
                File.WriteAllText(Path.Combine(settingsPath, appType, "SaveSettings.xml"), "<SettingModel />");
            }
        }

        [Fact]
        public void WithAppTypeOnlyThatEditorsSettingsGo()
        {
            CreateSettings("Word", "Excel", "PowerPoint");

            Uninstall("Word");

            Assert.False(Directory.Exists(Path.Combine(settingsPath, "Word")));
            Assert.True(File.Exists(Path.Combine(settingsPath, "Excel", "SaveSettings.xml")));
            Assert.True(Directory.Exists(Path.Combine(settingsPath, "PowerPoint")));
        }

        [Fact]
        public void WithoutAppTypeTheWholeSettingsFolderGoes()
        {
            CreateSettings("Word", "Excel");

            Uninstall(null);

            Assert.False(Directory.Exists(settingsPath));
            Assert.True(Directory.Exists(Path.Combine(TestHome.DataPath, "SOSClick")));
        }

        [Fact]
        public void MissingFolderIsNoError()
        {
            CreateSettings("Excel");

            // Word's folder was never created, and the second null call finds no Settings folder
            // at all.
            Uninstall("Word");
            Uninstall(null);
            Uninstall(null);

            Assert.False(Directory.Exists(settingsPath));
        }
    }
}
