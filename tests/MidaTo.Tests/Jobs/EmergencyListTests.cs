namespace MidaTo.Tests.Jobs
{
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// Emergency list (left menu, Projects, 899): the people on site at a chosen project are listed from the server,
    /// a person's details open in a popup, and a person checked off moves below "accounted for"; no list is asked
    /// for before a project is chosen.
    /// </summary>
    [Collection("Device")]
    public sealed class EmergencyListTests : MenuJobTests
    {
        [Fact]
        public void ThePeopleOnSiteAreListedOpenedAndAccountedFor()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Projects", "Emergency list");
                Assert.Contains("MidaToButton #getReportButton \"" + AppOnDevice.Text("GetReport") + "\" (disabled)", app.Screen());
                Assert.Contains("hint=\"" + AppOnDevice.Text("SelectProjectFirst") + "\"", app.Screen());

                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView 1");
                app.Execute("tap getReportButton");
                var list = app.Screen();
                Assert.Contains("#nameTextView \"User, Demo\"", list);
                Assert.Contains("#nameTextView \"North, Anna\"", list);
                Assert.DoesNotContain("Boss", list);

                app.Execute("tap reportRecyclerView 1");
                var details = app.Screen();
                Assert.Contains("#valueTextView \"North\"", details);
                Assert.Contains("#valueTextView \"+4790000002\"", details);
                Assert.Contains("#valueTextView \"North Builders\"", details);
                app.Execute("tap detailsPopupCloseButton");

                app.Execute("tap reportRecyclerView/selectedFrameLayout");
                var names = Regex.Matches(app.Screen(), "#nameTextView \"([^\"]*)\"");
                Assert.Equal(3, names.Count);
                Assert.Equal(AppOnDevice.Text("AccountedFor"), names[1].Groups[1].Value);
            }
        }
    }
}
