namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// Read company news (user menu, item 10300): the list of the server's articles (GET /CompanyNews), one article
    /// opened with its text (GET /CompanyNews/{id}), and back to the list.
    /// </summary>
    [Collection("Device")]
    public sealed class CompanyNewsTests : MenuJobTests
    {
        [Fact]
        public void TheNewsListShowsTheServersArticlesAndOneOpensWithItsText()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Company news");

                var list = app.Screen();
                Assert.Contains("#news_listitem_title_textview \"New site office at Harbour road\"", list);
                Assert.Contains("#news_listitem_date_textview \"07.12.2026\"", list);
                Assert.Contains("#news_listitem_title_textview \"Christmas lunch\"", list);

                app.Execute("tap newsListView " + Row(app, "newsListView", "Christmas lunch"));

                var article = app.Screen();
                Assert.DoesNotContain("#newsListView", article);
                Assert.Contains("WebView \"Christmas lunch All crews meet at the depot. The Christmas lunch is on 18 December at 12:00 in the depot canteen. By: Ola Hansen 01.12.2026\"", article);

                app.Execute("back");

                Assert.Contains("#news_listitem_title_textview \"Christmas lunch\"", app.Screen());
            }
        }
    }
}
