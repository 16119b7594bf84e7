namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// Read MidaTo (vendor) news (user menu, item 10400): the list of the server's articles (GET /MidaToNews), one
    /// article opened with its text (GET /MidaToNews/{id}), and back to the list.
    /// </summary>
    [Collection("Device")]
    public sealed class MidaToNewsTests : MenuJobTests
    {
        [Fact]
        public void TheMidaToNewsListShowsTheVendorsArticlesAndOneOpensWithItsText()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "News from MidaTo");

                var list = app.Screen();
                Assert.Contains("#news_listitem_title_textview \"Hours by voice\"", list);
                Assert.Contains("#news_listitem_date_textview \"02.10.2026\"", list);

                app.Execute("tap newsListView " + Row(app, "newsListView", "New help videos"));

                var article = app.Screen();
                Assert.DoesNotContain("#newsListView", article);
                Assert.Contains("WebView \"New help videos Short videos for each part of the app. Find the new help videos in the user menu under Help videos. By: MidaTo support 02.10.2026\"", article);

                app.Execute("back");
                Assert.Contains("#news_listitem_title_textview \"Hours by voice\"", app.Screen());
            }
        }

        [Fact]
        public void AnArticleThatCouldNotLoadOpensOnTheNextTap()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "News from MidaTo");

                // Without a connection the article does not load; the list stays and takes the next tap.
                app.Execute("network off");
                app.Execute("tap newsListView " + Row(app, "newsListView", "New help videos"));
                WaitFor(app, "#message \"" + AppOnDevice.Text("NoInternet") + "\"");
                app.Execute("tap button1");
                app.Execute("network on");

                app.Execute("tap newsListView " + Row(app, "newsListView", "New help videos"));
                WaitFor(app, s => s.Contains("WebView \"New help videos Short videos for each part of the app."));
            }
        }
    }
}
