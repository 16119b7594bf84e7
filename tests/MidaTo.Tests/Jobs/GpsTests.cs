namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using Xunit;

    /// <summary>
    /// GPS field work from the left menu's "Trips and GPS": the road reference at the phone's position (menu 2010),
    /// the trips (menu 1001, 1002).
    /// </summary>
    [Collection("Device")]
    public sealed class GpsTests : MenuJobTests
    {
        [Fact]
        public void TheRoadReferenceIsThatOfTheRoadNearestThePhoneAndGoesOutBySms()
        {
            using (var app = SignedIn())
            {
                app.Execute("gps 59.9140 10.7250");
                OpenMenuItem(app, "Trips and GPS", "Road reference");
                var screen = app.Screen();
                Assert.Contains("#front_text1 \"Drammensveien\"", screen);
                Assert.Contains("#front_text2 \"Oslo, Oslo\"", screen);
                Assert.Contains("#front_text3 \"EV18\"", screen);
                Assert.Contains("#front_text4 \"S63D1 m1376\"", screen);
                Assert.Contains("#back_northingTextView \"N = 6649544\"", screen);

                app.Execute("gps 59.9220 10.7680");
                app.Execute("tap refreshButton");
                screen = app.Screen();
                Assert.Contains("#front_text1 \"Trondheimsveien\"", screen);
                Assert.Contains("#front_text3 \"RV4\"", screen);

                app.Execute("tap sendSmsWithRoadRef");
                var sms = app.Execute("intents");
                Assert.StartsWith("intent android.intent.action.VIEW sms: sms_body=", sms);
                Assert.Contains("Trondheimsveien", sms);
            }
        }
    }
}
