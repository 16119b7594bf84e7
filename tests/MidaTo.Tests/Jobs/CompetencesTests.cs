namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// View my competences (user menu, item 12500): the server's list (GET /Competence?offset&amp;limit) with
    /// completion and expiry dates, and one competence opened with its category and comment.
    /// </summary>
    [Collection("Device")]
    public sealed class CompetencesTests : MenuJobTests
    {
        [Fact]
        public void TheCompetencesAreListedAndOneOpensWithItsDetails()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Competences");

                var list = app.Screen();
                Assert.Contains("#competence_overview_list_name \"Truck licence C\"", list);
                Assert.Contains("#competence_overview_list_file_category \"Safety\"", list);

                app.Execute("tap listView " + Row(app, "listView", "First aid course"));

                var details = app.Screen();
                Assert.Contains("#NameTextView \"First aid course\"", details);
                Assert.Contains("#field_value_tv \"10.03.2027\"", details);
                Assert.Contains("#field_value_tv \"Red Cross, 16 hours\"", details);
            }
        }
    }
}
