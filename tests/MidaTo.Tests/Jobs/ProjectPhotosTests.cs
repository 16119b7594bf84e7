namespace MidaTo.Tests.Jobs
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// Project photos (left menu, Projects): photos taken with the phone's camera are submitted for a project (802),
    /// uploaded with their comment, and not before a project is chosen; my photos (1206) lists what was sent and opens
    /// its details. Offline (Forms, 1202, for a company whose forms work offline) the photos are queued and sent in the sync.
    /// </summary>
    [Collection("Device")]
    public sealed class ProjectPhotosTests : MenuJobTests
    {
        [Fact]
        public void APhotoTakenIsSubmittedForAProject()
        {
            using (var app = SignedIn())
            {
                TakePhoto(app);
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("PhotoBucketError1") + "\"");
                Assert.Null(Server.Stored("/Picture"));
                WaitForToasterToClose(app);

                Submit(app);
                var picture = Server.Stored("/Picture").OfType<JsonObject>().Single();
                Assert.Equal(16, (int)picture["Type"]);
                Assert.Equal(11, (int)picture["Ids"][0]);
                Assert.Equal("Crack in the abutment", (string)picture["Text"]);
            }
        }

        [Fact]
        public void TwoPhotosTakenOneAfterTheOtherAreBothSubmitted()
        {
            using (var app = SignedIn())
            {
                var file = Path.Combine(DeviceFolder, "..", "site.jpg");
                File.WriteAllBytes(file, Convert.FromBase64String(Jpeg));
                OpenMenuItem(app, "Projects", "Submit photos");
                WaitFor(app, s => s.StartsWith("activity PhotoCaptureActivity"));
                app.Execute("picture " + file);
                app.Execute("tap btnPicture");
                app.Execute("picture " + file);
                app.Execute("tap btnPicture");
                app.Execute("tap btnSave");
                app.Execute("tap saveButton");
                WaitFor(app, "#value \"2\"");

                // Taken within the same second, each picture still has a file of its own, so both are sent.
                Submit(app);
                Assert.Equal(2, Server.Stored("/Picture").Count);
            }
        }

        [Fact]
        public void MyPhotosListWhatWasSentAndOpenIt()
        {
            using (var app = SignedIn())
            {
                TakePhoto(app);
                Submit(app);
                WaitForToasterToClose(app);

                app.Execute("tap menu_sector");
                if (!app.Screen().Contains("#txtTitle \"My photos\""))
                {
                    app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Projects"));
                }

                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "My photos"));
                WaitFor(app, "#txtCommentDescription \"Crack in the abutment\"");
                Assert.Contains("#txtProjectDescription \"Bridge repair\"", app.Screen());
                app.Execute("tap SubmittedPhotosProject 0");
                WaitFor(app, "#titleTextView \"" + AppOnDevice.Text("PhotoDetails") + "\"");
                Assert.Contains("#valueTextView \"Demo User\"", app.Screen());
            }
        }

        [Fact]
        public void OfflinePhotosAreQueuedAndSentInTheSync()
        {
            using (var app = SignedIn(user: "inspector", password: "inspector123"))
            {
                // The network goes: the page's fetch fails and the app offers to work offline.
                app.Execute("network off");
                OpenMenuItem(app, "Forms", "Send photos");
                WaitFor(app, s => s.Contains("#yesButton"), 30);
                app.Execute("tap yesButton");

                TakePhoto(app, "Forms", "Send photos");
                Submit(app);
                Assert.Null(Server.Stored("/Picture"));
                WaitForToasterToClose(app);

                app.Execute("network on");
                app.Execute("tap go_online_button");
                WaitFor(app, s => Regex.IsMatch(s, "#userMenu(\\s|$)", RegexOptions.Multiline), 60);
                var picture = Server.Stored("/Picture").OfType<JsonObject>().Single();
                Assert.Equal(11, (int)picture["Ids"][0]);
                Assert.True((bool)picture["Offline"]);

                OpenMenuItem(app, "Projects", "My photos");
                WaitFor(app, "#txtCommentDescription \"Crack in the abutment\"");
            }
        }

        /// <summary>
        /// Opens Submit photos (or the menu item given), whose gallery opens the camera, takes one picture and comes back with it.
        /// </summary>
        private void TakePhoto(AppOnDevice app, string group = "Projects", string title = "Submit photos")
        {
            var file = Path.Combine(DeviceFolder, "..", "site.jpg");
            File.WriteAllBytes(file, Convert.FromBase64String(Jpeg));
            OpenMenuItem(app, group, title);
            WaitFor(app, s => s.StartsWith("activity PhotoCaptureActivity"));
            app.Execute("picture " + file);
            app.Execute("tap btnPicture");
            app.Execute("tap btnSave");
            app.Execute("tap saveButton");
            WaitFor(app, "#value \"1\"");
        }

        /// <summary>
        /// Chooses the project, writes the comment and submits.
        /// </summary>
        private static void Submit(AppOnDevice app)
        {
            app.Execute("tap project/stack_row_view");
            app.Execute("tap listView 1");
            app.Execute("type comment/midatoedittext_value Crack in the abutment");
            app.Execute("tap saveButton");
            WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("PhotosSubmitted") + "\"");
        }
    }
}
