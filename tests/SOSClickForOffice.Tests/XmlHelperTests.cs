/*
 * Tests XmlHelper round trips of SettingModel and MailSettingModel, and
 * ApplicationConfig.CheckForValidEmailAddress. The SettingModel round trip runs with
 * AutoSaveMinutes both null and 15, so the nullable value is checked as absent and as present. The
 * mail test checks that the saved XML lacks the plain password yet still loads it back.
 */
using SOSClickForOffice.Common;
using SOSClickForOffice.Common.Helper;
using Xunit;

namespace SOSClickForOffice.Tests
{
    public class XmlHelperTests
    {
        [Theory]
        [InlineData(null)]
        [InlineData(15)]
        public void SettingModelRoundTripsWithoutDeclarationOrNamespaces(int? autoSaveMinutes)
        {
            var setting = new SettingModel
            {
                Path1 = @"C:\Backup",
                Path2 = "backup@example.com",
                IsAutoSave = autoSaveMinutes.HasValue,
                AutoSaveMinutes = autoSaveMinutes,
                KeepHistory = true,
                IsPath3Enabled = true,
                IsSharedSetting = true
            };

            string xml = XmlHelper.ToXml(setting);
            var loaded = XmlHelper.FromXml<SettingModel>(xml);

            // The root element carries no declaration and no xsi or xsd attributes.
            Assert.Equal("<SettingModel>", xml.Split('\n')[0].Trim());
            Assert.Equal(setting.Path1, loaded.Path1);
            Assert.Equal(setting.Path2, loaded.Path2);
            // Path3 was never set, so it must come back null.
            Assert.Null(loaded.Path3);
            Assert.Equal(autoSaveMinutes, loaded.AutoSaveMinutes);
            Assert.Equal(autoSaveMinutes.HasValue, loaded.IsAutoSave);
            Assert.True(loaded.KeepHistory && loaded.IsPath3Enabled && loaded.IsSharedSetting);
            // Flags left at their default false must still be false after the round trip.
            Assert.False(loaded.IsAutoSaveForMail || loaded.IsPath4Enabled || loaded.IsGoogleAuthenticated);
        }

        [Theory]
        [InlineData("backup@example.com", true)]
        [InlineData("backup@localhost", false)]
        [InlineData(@"D:\Backup", false)]
        [InlineData("", false)]
        public void CheckForValidEmailAddress(string value, bool expected)
        {
            // Only the example.com address is expected to pass; the localhost address, the file
            // path and the empty string are expected to fail.
            Assert.Equal(expected, ApplicationConfig.CheckForValidEmailAddress(value));
        }

        [Fact]
        public void MailSettingModelSavesThePasswordEncryptedAndReadsAPlainOne()
        {
            string xml = XmlHelper.ToXml(new MailSettingModel { Password = "secret" });

            // This checks only that the plain password text is absent, not how it is stored.
            Assert.DoesNotContain("secret", xml);
            Assert.Equal("secret", XmlHelper.FromXml<MailSettingModel>(xml).Password);
            // A file saved before the password was encrypted still loads.
            Assert.Equal("password", XmlHelper.FromXml<MailSettingModel>("<MailSettingModel><Password>password</Password></MailSettingModel>").Password);
        }
    }
}
