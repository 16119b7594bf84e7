namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// Change company (user menu): a user employed by two companies picks the other one; after a confirmation
    /// the app holds a session as that company's user and shows its name and its menu. Answering No keeps the company.
    /// </summary>
    [Collection("Device")]
    public sealed class ChangeCompanyTests : MenuJobTests
    {
        [Fact]
        public void PickingTheOtherCompanySignsInThere()
        {
            using (var app = SignedIn(user: "anna", password: "anna123"))
            {
                Assert.Contains("#logo_text \"Demo Company\"", app.Screen());
                app.Execute("tap menu_sector");
                Assert.Contains("\"Goods\"", app.Screen());
                app.Execute("tap menu_sector");
                OpenUserMenuItem(app, "Change company");
                var row = Row(app, "companiesListView", "North Company");

                app.Execute("tap companiesListView " + row);
                app.Execute("tap button2");
                Assert.DoesNotContain("anna.north", Server.SignedInUsers);

                app.Execute("tap companiesListView " + row);
                app.Execute("tap button1");

                Assert.Contains("anna.north", Server.SignedInUsers);
                Assert.Contains("#logo_text \"North Company\"", app.Screen());
                Assert.True(app.Shows("shortcutDashboard"));
                app.Execute("tap menu_sector");
                Assert.Contains("\"Forms\"", app.Screen());
                Assert.DoesNotContain("\"Goods\"", app.Screen());
            }
        }
    }
}
