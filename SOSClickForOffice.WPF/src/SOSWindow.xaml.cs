using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using SOSClickForOffice.Common;
using SOSClickForOffice.Common.ErrorLogger;
using SOSClickForOffice.Common.Helper;

namespace SOSClickForOffice.WPF
{
    /// <summary>
    /// Interaction logic for SOSWindow.xaml
    /// </summary>
    public partial class SOSWindow : MetroWindow
    {
        /// <summary>
        /// The textbox which is currently focused.
        /// </summary>
        private TextBox CurrentTextBox;

        /// <summary>
        /// The setting
        /// </summary>
        public SettingModel Setting = new SettingModel();

        /// <summary>
        /// The mail setting
        /// </summary>
        public MailSettingModel MailSetting = new MailSettingModel();

        /// <summary>
        /// The validation message.
        /// </summary>
        private string ValidationMsg = "";

        /// <summary>
        /// The is clicked on cancel
        /// </summary>
        public bool IsClickedOnCancel = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="SOSWindow" /> class.
        /// </summary>
        public SOSWindow()
        {
            InitializeComponent();
            ApplicationConfig.LoadSetting();
            Setting = ApplicationConfig.SavedSetting ?? new SettingModel();
            // Unlike Setting, this gets no fallback and stays null when no mail setting is saved.
            MailSetting = ApplicationConfig.SavedMailSetting;
            this.DataContext = Setting;
            // This must follow the Setting assignment, since it reads IsGoogleAuthenticated.
            GoogleDriveButtonVisibility();
            this.lblTitle.Content = $"SOS Click for Microsoft {ApplicationConfig.ApplicationType}";
        }

        /// <summary>
        /// Sets the Google Drive buttons visibility.
        /// </summary>
        private void GoogleDriveButtonVisibility()
        {
            // With no Setting, the plain sign-in button shows, as when not authenticated.
            if (Setting != null)
            {
                if (Setting.IsGoogleAuthenticated)
                {
                    this.btnGoogledrive.Visibility = Visibility.Collapsed;
                    this.btnGoogledriveAuth.Visibility = Visibility.Visible;
                }
                else
                {
                    this.btnGoogledrive.Visibility = Visibility.Visible;
                    this.btnGoogledriveAuth.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.btnGoogledrive.Visibility = Visibility.Visible;
                this.btnGoogledriveAuth.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Handles the Click event of the Folder button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnPath1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = sender as Button;
                if (button != null)
                {
                    var number = "";

                    if (!string.IsNullOrEmpty(button.Name))
                    {
                        // All seven folder buttons share this handler and find their text box by
                        // name: "btnPath3" becomes "Path3", then FindName("txtPath3"). Renaming a
                        // button or its text box without the other breaks the pairing, and a
                        // missing match leaves everything unchanged.
                        number = button.Name.Replace("btn", "");
                    }
                    var dialog = new System.Windows.Forms.FolderBrowserDialog();
                    var result = dialog.ShowDialog();
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        // A name that matches a non-TextBox element throws here, and the catch
                        // below reports it.
                        var txt = (TextBox)this.FindName("txt" + number);
                        if (txt != null)
                        {
                            // Setting Text updates the bound Setting.PathN at once through the
                            // PropertyChanged binding.
                            txt.Text = dialog.SelectedPath;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles the Click event of the Save Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnSaveSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ValidDetails())
                {
                    // With auto save off the interval is cleared, so the stored setting never
                    // keeps an old value.
                    Setting.AutoSaveMinutes = Setting.IsAutoSave == false ? null : Setting.AutoSaveMinutes;
                    ApplicationConfig.SaveSetting(Setting, "MainSetting", Setting.IsSharedSetting);
                    // Later edits go to the instance ApplicationConfig now holds, not the one just
                    // saved.
                    this.DataContext = Setting = ApplicationConfig.SavedSetting;
                    this.IsClickedOnCancel = false;
                    MessageBox.Show("Settings saved successfully!");
                }
                else
                {
                    MessageBox.Show(ValidationMsg, "Error");
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Checks for validations and sets message if any.
        /// </summary>
        private bool ValidDetails()
        {
            try
            {
                // reset
                ValidationMsg = "";

                // Path 1 must be an existing folder on a fixed local drive. Path 2 is required
                // and, like the optional paths, may be a folder or an email address.
                if (Setting != null)
                {
                    // if path 1 not valid
                    if (string.IsNullOrEmpty(Setting.Path1) || string.IsNullOrWhiteSpace(Setting.Path1))
                    {
                        ValidationMsg += "Please enter 1st Path!\n";
                    }
                    else
                    {
                        // is directory not valid
                        if (!Directory.Exists(Setting.Path1))
                        {
                            ValidationMsg += "Please enter valid directory for Path 1!\n";
                        }
                        else
                        {
                            if (!IsLocalPath(Setting.Path1))
                            {
                                ValidationMsg += "1st Path should be local storage!\n";
                            }
                        }
                    }

                    // if path 2 not valid
                    if (string.IsNullOrEmpty(Setting.Path2) || string.IsNullOrWhiteSpace(Setting.Path2))
                    {
                        ValidationMsg += "Please enter 2nd Path!\n";
                    }
                    else
                    {
                        ValidationMsg += ValidatePaths(Setting.Path2, 2);
                    }

                    // Paths 3 to 7 are checked only when switched on and non-empty, so an enabled
                    // empty path passes. Whitespace-only text is not empty and fails both checks.
                    if (Setting.IsPath3Enabled && !string.IsNullOrEmpty(Setting.Path3))
                    {
                        ValidationMsg += ValidatePaths(Setting.Path3, 3);
                    }

                    if (Setting.IsPath4Enabled && !string.IsNullOrEmpty(Setting.Path4))
                    {
                        ValidationMsg += ValidatePaths(Setting.Path4, 4);
                    }

                    if (Setting.IsPath5Enabled && !string.IsNullOrEmpty(Setting.Path5))
                    {
                        ValidationMsg += ValidatePaths(Setting.Path5, 5);
                    }

                    if (Setting.IsPath6Enabled && !string.IsNullOrEmpty(Setting.Path6))
                    {
                        ValidationMsg += ValidatePaths(Setting.Path6, 6);
                    }

                    if (Setting.IsPath7Enabled && !string.IsNullOrEmpty(Setting.Path7))
                    {
                        ValidationMsg += ValidatePaths(Setting.Path7, 7);
                    }

                    // The interval is required only with auto save on. The NumericUpDown minimum
                    // keeps a set value at 1 or more.
                    if (Setting.IsAutoSave && !Setting.AutoSaveMinutes.HasValue)
                    {
                        ValidationMsg += "Please enter auto save interval!";
                    }

                    if (string.IsNullOrEmpty(ValidationMsg) || string.IsNullOrWhiteSpace(ValidationMsg))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    ValidationMsg = "Something went wrong!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                ValidationMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Handles the Click event of the GoogleDrive control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnGoogleDrive_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Setting.IsGoogleAuthenticated = GoogleAuthHelper.GoogleAuth();
                if (Setting.IsGoogleAuthenticated)
                {
                    MessageBox.Show("Google Drive authentication done!");
                    // This saves the whole Setting, including unsaved edits made in the window,
                    // and always with sharing off whatever the toggle shows.
                    ApplicationConfig.SaveSetting(Setting, "MainSetting", false);
                }
                GoogleDriveButtonVisibility();
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Validates the paths.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="num">The path count.</param>
        private string ValidatePaths(string path, int num)
        {
            try
            {
                // A value that parses as an email address is accepted with no directory check.
                // Anything else must be an existing folder.
                if (!ApplicationConfig.CheckForValidEmailAddress(path))
                {
                    // is directory not valid
                    if (!Directory.Exists(path))
                    {
                        return "Please either enter valid email address or directory for Path " + num + "!\n";
                    }
                }
                return "";
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                // The exception text becomes this path's validation message, so the save is
                // refused.
                return ex.Message;
            }
        }

        /// <summary>
        /// Determines whether [is local path] [the specified path].
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns> If path is local return true otherwise false. </returns>
        private bool IsLocalPath(string path)
        {
            try
            {
                // A leading slash or backslash, as in the UNC path "\\server\share", counts as
                // non-local without asking the drive. Otherwise "C:\Docs" gives the root "C:\",
                // and only a Fixed drive counts; removable, network and CD drives return false.
                if (!(path.StartsWith("/") || path.StartsWith("\\")))
                {
                    string root = Path.GetPathRoot(path);
                    DriveInfo drive = new DriveInfo(root);
                    return drive.DriveType == DriveType.Fixed;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any failure, such as a malformed path, counts as not local, so Path 1 is
                // rejected.
                ErrorLog.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Handles the Click event of the Cancel Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // This lets the caller tell a cancel apart from other ways the window closes.
            this.IsClickedOnCancel = true;
            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the BtnMailSetting control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnMailSetting_Click(object sender, RoutedEventArgs e)
        {
            var mailWindow = new MailSettings();
            mailWindow.ShowDialog();
        }

        /// <summary>
        /// Handles the Click event of the BtnUsbDevice control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnUsbDevice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // CurrentTextBox is set only by GotFocus on the Path 2 to 7 boxes, so USB and
                // Dropbox can never fill Path 1, which must be local. It keeps the last box that
                // had focus, even after focus moves to a button.
                if (this.CurrentTextBox != null)
                {
                    var devicesList = new List<DriveInfo>();
                    foreach (DriveInfo drive in DriveInfo.GetDrives())
                    {
                        // Only ready removable drives are offered, so an empty card-reader slot is
                        // skipped.
                        if (drive.IsReady && drive.DriveType == DriveType.Removable)
                        {
                            devicesList.Add(drive);
                        }
                    }

                    // if usb is connected
                    if (devicesList != null && devicesList.Count > 0)
                    {
                        var fullPath = "";

                        // if only one usb is connected
                        if (devicesList.Count == 1)
                        {
                            // With a single drive there is no prompt: "E:\" becomes "E:\SOS
                            // Click".
                            var drive = devicesList.FirstOrDefault().RootDirectory.FullName;
                            fullPath = Path.Combine(drive, "SOS Click");
                        }
                        else
                        {
                            // if multiple usb is connected
                            var usbWindow = new USBDeviceListWindow();
                            usbWindow.lvUsbList.ItemsSource = devicesList;
                            usbWindow.ShowDialog();
                            // Cancelling or choosing nothing leaves fullPath empty, so the text
                            // box stays unchanged.
                            if (!usbWindow.IsClickedOnCancel && usbWindow.lvUsbList.SelectedValue != null)
                            {
                                // get selected usb
                                var path = Convert.ToString(usbWindow.lvUsbList.SelectedValue);
                                fullPath = Path.Combine(path, "SOS Click");
                            }
                            else
                            {
                                fullPath = "";
                            }
                        }

                        if (!string.IsNullOrEmpty(fullPath))
                        {
                            // The folder is created now so that the Directory.Exists check in
                            // ValidatePaths passes on save.
                            if (!Directory.Exists(fullPath))
                            {
                                Directory.CreateDirectory(fullPath);
                            }
                            this.CurrentTextBox.Text = fullPath;
                        }
                    }
                    else
                    {
                        MessageBox.Show("No usb connected!");
                    }
                }
                else
                {
                    MessageBox.Show("Please select path to set!");
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles the Checked event of the ChkAutoSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ChkAutoSave_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!this.chkAutoSave.IsOn)
                {
                    this.txtAutoSaveMin.Value = null;
                    this.chkMail.IsOn = false;
                    this.chkKeepHistory.IsOn = false;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles the GotFocus event of the PathTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void PathTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                var textBox = sender as TextBox;
                if (textBox != null)
                {
                    this.CurrentTextBox = textBox;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles the Click event of the Dropbox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnDropbox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.CurrentTextBox != null)
                {
                    var file = "Dropbox\\info.json";
                    // The LocalAppData copy of info.json wins. The AppData copy is tried only when
                    // it is absent.
                    var info = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), file);
                    if (!File.Exists(info))
                    {
                        info = Path.Combine(Environment.GetEnvironmentVariable("AppData"), file);
                    }

                    if (!File.Exists(info))
                    {
                        MessageBox.Show("Dropbox could not be found!");
                        return;
                    }
                    // Takes the sixth double-quote-delimited piece of the JSON text and collapses
                    // the doubled backslashes left by JSON escaping. A file with fewer quotes
                    // throws an index exception, which the catch below reports.
                    this.CurrentTextBox.Text = JsonConvert.DeserializeObject(File.ReadAllText(info)).ToString().Split('\"')[5].Replace("\\\\", "\\");
                }
                else
                {
                    MessageBox.Show("Please select path to set!");
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles the Click event of the BtnAboutUs control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnAboutUs_Click(object sender, RoutedEventArgs e)
        {
            var aboutUsWindow = new AboutUsWindow();
            aboutUsWindow.ShowDialog();
        }

        /// <summary>
        /// Handles the Click event of the MenuRemovePermission control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void MenuRemovePermission_Click(object sender, RoutedEventArgs e)
        {
            // RemovePermission returning true means access is gone, so the flag becomes false. On
            // false the account stays marked authenticated and nothing is saved.
            this.Setting.IsGoogleAuthenticated = !GoogleAuthHelper.RemovePermission();
            if (!Setting.IsGoogleAuthenticated)
            {
                MessageBox.Show("Google Drive permission removed!");
                // As with authentication, this also stores any unsaved edits and always with
                // sharing off.
                ApplicationConfig.SaveSetting(Setting, "MainSetting", false);
            }
            GoogleDriveButtonVisibility();
        }

        /// <summary>
        /// Handles the Click event of the BtnHelp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnHelp_Click(object sender, RoutedEventArgs e)
        {
            var help = new HelpWindow();
            // Help opens modeless, unlike the other windows, so this window stays usable beside
            // it.
            help.Show();
        }
    }
}
