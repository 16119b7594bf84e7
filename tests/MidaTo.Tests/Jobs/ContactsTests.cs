namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// Look up a colleague (user menu, item 11200): the contacts of the server (GET /Contacts), narrowed to one
    /// department (GET /Departments) in the filter page; a contact's details, and the call, SMS and e-mail that go
    /// out to the phone's apps as intents (no e-mail for a contact without an address).
    /// </summary>
    [Collection("Device")]
    public sealed class ContactsTests : MenuJobTests
    {
        [Fact]
        public void AColleagueFoundByDepartmentIsCalledTextedAndMailed()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Contacts");
                Assert.Contains("#textViewName \"Ola Hansen\"", app.Screen());

                // A colleague without an e-mail address: the e-mail button is off, and its tap sends nothing.
                app.Execute("tap ContactsOverviewRecyclerView 3");
                Assert.Contains("#NameTextView \"Siv Lie\"", app.Screen());
                app.Execute("tap ContactsDetailsEmailButton");
                app.Execute("back");

                app.Execute("tap ContactsOverviewChangeFilterFrame");
                app.Execute("tap ContactsFilterDepartmentFieldSelectView/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "Construction"));
                Assert.Contains("#field_value_tv \"Construction\"", app.Screen());
                app.Execute("tap ContactsFilterLoadButton");

                var list = app.Screen();
                Assert.Contains("#textViewName \"Kari Nordmann\"", list);
                Assert.DoesNotContain("Ola Hansen", list);

                app.Execute("tap ContactsOverviewRecyclerView 1");
                var details = app.Screen();
                Assert.Contains("#NameTextView \"Per Berg\"", details);
                Assert.Contains("#field_value_tv \"+46 701234567\"", details);
                Assert.Contains("#field_value_tv \"per@demo-company.example\"", details);

                app.Execute("tap ContactsDetailsCallButton");
                app.Execute("tap ContactsDetailsSmsButton");
                app.Execute("tap ContactsDetailsEmailButton");
                Assert.Equal(
                    "intent android.intent.action.DIAL tel:+46701234567\n"
                    + "intent android.intent.action.VIEW sms:+46701234567\n"
                    + "intent android.intent.action.CHOOSER android.intent.extra.INTENT={android.intent.action.SENDTO mailto:per@demo-company.example} android.intent.extra.TITLE=" + AppOnDevice.Text("SendEmail") + "\n",
                    app.Execute("intents"));
            }
        }
    }
}
