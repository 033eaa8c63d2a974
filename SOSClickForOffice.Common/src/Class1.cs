/*
 * Defines the two XML-serialized models that ApplicationConfig reads and writes: the mail server
 * options and the main add-in options. Each public property becomes an element of the same name.
 * Password is the exception: it stays out of the XML and is stored through ProtectedPassword.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace SOSClickForOffice.Common
{
    public class Class1
    {

    }

    public class MailSettingModel
    {
        public string SMTPServer { get; set; }
        public string From { get; set; }
        public bool IsSecureConnection { get; set; }
        public bool AuthenticationRequired { get; set; }
        /// <summary>
        /// Nullable, so a port that was never set can be told apart from zero.
        /// </summary>
        public int? Port { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Keeps the plain text out of the file; the value is written and read through
        /// ProtectedPassword.
        /// </summary>
        [XmlIgnore]
        public string Password { get; set; }
        /// <summary>
        /// Saved as the Password element, encrypted for the current Windows user, so that the
        /// other editors of the same user can read the shared copy. A password saved in plain
        /// text before is read as it is.
        /// </summary>
        [XmlElement("Password")]
        public string ProtectedPassword
        {
            // The password goes to UTF-8 bytes, is encrypted with DPAPI for the current user
            // without extra entropy, and is then Base64-encoded. A null password stays null, so no
            // Password element is written.
            get { return Password == null ? null : Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(Password), null, DataProtectionScope.CurrentUser)); }
            set
            {
                // The value is Base64-decoded and then decrypted. Text that is not Base64 raises
                // FormatException, and data that this user cannot decrypt raises
                // CryptographicException. In either case the raw text is kept as Password.
                try { Password = value == null ? null : Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser)); }
                catch (Exception ex) when (ex is FormatException || ex is CryptographicException) { Password = value; }
            }
        }
    }
    public class SettingModel
    {
        public string Path1 { get; set; }
        public string Path2 { get; set; }
        public string Path3 { get; set; }
        public string Path4 { get; set; }
        public string Path5 { get; set; }
        public string Path6 { get; set; }
        public string Path7 { get; set; }
        public bool IsAutoSave { get; set; }
        /// <summary>
        /// Nullable, so a missing element deserializes to null rather than zero.
        /// </summary>
        public int? AutoSaveMinutes { get; set; }
        public bool KeepHistory { get; set; }
        public bool IsAutoSaveForMail { get; set; }
        public bool IsPath3Enabled { get; set; }
        public bool IsPath4Enabled { get; set; }
        public bool IsPath5Enabled { get; set; }
        public bool IsPath6Enabled { get; set; }
        public bool IsPath7Enabled { get; set; }
        /// <summary>
        /// SaveBasedOnType sets both of these flags when it copies settings into another editor's
        /// folder.
        /// </summary>
        public bool IsGoogleAuthenticated { get; set; }
        public bool IsSharedSetting { get; set; }

    }
}
