/*
 * Tests the company news page end to end against the test server. The first test posts an article
 * as the manager through the HTTP API before the app signs in, so the list loaded on opening holds
 * it beside the articles already on the server. It then opens one article and goes back to the
 * list. The second test makes one article load fail with the network off, then opens it with the
 * network back on.
 */
namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Read company news (user menu, item 10300): the list of the server's articles (GET /CompanyNews), one article
    /// opened with its text (GET /CompanyNews/{id}), and back to the list; an article the office posts joins the seeded ones.
    /// </summary>
    [Collection("Device")]
    public sealed class CompanyNewsTests : MenuJobTests
    {
        [Fact]
        public async Task TheNewsListShowsTheServersArticlesAndOneOpensWithItsText()
        {
            using (var http = new HttpClient { BaseAddress = new Uri(Server.Url) })
            {
                var login = await http.PostAsync("/Authorize", new StringContent("{\"Username\":\"manager\",\"Password\":\"manager123\"}", Encoding.UTF8, "application/json"));
                // The token from /Authorize goes on every later request of this client as the
                // "Token" header, which the /CompanyNews post relies on.
                http.DefaultRequestHeaders.Add("Token", (string)JsonNode.Parse(await login.Content.ReadAsStringAsync())["Token"]);
                var article = "{\"Title\":\"Road closed on Friday\",\"Published\":\"2026-12-10T08:00:00\",\"Author\":\"Kari Nordmann\",\"Summary\":\"Detour by the depot.\",\"Body\":\"<p>Detour by the depot.</p>\"}";
                Assert.True((await http.PostAsync("/CompanyNews", new StringContent(article, Encoding.UTF8, "application/json"))).IsSuccessStatusCode);
            }

            // Signing in only after the post means the list fetched on opening already includes
            // the new article.
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Company news");

                var list = app.Screen();
                Assert.Contains("#news_listitem_title_textview \"Road closed on Friday\"", list);
                Assert.Contains("#news_listitem_title_textview \"New site office at Harbour road\"", list);
                // List dates are shown as dd.MM.yyyy.
                Assert.Contains("#news_listitem_date_textview \"07.12.2026\"", list);
                Assert.Contains("#news_listitem_title_textview \"Christmas lunch\"", list);

                app.Execute("tap newsListView " + Row(app, "newsListView", "Christmas lunch"));

                var article = app.Screen();
                // With no list view on screen, the article page has taken its place.
                Assert.DoesNotContain("#newsListView", article);
                // The web view's text runs title, body, "By:" author, then date.
                Assert.Contains("WebView \"Christmas lunch All crews meet at the depot. The Christmas lunch is on 18 December at 12:00 in the depot canteen. By: Ola Hansen 01.12.2026\"", article);

                app.Execute("back");

                Assert.Contains("#news_listitem_title_textview \"Christmas lunch\"", app.Screen());
            }
        }

        [Fact]
        public void AnArticleThatFailedToLoadOpensOnTheNextTap()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Company news");

                // Without a connection the article does not load; the app says so.
                app.Execute("network off");
                app.Execute("tap newsListView " + Row(app, "newsListView", "Christmas lunch"));
                // Waits for the failure dialog; its button returns to the list.
                WaitFor(app, "#button1");
                app.Execute("tap button1");
                Assert.Contains("#newsListView", app.Screen());

                app.Execute("network on");
                // The same row again: an earlier failed load must not stop this one.
                app.Execute("tap newsListView " + Row(app, "newsListView", "Christmas lunch"));
                WaitFor(app, s => s.Contains("WebView \"Christmas lunch All crews meet at the depot."));
            }
        }
    }
}
