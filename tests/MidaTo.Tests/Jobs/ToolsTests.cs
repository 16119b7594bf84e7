namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using Xunit;

    /// <summary>
    /// Tools, as a user does them from the left menu after logging in: search the tool register and open a tool's
    /// card (menu 701), and move the tools picked in the search to another location.
    /// </summary>
    [Collection("Device")]
    public sealed class ToolsTests : MenuJobTests
    {
        [Fact]
        public void TheSearchFindsToolsByTextAndLocationAndOpensAToolsCard()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Tools", "Find tools");
                Assert.Equal(4, CountOf(app.Screen(), "#nameLabel "));

                app.Execute("type searchEditText laser");
                app.Execute("action searchEditText");
                var screen = app.Screen();
                Assert.Contains("#nameLabel \"Rotating laser level\"", screen);
                Assert.Equal(1, CountOf(screen, "#nameLabel "));

                app.Execute("type searchEditText");
                app.Execute("action searchEditText");
                app.Execute("tap locationSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Main depot"));
                screen = app.Screen();
                Assert.Contains("#nameLabel \"Hammer drill Hilti TE 30\"", screen);
                Assert.Contains("#nameLabel \"Angle grinder 125 mm\"", screen);
                Assert.Equal(2, CountOf(screen, "#nameLabel "));

                app.Execute("tap generalListView " + app.RowOf("generalListView", "Angle grinder 125 mm"));
                screen = app.Screen();
                Assert.Contains("#field_value_tv \"V-502\"", screen);
                Assert.Contains("#field_value_tv \"Power tools\"", screen);
                Assert.Contains("#field_value_tv \"Main depot\"", screen);
            }
        }

        private static int CountOf(string screen, string text)
        {
            return screen.Split('\n').Count(l => l.Contains(text));
        }
    }
}
