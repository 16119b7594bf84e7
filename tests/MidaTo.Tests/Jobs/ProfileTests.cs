/*
 * Drives the profile page of the signed-in demo user and checks what reaches the test server:
 * /User for the profile and /UserPassword/UpdatePassword for a password. Each test opens the page
 * through OpenProfile, types over fields and taps Save. The refused cases check that a dialog text
 * appears and that nothing was stored. The last test checks a password change by signing in over
 * HTTP with the new password, outside the app.
 */
namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Linq;
    using System.Net.Http;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// My profile (user menu, item 10100): the profile page shows what the server holds for the signed-in
    /// user, and an edit is saved to the server. Then the rule the save rests on: a profile needs a name and
    /// a valid e-mail address.
    /// </summary>
    [Collection("Device")]
    public sealed class ProfileTests : MenuJobTests
    {
        [Fact]
        public void AnEditedProfileIsStoredByTheServerAndShownAgain()
        {
            using (var app = SignedIn())
            {
                OpenProfile(app);
                var page = app.Screen();
                Assert.Contains("#Name_Edit \"Demo User\"", page);
                Assert.Contains("#Email_Edit \"demo@demo-company.example\"", page);
                // The regex allows two tokens between the spinner id and the text view, so English
                // must be the row shown inside the language spinner, not any other text on the
                // page.
                Assert.Matches("#Language_Dropdown_Spinner\\s+\\S+\\s+\\S+ #simpleTextView \"English\"", page);
                // Opening the country spinner lists its choices with dialling codes. Back closes
                // it without changing the choice.
                app.Execute("tap Country_Dropdown_Spinner");
                Assert.Contains("\"Sweden (+46)\"", app.Screen());
                app.Execute("back");

                app.Execute("type Name_Edit Dana Demo");
                app.Execute("type Mobile_Edit 98765432");
                app.Execute("tap SaveButton");

                // One save sends one profile. The e-mail, which was not typed, is expected
                // unchanged from what the page loaded.
                var profile = Server.Stored("/User").OfType<JsonObject>().Single();
                Assert.Equal("Dana Demo", profile["Name"].ToString());
                Assert.Equal("98765432", profile["PhoneNumber"].ToString());
                Assert.Equal("demo@demo-company.example", profile["Email"].ToString());

                OpenProfile(app);
                Assert.Contains("#Name_Edit \"Dana Demo\"", app.Screen());
                Assert.Contains("#Mobile_Edit \"98765432\"", app.Screen());
            }
        }

        [Fact]
        public void AProfileWithoutNameOrWithABadEmailIsNotSent()
        {
            using (var app = SignedIn())
            {
                OpenProfile(app);

                // The name is typed over with whitespace only, which the page refuses with
                // CannotBeEmpty filled with the localized Name.
                app.Execute("type Name_Edit  ");
                app.Execute("tap SaveButton");
                Assert.Contains("\"" + string.Format(AppOnDevice.Text("CannotBeEmpty"), AppOnDevice.Text("Name")) + "\"", app.Screen());

                app.Execute("type Name_Edit Demo User");
                // With the name restored, demo@localhost is expected to be refused as not a valid
                // e-mail address.
                app.Execute("type Email_Edit demo@localhost");
                app.Execute("tap SaveButton");
                Assert.Contains("\"" + string.Format(AppOnDevice.Text("DoesNotSeemToBeValid"), AppOnDevice.Text("Email")) + "\"", app.Screen());

                // Neither refused save reaches /User.
                Assert.Null(Server.Stored("/User"));
            }
        }

        [Fact]
        public void ANewPasswordUnlikeItsRepetitionStopsTheWholeSave()
        {
            using (var app = SignedIn())
            {
                OpenProfile(app);

                app.Execute("type Name_Edit Dana Demo");
                app.Execute("type OldPassword_Edit demo123");
                app.Execute("type NewPassword_Edit Summer2026x");
                app.Execute("type ConfirmNewPassword_Edit Winter2026x");
                app.Execute("tap SaveButton");

                // The mismatch is reported before anything is sent, so the name change typed with
                // it is held back too.
                Assert.Contains("\"" + AppOnDevice.Text("PasswordsDoNotMatch") + "\"", app.Screen());
                app.Execute("tap button1");

                // A repetition that differs only in letter case is no match either.
                app.Execute("type ConfirmNewPassword_Edit summer2026x");
                app.Execute("tap SaveButton");

                Assert.Contains("\"" + AppOnDevice.Text("PasswordsDoNotMatch") + "\"", app.Screen());
                // Nothing is sent to either endpoint, because the profile and the password are
                // stopped together.
                Assert.Null(Server.Stored("/UserPassword/UpdatePassword"));
                Assert.Null(Server.Stored("/User"));
            }
        }

        [Fact]
        public async Task ANewPasswordIsKeptByTheServerForTheNextLogIn()
        {
            using (var app = SignedIn())
            {
                OpenProfile(app);

                app.Execute("type OldPassword_Edit demo123");
                app.Execute("type NewPassword_Edit Summer2026x");
                app.Execute("type ConfirmNewPassword_Edit Summer2026x");
                app.Execute("tap SaveButton");

                // The save is only checked not to land on the app's error activity. The real check
                // is the login that follows.
                Assert.DoesNotContain("ExceptionHandlerActivity", app.Activity());
                // This plain client carries no token. /Authorize must accept demo with the new
                // password, which only holds if the server stored it.
                using (var http = new HttpClient { BaseAddress = new Uri(Server.Url) })
                {
                    var login = await http.PostAsync("/Authorize", Json(new JsonObject { ["Username"] = "demo", ["Password"] = "Summer2026x" }));
                    Assert.True(login.IsSuccessStatusCode);
                }
            }
        }

        /// <summary>
        /// Opens the user menu and its first item, My profile.
        /// </summary>
        private static void OpenProfile(AppOnDevice app)
        {
            app.Execute("tap profile_sector");
            app.Execute("tap userMenu 0");
            // The header confirms that the profile page opened before any field is read or typed.
            Assert.Contains("#User_Profile_Page_Header", app.Screen());
        }
    }
}
