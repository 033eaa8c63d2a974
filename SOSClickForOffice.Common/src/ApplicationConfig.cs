/*
 * Keeps the add-in's settings in memory and on disk as XML files under a per-user local folder,
 * with one subfolder for each ApplicationType. LoadSetting reads the main and mail files, when
 * present, into SavedSetting and SavedMailSetting. SaveSetting serializes a model, writes it to
 * the file chosen by settingType and reloads both statics. For a shared setting it then copies the
 * settings to the folders of the other two editors. ApplicationType must be set before any load or
 * save, because every path is built from it. Load and save errors are logged and shown in a
 * message box rather than thrown.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml;
using SOSClickForOffice.Common.ErrorLogger;
using SOSClickForOffice.Common.Helper;

namespace SOSClickForOffice.Common
{
    public static class ApplicationConfig
    {
        /// <summary>
        /// File names used inside each ApplicationType subfolder.
        /// </summary>
        public static string SettingFileName = "SaveSettings.xml";
        public static string ApplicationName = "SOSClick";
        public static string MailSettingFileName = "MailSettings.xml";
        /// <summary>
        /// Stays null until LoadSetting finds a readable file, and keeps its last value when the
        /// file later goes missing.
        /// </summary>
        public static SettingModel SavedSetting { get; set; } = null;
        public static MailSettingModel SavedMailSetting { get; set; } = null;
        /// <summary>
        /// Set to true after each save that completes; nothing in this class sets it back to false.
        /// </summary>
        public static bool IsSettingChanged { get; set; } = false;
        /// <summary>
        /// Resolves to LocalApplicationData\SOSClick\Settings, so the Word main settings live in
        /// LocalApplicationData\SOSClick\Settings\Word\SaveSettings.xml.
        /// </summary>
        public static string FolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationName, "Settings");
        /// <summary>
        /// SaveForAllAddIn only recognises "Word", "Excel" and "PowerPoint"; any other value still
        /// gets its own folder but shares nothing. A null value makes Path.Combine throw, and the
        /// catch blocks below report it.
        /// </summary>
        public static string ApplicationType { get; set; }
        public static void LoadSetting()
        {
            try
            {
                string AppSettingPath = Path.Combine(FolderPath, ApplicationType);
                // With no folder, nothing is read and both statics keep their current values.
                if (Directory.Exists(AppSettingPath))
                {
                    string settingPath = Path.Combine(AppSettingPath, SettingFileName);
                    string mailSettingPath = Path.Combine(AppSettingPath, MailSettingFileName);
                    // Each file is checked on its own, so one file can be reloaded while the other
                    // keeps its previous value.
                    if (File.Exists(settingPath))
                        ApplicationConfig.SavedSetting = XmlHelper.FromXmlFile<SettingModel>(settingPath);
                    if (File.Exists(mailSettingPath))
                        ApplicationConfig.SavedMailSetting = XmlHelper.FromXmlFile<MailSettingModel>(mailSettingPath);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// settingType is compared case-insensitively with "mainsetting" or "mailsetting". Any
        /// other value writes no file, yet the reload, the sharing and IsSettingChanged still run.
        /// For example, SaveSetting(mail, "MailSetting", true) with ApplicationType "Word" writes
        /// Word\MailSettings.xml and then updates the Excel and PowerPoint folders.
        /// </summary>
        public static void SaveSetting<T>(T Setting, string settingType, bool isSharedSetting = false)
        {
            try
            {
                string AppSettingPath = Path.Combine(FolderPath, ApplicationType);
                string settingPath = Path.Combine(AppSettingPath, SettingFileName);
                string mailSettingPath = Path.Combine(AppSettingPath, MailSettingFileName);

                // Serializing happens before the folder is created, so a serialization error
                // leaves nothing on disk.
                string docXml = XmlHelper.ToXml(Setting);

                if (!Directory.Exists(AppSettingPath))
                    Directory.CreateDirectory(AppSettingPath);

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(docXml);
                if (settingType.ToLower() == "mainsetting")
                    xmlDoc.Save(settingPath);
                if (settingType.ToLower() == "mailsetting")
                    xmlDoc.Save(mailSettingPath);

                // The reload must come before SaveForAllAddIn, because SaveBasedOnType copies from
                // SavedSetting and SavedMailSetting.
                LoadSetting();
                if (isSharedSetting)
                {
                    SaveForAllAddIn();
                }
                IsSettingChanged = true;
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Copies to the two editors other than the current one; an unrecognised ApplicationType
        /// copies nothing.
        /// </summary>
        private static void SaveForAllAddIn()
        {
            switch (ApplicationType)
            {
                case "Word":
                    SaveBasedOnType("Excel");
                    SaveBasedOnType("PowerPoint");
                    break;
                case "Excel":
                    SaveBasedOnType("Word");
                    SaveBasedOnType("PowerPoint");
                    break;
                case "PowerPoint":
                    SaveBasedOnType("Excel");
                    SaveBasedOnType("Word");
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Has no try of its own, so any failure reaches SaveSetting's catch, which skips setting
        /// IsSettingChanged.
        /// </summary>
        private static void SaveBasedOnType(string type)
        {
            string AppSettingPath = Path.Combine(FolderPath, type);
            if (!Directory.Exists(AppSettingPath))
                Directory.CreateDirectory(AppSettingPath);

            string settingPath = Path.Combine(AppSettingPath, SettingFileName);
            string mailSettingPath = Path.Combine(AppSettingPath, MailSettingFileName);
            // The target editor's own paths and options are kept; only the two flags below are
            // overwritten. A missing file starts from default values.
            SettingModel model = File.Exists(settingPath) ? XmlHelper.FromXmlFile<SettingModel>(settingPath) : new SettingModel();
            model.IsSharedSetting = true;
            // False when nothing has been loaded yet.
            model.IsGoogleAuthenticated = SavedSetting != null && SavedSetting.IsGoogleAuthenticated;
            string docXml = XmlHelper.ToXml(model);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(docXml);
            xmlDoc.Save(settingPath);

            // The mail settings replace the target editor's mail file as a whole; the step is
            // skipped when no mail settings are loaded.
            if (SavedMailSetting != null)
            {
                MailSettingModel mailModel = File.Exists(mailSettingPath) ? XmlHelper.FromXmlFile<MailSettingModel>(mailSettingPath) : new MailSettingModel();
                mailModel = SavedMailSetting;
                string mailModelXml = XmlHelper.ToXml(mailModel);
                xmlDoc.LoadXml(mailModelXml);
                xmlDoc.Save(mailSettingPath);
            }
            // The Google client file of this editor is copied into GoogleCredential\<type>. A
            // missing source file throws in File.Copy and is reported by SaveSetting.
            if (model.IsGoogleAuthenticated)
            {
                string sourcePath = GoogleAuthHelper.CredentialFilePath;
                string googleAuthFolder = Path.Combine(GoogleAuthHelper.DirectoryPath, type);
                if (!Directory.Exists(googleAuthFolder))
                    Directory.CreateDirectory(googleAuthFolder);
                string credentialPath = Path.Combine(googleAuthFolder, "credentials.json");
                if (!File.Exists(credentialPath))
                {
                    using (var fs = new FileStream(credentialPath, FileMode.Create)) { fs.Flush(flushToDisk: true); fs.Close(); }
                }
                File.Copy(sourcePath, credentialPath, overwrite: true);
            }
        }
        /// <summary>
        /// Both the MailAddress parse and the regex must accept the address. A parse
        /// FormatException, or an empty or null address, returns false.
        /// </summary>
        public static bool CheckForValidEmailAddress(string emailAddress)
        {
            try
            {
                System.Net.Mail.MailAddress addr = new System.Net.Mail.MailAddress(emailAddress);
                // \A and \Z anchor the pattern to the whole string, and IgnoreCase admits capital
                // letters. The domain needs at least one dot, so a bare host name fails here even
                // when MailAddress accepts it.
                return System.Text.RegularExpressions.Regex.IsMatch(emailAddress, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
