namespace MidaTo.Tests.Jobs
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using MidaTo.Backend;
    using Xunit;

    /// <summary>
    /// My profile (user menu, item 10100): the profile page shows what the server holds for the signed-in
    /// user, and an edit is saved to the server. Then the rule the save rests on: a profile needs a name and
    /// a valid e-mail address.
    /// </summary>
    [Collection("Device")]
    public sealed class ProfileTests : IAsyncLifetime
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "midato-profile-" + Guid.NewGuid().ToString("N"));
        private BackendServer server;

        public async Task InitializeAsync()
        {
            server = new BackendServer(Path.Combine(AppContext.BaseDirectory, "data"), Path.Combine(folder, "backend"));
            await server.StartAsync(0);
        }

        public async Task DisposeAsync()
        {
            await server.StopAsync();
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void AnEditedProfileIsStoredByTheServerAndShownAgain()
        {
            using (var app = SignedIn())
            {
                OpenProfile(app);
                var page = app.Screen();
                Assert.Contains("#Name_Edit \"Demo User\"", page);
                Assert.Contains("#Email_Edit \"demo@demo-company.example\"", page);

                app.Execute("type Name_Edit Dana Demo");
                app.Execute("type Mobile_Edit 98765432");
                app.Execute("tap SaveButton");

                var profile = server.Stored("/User").OfType<JsonObject>().Single();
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

                app.Execute("type Name_Edit  ");
                app.Execute("tap SaveButton");
                Assert.Contains("\"CannotBeEmpty\"", app.Screen());

                app.Execute("type Name_Edit Demo User");
                app.Execute("type Email_Edit demo@localhost");
                app.Execute("tap SaveButton");
                Assert.Contains("\"DoesNotSeemToBeValid\"", app.Screen());

                Assert.Null(server.Stored("/User"));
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

                Assert.Contains("\"PasswordsDoNotMatch\"", app.Screen());
                Assert.Null(server.Stored("/UserPassword/UpdatePassword"));
                Assert.Null(server.Stored("/User"));
            }
        }

        /// <summary>
        /// Opens the user menu and its first item, My profile.
        /// </summary>
        private static void OpenProfile(AppOnDevice app)
        {
            app.Execute("tap profile_sector");
            app.Execute("tap userMenu 0");
            Assert.Contains("#User_Profile_Page_Header", app.Screen());
        }

        private AppOnDevice SignedIn()
        {
            var app = AppOnDevice.Start(Path.Combine(folder, "device"), server.Url);
            app.Execute("tap loginButton");
            app.Execute("type usernameEditText demo");
            app.Execute("type passwordEditText demo123");
            app.Execute("tap loginButton");
            Assert.Equal("MainPage", app.Activity());
            return app;
        }
    }
}
