namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// Read the company's registration rules (menu 104): the rules the server holds (GET /WorkHour/RegistrationRules)
    /// shown as a page.
    /// </summary>
    [Collection("Device")]
    public sealed class RegistrationRulesPageTests : MenuJobTests
    {
        [Fact]
        public void TheRulesPageShowsTheCompanysRules()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Registration rules");

                var screen = app.Screen();
                Assert.DoesNotContain("#shortcutDashboard", screen);
                Assert.Contains("WebView \"Rules for registering hours Register your hours on the day they are worked. Hours older than 7 days are locked and need the approval of your manager.\"", screen);
            }
        }
    }
}
