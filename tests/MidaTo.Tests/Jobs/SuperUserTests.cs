/*
 * Drives the app on a device through the super-user screen of the user menu and checks the outcome
 * on the test backend and on the profile screen. Each test signs in, acts through tap and type
 * commands aimed at view ids, and reads the rendered screen text. One test starts a second backend
 * with its own storage folder, so the server address the app keeps can be told apart from the
 * shared one. The collection attribute groups these tests with the others that share the device,
 * so xUnit does not run them in parallel.
 */
namespace MidaTo.Tests.Jobs
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using MidaTo.Backend;
    using Xunit;

    /// <summary>
    /// Super-user (user menu): a super-user acts as another user of the company and switches back to itself;
    /// a user name the server refuses shows its message and changes nothing. Its server section keeps only an
    /// address where the super-user can sign in, and the session made there is the one used. Only a super-user is
    /// offered it.
    /// </summary>
    [Collection("Device")]
    public sealed class SuperUserTests : MenuJobTests
    {
        [Fact]
        public void ASuperUserActsAsAnotherUserAndComesBack()
        {
            using (var app = SignedIn(user: "boss", password: "Boss-2026x"))
            {
                OpenUserMenuItem(app, "Super user");
                // Before acting as anyone, the button to switch back is absent.
                Assert.False(app.Shows("switchToSuperButton"));
                app.Execute("tap logInAsButton");
                app.Execute("tap button1");
                // No user name has been typed yet, so the request is refused and the server's
                // message is shown in a dialog.
                Assert.Contains("\"You cannot sign in as this user.\"", app.Screen());
                app.Execute("tap button1");

                app.Execute("type usernameEditText demo");
                app.Execute("tap logInAsButton");
                app.Execute("tap button1");
                // The server records demo as signed in, and the profile shows demo's name, so the
                // app's session really changed.
                Assert.Contains("demo", Server.SignedInUsers);
                Assert.Contains("#Name_Edit \"Demo User\"", Profile(app));

                OpenUserMenuItem(app, "Super user");
                app.Execute("tap switchToSuperButton");
                app.Execute("tap button1");
                Assert.Contains("#Name_Edit \"Bo Boss\"", Profile(app));
            }
        }

        [Fact]
        public async Task TheServerSectionKeepsOnlyAServerThatSignsIn()
        {
            // Reads the same data folder as the shared server but stores into its own folder next
            // to the device folder, so its Url differs from Server.Url.
            var other = new BackendServer(Path.Combine(AppContext.BaseDirectory, "data"), Path.Combine(DeviceFolder, "..", "other-backend"));
            await other.StartAsync(0);
            try
            {
                using (var app = SignedIn(user: "boss", password: "Boss-2026x"))
                {
                    OpenUserMenuItem(app, "Super user");
                    app.Execute("tap serverSection");
                    // Nothing answers at this address, so signing in fails with an Error dialog
                    // and cancelling leaves the setting unchanged.
                    app.Execute("type mainUrlEditText/midatoedittext_value http://127.0.0.1:9");
                    app.Execute("tap saveButton");
                    app.Execute("type usernameEditText boss");
                    app.Execute("type passwordEditText Boss-2026x");
                    app.Execute("tap okButton");
                    Assert.Contains("#title \"Error\"", app.Screen());
                    app.Execute("tap button1");
                    app.Execute("tap cancelButton");

                    app.Execute("tap serversDropDown");
                    app.Execute("tap list " + Row(app, "list", "Backend replacement"));
                    app.Execute("tap saveButton");
                    app.Execute("type usernameEditText boss");
                    app.Execute("type passwordEditText Boss-2026x");
                    app.Execute("tap okButton");
                    // Only the address where sign-in succeeded is kept, not the unreachable one
                    // typed earlier.
                    Assert.Contains("#mobileApiTextView \"" + Server.Url + "\"", app.Screen());

                    app.Execute("tap serverSection");
                    app.Execute("type mainUrlEditText/midatoedittext_value " + other.Url);
                    app.Execute("tap saveButton");
                    app.Execute("type usernameEditText boss");
                    app.Execute("type passwordEditText Boss-2026x");
                    app.Execute("tap okButton");
                    // After signing in on the second server, the same user is active and the
                    // screen shows that server's address.
                    Assert.Contains("#Name_Edit \"Bo Boss\"", Profile(app));
                    OpenUserMenuItem(app, "Super user");
                    Assert.Contains("#mobileApiTextView \"" + other.Url + "\"", app.Screen());
                }
            }
            finally
            {
                // Stops the second backend even when an assertion above fails.
                await other.StopAsync();
            }
        }

        [Fact]
        public void OnlyASuperUserIsOfferedIt()
        {
            // The default user is not a super-user, so the item is never listed.
            using (var app = SignedIn())
            {
                app.Execute("tap profile_sector");
                Assert.Contains("\"My profile\"", app.Screen());
                Assert.DoesNotContain("\"Super user\"", app.Screen());
            }
        }

        /// <summary>
        /// Opens My profile and answers its screen.
        /// </summary>
        private static string Profile(AppOnDevice app)
        {
            // Navigates again on every call, so the text returned belongs to whichever user is
            // active at that moment.
            OpenUserMenuItem(app, "My profile");
            return app.Screen();
        }
    }
}
