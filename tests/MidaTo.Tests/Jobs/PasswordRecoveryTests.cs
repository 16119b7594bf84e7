namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// Password recovery by SMS code ("Forgot password" on the login page): the server sends a code, a wrong
    /// code is refused, the right one makes a new password that signs the user in. Then the rule the second step
    /// rests on: the code step, once reached, outlives a restart of the app with its user name.
    /// </summary>
    [Collection("Device")]
    public sealed class PasswordRecoveryTests : MenuJobTests
    {
        [Fact]
        public void TheRightSmsCodeGivesANewPasswordThatSignsIn()
        {
            using (var app = Start())
            {
                app.Execute("tap loginButton");
                app.Execute("tap forgotPasswordTextView");
                app.Execute("tap sendSMSButton");
                Assert.Contains("\"" + string.Format(AppOnDevice.Text("CannotBeEmpty"), AppOnDevice.Text("Username")) + "\"", app.Screen());
                Assert.Null(Server.Stored("/PasswordRecovery"));
                app.Execute("tap button1");

                app.Execute("type userNameEditText demo");
                app.Execute("tap sendSMSButton");
                Assert.Equal("RestorePasswordPage", app.Activity());
                var code = Recovery()["Code"].ToString();

                app.Execute("type smsCodeEditText " + (code == "123456" ? "654321" : "123456"));
                app.Execute("tap sendNewPasswordButton");
                Assert.Contains("\"The SMS code is wrong.\"", app.Screen());
                app.Execute("tap button1");

                app.Execute("type smsCodeEditText " + code);
                app.Execute("tap sendNewPasswordButton");
                Assert.Equal("LoginPage", app.Activity());

                app.Execute("type usernameEditText demo");
                app.Execute("type passwordEditText demo123");
                app.Execute("tap loginButton");
                Assert.Contains("\"The user name or password is incorrect.\"", app.Screen());
                app.Execute("tap button1");

                app.Execute("type passwordEditText " + Recovery()["Password"]);
                app.Execute("tap loginButton");
                Assert.Equal("MainPage", app.Activity());
            }
        }

        [Fact]
        public void TheCodeStepOutlivesARestart()
        {
            using (var app = Start())
            {
                app.Execute("tap loginButton");
                app.Execute("tap forgotPasswordTextView");
                app.Execute("type userNameEditText demo");
                app.Execute("tap sendSMSButton");
            }

            using (var app = Start())
            {
                app.Execute("tap loginButton");
                app.Execute("tap forgotPasswordTextView");
                Assert.Contains("#userNameEditText \"demo\"", app.Screen());
                app.Execute("type smsCodeEditText " + Recovery()["Code"]);
                app.Execute("tap sendNewPasswordButton");
                Assert.Equal("LoginPage", app.Activity());
                Assert.NotNull(Recovery()["Password"]);
            }
        }

        /// <summary>
        /// What the server keeps of the demo user's recovery: the code it sent, then the new password.
        /// </summary>
        private JsonObject Recovery()
        {
            return Server.Stored("/PasswordRecovery").OfType<JsonObject>().Single();
        }
    }
}
