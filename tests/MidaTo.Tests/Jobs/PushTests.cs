namespace MidaTo.Tests.Jobs
{
    using System.IO;
    using Xunit;

    /// <summary>
    /// Push (BG1/BG2/BG3): the device's push token reaches the server. a message Firebase hands to the messaging service is kept as a notification; a tap on it
    /// opens MainPage with its bundle, and NotificationHandler runs the handler of its type (a company news post
    /// opens its article). A message that arrives while logged out is dropped.
    /// </summary>
    [Collection("Device")]
    public sealed class PushTests : MenuJobTests
    {
        [Fact]
        public void ANewsPushIsKeptAndItsTapOpensTheArticle()
        {
            using (var app = SignedIn())
            {
                app.Execute("push Type=7 Ids=[1] Title=Company news Message=A new article");
                Assert.Equal("notification 0 COMPANY_NEWS_POST_NOTIFICATION \"Company news\" \"A new article\"\n", app.Execute("notifications"));

                app.Execute("tap notification 0");

                Assert.Equal("MainPage", app.Activity());
                Assert.Contains("New site office at Harbour road The site office moves to the north gate.", app.Screen());
                Assert.Equal(string.Empty, app.Execute("notifications"));
            }
        }

        [Fact]
        public void TheDevicesPushTokenReachesTheServer()
        {
            SignedIn().Dispose();

            var registered = Assert.Single(Server.Stored("/Authorize/PushNotifications"));
            var token = registered["Key"].ToString();
            Assert.Contains("<string name=\"token\">" + token + "</string>", File.ReadAllText(Path.Combine(DeviceFolder, "shared_prefs", "com.google.firebase.iid.xml")));
            Assert.Contains("<string name=\"PushHandle\">" + token + "</string>", File.ReadAllText(Path.Combine(DeviceFolder, "shared_prefs", "AppConfig.xml")));
        }

        [Fact]
        public void APushIsDroppedWhileLoggedOut()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Log off");
                app.Execute("tap button1");

                app.Execute("push Type=7 Ids=[1] Title=Company news Message=A new article");
                Assert.Equal(string.Empty, app.Execute("notifications"));
            }
        }
    }
}
