/*
 * Authorizes the add-in with Google Drive through OAuth and uploads or replaces backup files
 * there. GoogleAuth reads the client secrets from credentials.json under
 * GoogleCredential\<ApplicationType> and caches the tokens next to it. It stores the result in the
 * shared Credential field, which UpdateFile and RemovePermission depend on. UpdateFile finds a
 * Drive file by name and replaces its content, or falls back to UploadFile to create a new one.
 * The calls block on the async Google APIs with .Result, and most errors are logged, shown in a
 * message box and turned into null or false.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using Microsoft.Win32;
using SOSClickForOffice.Common.ErrorLogger;
using File = Google.Apis.Drive.v3.Data.File;

namespace SOSClickForOffice.Common.Helper
{
    public static class GoogleAuthHelper
    {
        private static string[] Scopes = { DriveService.Scope.Drive, DriveService.Scope.DriveFile };
        public static BackgroundWorker backgroundWorker = new BackgroundWorker();
        public static UserCredential Credential;
        /// <summary>
        /// Resolves to LocalApplicationData\SOSClick\GoogleCredential.
        /// </summary>
        public static string DirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationConfig.ApplicationName, "GoogleCredential");
        /// <summary>
        /// Built once when the type is initialized, so ApplicationType must already be set when
        /// GoogleAuthHelper is first used; later changes to ApplicationType are not picked up.
        /// </summary>
        public static string CredentialFilePath = Path.Combine(DirectoryPath, ApplicationConfig.ApplicationType, "credentials.json");
        public static bool GoogleAuth()
        {
            try
            {
                var cancelTokenSource = new CancellationTokenSource();
                // If the user has not finished the browser consent within 30 seconds,
                // AuthorizeAsync is cancelled, and .Result surfaces this as an AggregateException.
                cancelTokenSource.CancelAfter(TimeSpan.FromSeconds(30));
                var cancelToken = cancelTokenSource.Token; 
                // FileMode.Open throws FileNotFoundException when credentials.json is absent. This
                // is not an AggregateException, so its own message is shown.
                using (var stream =
                    new FileStream(CredentialFilePath, FileMode.Open, FileAccess.ReadWrite))
                {
                    // With fullPath true, credPath is used as a folder path, even though it ends
                    // in ".json". The tokens are cached there under Environment.UserName, so later
                    // runs can skip the browser.
                    string credPath = Path.Combine(DirectoryPath, ApplicationConfig.ApplicationType, "token.json");
                    Credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
                        GoogleClientSecrets.Load(stream).Secrets,
                        Scopes,
                        Environment.UserName,
                        cancelToken,
                        new FileDataStore(credPath, true)
                        ).Result;
                }
                // Forces a new access token; the result of that refresh is what this method
                // returns.
                return Credential.RefreshTokenAsync(CancellationToken.None).Result;
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                // The exact-type check matches whatever .Result wraps, so a timeout and any other
                // failure inside the Google calls both show the cancellation text.
                if (ex.GetType() == typeof(System.AggregateException))
                {
                    MessageBox.Show("Authorization was cancelled!");
                }
                else
                {
                    MessageBox.Show(ex.Message);
                }
                return false;
            }
        }
        public static bool RemovePermission()
        {
            try
            {
                if (Credential == null)
                {
                    // May open the browser for consent; when authorization fails, Credential stays
                    // null and the method returns false.
                    GoogleAuth();
                }
                if (Credential != null)
                {
                    // The revoke task is not awaited, so true reports that the request was issued,
                    // not its outcome.
                    Credential.RevokeTokenAsync(CancellationToken.None);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the metadata of the created Drive file, or null when the local file does not
        /// exist or the upload fails.
        /// </summary>
        public static File UploadFile(DriveService service, string _uploadFile, string _parent, string _descrp = "Backup of document")
        {
            try
            {
                if (System.IO.File.Exists(_uploadFile))
                {
                    File body = new File();
                    body.Name = Path.GetFileName(_uploadFile);
                    body.Description = _descrp;
                    body.MimeType = GetMimeType(_uploadFile);
                    // The file is read whole into memory, so the upload does not keep it open.
                    byte[] byteArray = System.IO.File.ReadAllBytes(_uploadFile);
                    MemoryStream stream = new MemoryStream(byteArray);

                    try
                    {
                        FilesResource.CreateMediaUpload request = service.Files.Create(body, stream, GetMimeType(_uploadFile));
                        request.SupportsTeamDrives = true;
                        request.Upload();
                        // ResponseBody stays null when the upload did not complete.
                        return request.ResponseBody;
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.LogError(ex);
                        MessageBox.Show(ex.Message);
                        return null;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
                return null;
            }
        }
        public static File UpdateFile(string filename, string filePath)
        {
            // Without a Credential from GoogleAuth, nothing is sent and null is returned.
            if (Credential != null)
            {
                String fileId = "";
                DriveService service = new DriveService(new BaseClientService.Initializer()
                {
                    HttpClientInitializer = Credential,
                    ApplicationName = ApplicationConfig.ApplicationName,
                });
                try
                {
                    File body = new File();
                    body.Name = filename;

                    // Backslashes are escaped before quotes, so the backslashes added for quotes
                    // are not doubled again; for example, it's.docx becomes it\'s.docx. A null
                    // name searches for an empty name.
                    string escapedName = (filename ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
                    string query = "mimeType!='application/vnd.google-apps.folder' and trashed = false and name = '" + escapedName + "'";
                    var request = service.Files.List();
                    request.Q = query;
                    request.Fields = "files(id, name)";
                    var files = request.Execute();
                    // Only a single exact match is updated; zero or several matches lead to a new
                    // upload instead.
                    if (files.Files.Count == 1)
                    {
                        fileId = files.Files[0].Id;
                        // FileShare.ReadWrite lets the file be read while another handle still has
                        // it open for writing.
                        using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            var updateReq = service.Files.Update(body, fileId, fs, GetMimeType(filename));
                            updateReq.Upload();
                            return updateReq.ResponseBody;
                        }
                    }
                    else
                    {
                        UploadFile(service, filePath, "", "Backup of document");
                        // Returns the local body, which holds only Name, rather than the uploaded
                        // file's metadata.
                        return body;
                    }

                }
                catch (Exception ex)
                {
                    // The type is compared exactly, so only a plain IOException is logged
                    // silently; subclasses such as FileNotFoundException also get a message box.
                    if (ex.GetType() == typeof(System.IO.IOException))
                    {
                        ErrorLog.LogError(ex);
                        return null;
                    }
                    else
                    {
                        ErrorLog.LogError(ex);
                        MessageBox.Show(ex.Message);
                        return null;
                    }

                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Reads the "Content Type" value under HKEY_CLASSES_ROOT\&lt;extension&gt;; for example,
        /// ".DOCX" is lowered to ".docx" before the lookup. A missing key or value leaves
        /// "application/unknown", and a null name fails at ToLower and also gives
        /// "application/unknown".
        /// </summary>
        private static string GetMimeType(string fileName)
        {
            string mimeType = "application/unknown";
            try
            {
                string ext = Path.GetExtension(fileName).ToLower();
                using (RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(ext))
                    if (regKey != null && regKey.GetValue("Content Type") != null)
                        mimeType = regKey.GetValue("Content Type").ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
            }

            return mimeType;
        }
    }
}
