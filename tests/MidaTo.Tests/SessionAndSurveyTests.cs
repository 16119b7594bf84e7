/*
 * Tests for the user kept in the preferences and for the survey service. Storing the user must
 * leave out its token. When the main copy under "UserObj" is damaged, reading the user must fall
 * back to "BACKUP_UserObj" and leave the backup as it was. The survey test only calls the service
 * in the app's order and passes if none of the calls throws.
 */
namespace MidaTo.Tests
{
    using System;
    using MidaTo.Android.Services;
    using MidaTo.Shared;
    using MidaTo.Shared.Models.UserObject;
    using MidaTo.Shared.ViewModels;
    using Xunit;

    /// <summary>
    /// The signed-in user kept in the preferences (without the token, with a backup that a
    /// damaged copy falls back to), and the survey SDK's binding called the way the app calls it.
    /// </summary>
    [Collection("Device")]
    public class SessionAndSurveyTests
    {
        public SessionAndSurveyTests()
        {
            TestDevice.Prepare();
            // Makes sure the SyncViewModel singleton exists before each test runs.
            _ = SyncViewModel.Instance;
        }

        [Fact]
        public void TheStoredUserLeavesTheTokenOutAndADamagedCopyFallsBackToTheBackup()
        {
            Settings.Instance.UserObject = new UserObject
            {
                Token = "secret-token",
                User = new User { Id = Guid.NewGuid(), Name = "Kari", Role = 2 },
                Company = new Company { Options = new Options { General = new General() } },
            };
            // The stored text is the serialized user, and the token must not appear in it.
            string stored = Settings.Instance.GetValue("UserObj", string.Empty);
            Assert.DoesNotContain("secret-token", stored);

            Settings.Instance.UserObject = null;
            // A cut-off JSON object in the main key and a good copy in the backup key make the
            // read fall back.
            Settings.Instance.SetValue("UserObj", "{\"User\":");
            Settings.Instance.SetValue("BACKUP_UserObj", stored);

            Assert.Equal("Kari", Settings.Instance.UserObject.User.Name);
            Assert.Equal(stored, Settings.Instance.GetValue("BACKUP_UserObj", string.Empty));
        }

        [Fact]
        public void TheSurveyServiceCallsTheBindingWithoutError()
        {
            var survey = new SurveyService();

            // A null context and, later, a null activity are passed; the test only requires that
            // no exception is thrown.
            survey.Init(null, "client", "account");
            survey.CustomizeThankYouPage();
            survey.PrepareSurvey("nb", "kari@firma.no");
            survey.AllowShowing(null);
        }
    }
}
