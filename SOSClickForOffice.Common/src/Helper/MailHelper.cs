/*
 * Sends a document or a test message over SMTP. SendMail reads ApplicationConfig.SavedMailSetting,
 * so LoadSetting or SaveSetting must have filled it first. SendTestMail takes its settings as an
 * argument, so settings can be tried before they are saved. Both methods configure the SmtpClient
 * the same way: the given port or 25, Windows credentials unless authentication is required, and
 * SSL from IsSecureConnection.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Windows;
using SOSClickForOffice.Common.ErrorLogger;

namespace SOSClickForOffice.Common.Helper
{
    public static class MailHelper
    {
        /// <summary>
        /// path is the recipient address. The document is copied to the temp folder and attached
        /// from memory, so the copy can be deleted in finally. A failed copy throws to the caller
        /// before the try.
        /// </summary>
        public static void SendMail(string docName, bool isMetadataforMail, string originalPath, string path)
        {
            // A null model makes the From line below throw inside the try, so it is logged and
            // shown, and the temp copy is still deleted.
            MailSettingModel model = ApplicationConfig.SavedMailSetting;
            // The temp name is docName itself, so a second send of the same name overwrites the
            // earlier copy.
            string currentPath = Path.Combine(Path.GetTempPath(), docName);
            File.Copy(originalPath, currentPath, true);
            try
            {
                Byte[] byteArray = File.ReadAllBytes(currentPath);

                string attachmentName = docName;
                if (isMetadataforMail)
                {
                    // For example, report.docx becomes report_DD_MM_YYYY_HH_mm_ss.docx, with a
                    // 24-hour HH.
                    attachmentName = Path.GetFileNameWithoutExtension(originalPath) + "_" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + Path.GetExtension(originalPath);
                }
                using (MailMessage mailMessage = new MailMessage())
                {
                    mailMessage.From = new MailAddress(model.From);
                    // A malformed recipient throws a FormatException here, which the catch below
                    // logs and shows.
                    mailMessage.To.Add(path);
                    // The subject uses docName, not the timestamped attachment name.
                    mailMessage.Subject = "SOS Click - " + docName;
                    System.Net.Mail.Attachment attachment = new System.Net.Mail.Attachment(new MemoryStream(byteArray), attachmentName);
                    mailMessage.Attachments.Add(attachment);
                    using (SmtpClient smtp = new SmtpClient())
                    {
                        smtp.Host = model.SMTPServer;
                        smtp.Port = model.Port.HasValue ? model.Port.Value : 25;
                        // Without required authentication, the current Windows credentials are
                        // used.
                        smtp.UseDefaultCredentials = !model.AuthenticationRequired;
                        if (!smtp.UseDefaultCredentials)
                            smtp.Credentials = new NetworkCredential(model.Email, model.Password);
                        smtp.EnableSsl = model.IsSecureConnection;
                        smtp.Send(mailMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // Runs after both success and failure. An exception from Delete is not caught here
                // and reaches the caller.
                File.Delete(currentPath);
            }
        }

        /// <summary>
        /// Sends to the From address itself. Any failure is logged, not shown, and returns false.
        /// </summary>
        public static bool SendTestMail(MailSettingModel mailSetting)
        {
            try
            {
                using (MailMessage mailMessage = new MailMessage())
                {
                    mailMessage.From = new MailAddress(mailSetting.From);
                    mailMessage.To.Add(mailSetting.From);
                    mailMessage.Subject = "SOS Click - Test mail";
                    using (SmtpClient smtp = new SmtpClient())
                    {
                        // Only the test mail has a body; SendMail sends an empty one.
                        mailMessage.Body = "This is test mail!";
                        smtp.Host = mailSetting.SMTPServer;
                        smtp.Port = mailSetting.Port.HasValue ? mailSetting.Port.Value : 25;
                        smtp.UseDefaultCredentials = !mailSetting.AuthenticationRequired;
                        if (!smtp.UseDefaultCredentials)
                            smtp.Credentials = new NetworkCredential(mailSetting.Email, mailSetting.Password);
                        smtp.EnableSsl = mailSetting.IsSecureConnection;
                        smtp.Send(mailMessage);
                        // True means only that Send returned without throwing; the message may
                        // still not be delivered.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                return false;
            }
        }
    }
}
