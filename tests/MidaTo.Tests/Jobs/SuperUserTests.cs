namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// Super-user (A7, user menu): a super-user acts as another user of the company and switches back to itself;
    /// a user name the server refuses shows its message and changes nothing. Only a super-user is offered it.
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
                Assert.False(app.Shows("switchToSuperButton"));
                app.Execute("tap logInAsButton");
                app.Execute("tap button1");
                Assert.Contains("\"You cannot sign in as this user.\"", app.Screen());
                app.Execute("tap button1");

                app.Execute("type usernameEditText demo");
                app.Execute("tap logInAsButton");
                app.Execute("tap button1");
                Assert.Contains("demo", Server.SignedInUsers);
                Assert.Contains("#Name_Edit \"Demo User\"", Profile(app));

                OpenUserMenuItem(app, "Super user");
                app.Execute("tap switchToSuperButton");
                app.Execute("tap button1");
                Assert.Contains("#Name_Edit \"Bo Boss\"", Profile(app));
            }
        }

        [Fact]
        public void OnlyASuperUserIsOfferedIt()
        {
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
            OpenUserMenuItem(app, "My profile");
            return app.Screen();
        }
    }
}
