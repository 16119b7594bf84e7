namespace MidaTo.Tests.Jobs
{
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using MidaTo.Backend;
    using Xunit;

    /// <summary>
    /// Expired session: a day later the phone's token is due for renewal, and a server that no longer knows the
    /// session refuses the refresh; the app shows "Invalid Access Token", logs off and shows the login form.
    /// </summary>
    [Collection("Device")]
    public sealed class ExpiredSessionTests : MenuJobTests
    {
        [Fact]
        public async Task ARefusedTokenRefreshLogsOffToTheLoginForm()
        {
            SignedIn().Dispose();

            var other = new BackendServer(Path.Combine(AppContext.BaseDirectory, "data"), Path.Combine(DeviceFolder, "..", "other-backend"));
            await other.StartAsync(0);
            try
            {
                // A day passes: the token the phone keeps has expired, and its server is one that does not know it.
                var preferences = Path.Combine(DeviceFolder, "shared_prefs", "AppConfig.xml");
                File.WriteAllText(preferences, Regex.Replace(File.ReadAllText(preferences), "(name=\"TokenExpiresIn\">)\\d+", "${1}" + DateTime.Now.AddDays(-1).Ticks).Replace(Server.Url, other.Url));

                using (var app = AppOnDevice.Start(DeviceFolder, other.Url))
                {
                    WaitFor(app, "\"Invalid Access Token.\"");
                    app.Execute("tap button1");

                    Assert.Equal("LoginPage", app.Activity());
                    Assert.True(app.Shows("passwordEditText"));
                }

                Assert.Contains("<boolean name=\"IsLoggedIn\" value=\"false\" />", File.ReadAllText(preferences));
            }
            finally
            {
                await other.StopAsync();
            }
        }
    }
}
