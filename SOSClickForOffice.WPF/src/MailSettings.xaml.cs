using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using SOSClickForOffice.Common;
using SOSClickForOffice.Common.ErrorLogger;
using SOSClickForOffice.Common.Helper;

namespace SOSClickForOffice.WPF
{
    /// <summary>
    /// Interaction logic for MailSettings.xaml
    /// </summary>
    public partial class MailSettings : MetroWindow
    {
        /// <summary>
        /// The mail setting
        /// </summary>
        public MailSettingModel MailSetting = new MailSettingModel();

        /// <summary>
        /// The validation message.
        /// </summary>
        public string ValidationMsg = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="MailSettings"/> class.
        /// </summary>
        public MailSettings()
        {
            InitializeComponent();
            ApplicationConfig.LoadSetting();
            // Falls back to an empty model when nothing is saved, so the bindings and handlers
            // start with a non-null object.
            MailSetting = ApplicationConfig.SavedMailSetting ?? new MailSettingModel();
            this.DataContext = MailSetting;
        }

        /// <summary>
        /// Handles the Click event of the Save Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MailSetting != null)
                {
                    if (ValidDetails())
                    {
                        ApplicationConfig.SaveSetting(MailSetting, "MailSetting", false);
                        MessageBox.Show("Mail Settings saved successfully!");
                        // After saving, the window edits the instance ApplicationConfig now holds
                        // rather than the one just passed in.
                        this.DataContext = MailSetting = ApplicationConfig.SavedMailSetting;
                    }
                    else
                    {
                        MessageBox.Show(ValidationMsg, "Error");
                    }
                }
                else
                {
                    MessageBox.Show("Something went wrong!");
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
                this.ValidationMsg = "";

                if (string.IsNullOrEmpty(MailSetting.SMTPServer))
                {
                    this.ValidationMsg += "Please enter SMTP server!\n";
                }
                if (string.IsNullOrEmpty(MailSetting.From))
                {
                    this.ValidationMsg += "Please enter From email address!\n";
                }
                else
                {
                    // The format is checked only for a non-empty value, so this field adds at most
                    // one message.
                    if (!this.CheckForValidEmailAddress(MailSetting.From))
                    {
                        this.ValidationMsg += "Please enter valid From email address!\n";
                    }
                }
                // Email and Password are required only when authentication is on. Otherwise
                // whatever they hold is saved unchecked.
                if (MailSetting.AuthenticationRequired)
                {
                    if (string.IsNullOrEmpty(MailSetting.Email))
                    {
                        this.ValidationMsg += "Please enter Email!\n";
                    }
                    else
                    {
                        if (!this.CheckForValidEmailAddress(MailSetting.Email))
                        {
                            this.ValidationMsg += "Please enter valid Email!\n";
                        }
                    }
                    if (string.IsNullOrEmpty(MailSetting.Password))
                    {
                        ValidationMsg += "Please enter Password!\n";
                    }
                }

                // Every message is non-blank and ends in a newline, so any failed check makes this
                // false.
                if (string.IsNullOrEmpty(this.ValidationMsg) || string.IsNullOrWhiteSpace(this.ValidationMsg))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                // A failure inside validation is reported as the message and counts as invalid.
                ValidationMsg = ex.Message;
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
            this.Close();
        }

        /// <summary>
        /// Check the given value is email address or not.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns>If valid email return true otherwise false.</returns>
        private bool CheckForValidEmailAddress(string emailAddress)
        {
            try
            {
                var emailObj = new System.Net.Mail.MailAddress(emailAddress);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Handles the PasswordChanged event of the PasswordBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MailSetting != null)
                {
                    var passBox = sender as PasswordBox;
                    if (passBox != null)
                    {
                        // PasswordBox.Password cannot be data-bound in WPF, so this handler is the
                        // only way a typed password reaches the model. If the user never types,
                        // the saved password stays in MailSetting even though the box shows empty.
                        MailSetting.Password = passBox.Password;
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
        /// Handles the Click event of the TestMail control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnTestMail_Click(object sender, RoutedEventArgs e)
        {
            // The test sends with the values now in the window, which need not be saved yet. It
            // uses the same validation as Save.
            if (MailSetting != null && ValidDetails())
            {
                var isMailSend = MailHelper.SendTestMail(MailSetting);
                var message = isMailSend ? "Mail is configured!" : "Mail is not configured properly! Please check mail configuration";
                MessageBox.Show(message);
            }
            else
            {
                MessageBox.Show("Please provide valid details!");
            }
        }
    }
}
