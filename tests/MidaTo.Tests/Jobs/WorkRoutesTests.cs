namespace MidaTo.Tests.Jobs
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// A work route (menu 901): its checkpoints sorted by the distance from the phone, one completed with an activity, a
    /// comment and a photo, the others from the list, and so the run of the route started and finished.
    /// </summary>
    [Collection("Device")]
    public sealed class WorkRoutesTests : MenuJobTests
    {
        /// <summary>
        /// A small JPEG, the picture the camera takes.
        /// </summary>
        private const string Jpeg = "/9j/4AAQSkZJRgABAQEAAQABAAD/2wBDAAMCAgICAgMCAgIDAwMDBAYEBAQEBAgGBgUGCQgKCgkICQkKDA8MCgsOCwkJDRENDg8QEBEQCgwSExIQEw8QEBD/2wBDAQMDAwQDBAgEBAgQCwkLEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBD/wAARCAAQABADASIAAhEBAxEB/8QAFgABAQEAAAAAAAAAAAAAAAAABwQF/8QAJBAAAQQBBAICAwAAAAAAAAAAAQIDBAYFBwgSExEiABQJMTL/xAAVAQEBAAAAAAAAAAAAAAAAAAAABv/EACMRAAECBQMFAAAAAAAAAAAAAAECEQMEBQYhABIxFRZhgeH/2gAMAwEAAhEDEQA/ABSm0mobc8HmExLUlRzzEWPkJWW+ulrsaUVAseUgslSlH9LKuPryIKuWPZdskzXmm3fX5m2nF4GlVxx/HOpx4ks51+MiU/Iaad7UcUo4tILoS4kqcWkezS0hO/HvuRp0rO6hWnWO1UisZVuFi4GFeyEpmGepa5S5SWVPuciFKRFLgSrwetnyPIB+Vb4N9mKhQMzo5po9XLdDs9d6ZVix2VEhiL9kuNPxw2gEKcDQ/rs8AuA8VAe0vdl7VOYn+27flGAUgmITjbhSmCg3BYlyeWDkMolvw4KOp1KM6iCNvngZHwetf//Z";

        [Fact]
        public void ACheckpointIsCompletedWithAPhotoAndTheRouteRunToItsEnd()
        {
            using (var app = SignedIn())
            {
                app.Execute("gps 59.9140 10.7250");
                OpenMenuItem(app, "Trips and GPS", "Work routes");
                WaitFor(app, "#nameTextView \"Bridge inspection round\"");
                app.Execute("tap listView " + app.RowOf("listView", "Bridge inspection round"));
                WaitFor(app, "#header_section \"Bridge inspection round\"");

                // The first route opened shows how to swipe a checkpoint; not again (the guide's state, in SQLite).
                WaitFor(app, "#button1 \"" + AppOnDevice.Text("DontShowAgain") + "\"");
                app.Execute("tap button1");
                app.Execute("tap sort_by_gps_section");
                WaitFor(app, s => s.Contains("#sort_by_gps_checkbox \"" + AppOnDevice.Text("SortByGps") + "\" [x]"));
                Assert.Equal(new[] { "Middle span 55 m", "South abutment 1.1 km", "North abutment 2.6 km" }, Checkpoints(app.Screen()));

                // Left with a comment unsaved, the checkpoint asks first, and nothing is sent.
                app.Execute("tap listView/0/content_layout");
                WaitFor(app, "#headerTextView \"Middle span\"");
                app.Execute("type commentSection/midatoedittext_value Joint 3 cleaned of gravel");
                app.Execute("back");
                WaitFor(app, "#message \"" + AppOnDevice.Text("RegisterNotSavedAlert") + "\"");
                app.Execute("tap button2");
                Assert.Null(Server.Stored("/Workroutes/Done"));

                app.Execute("tap activitiesSection/content/1/valueRadioButton");
                var file = Path.Combine(DeviceFolder, "..", "joint.jpg");
                File.WriteAllBytes(file, Convert.FromBase64String(Jpeg));
                app.Execute("tap photosSection/addPhotosButton");
                WaitFor(app, s => s.StartsWith("activity PhotoCaptureActivity"));
                app.Execute("picture " + file);
                app.Execute("tap btnPicture");
                app.Execute("tap btnSave");
                app.Execute("tap saveButton");
                WaitFor(app, "#value \"1\"");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("Saved") + "\"");

                var done = Assert.Single(Server.Stored("/Workroutes/Done/Instance")).AsObject();
                Assert.Equal(12, (int)done["WorkrouteInstanceId"]);
                Assert.Equal(2, (int)done["WorkrouteActivityId"]);
                Assert.Equal("Joint 3 cleaned of gravel", (string)done["Comments"]);
                var run = Assert.Single(Server.Stored("/Workroutes/Done")).AsObject();
                Assert.Equal((int)run["Id"], (int)done["WorkrouteDoneId"]);
                var picture = Assert.Single(Server.Stored("/Picture")).AsObject();
                Assert.Equal(14, (int)picture["Type"]);
                Assert.Equal((int)done["Id"], (int)picture["Ids"][0]);

                // Back on the route, the checkpoint is among the completed, the others are completed from the list.
                WaitFor(app, "#last_activity_tv \"Cleaned\"");
                app.Execute("tap listView/0/complete_layout");
                WaitFor(app, s => Server.Stored("/Workroutes/Done/Instance").Count == 2);
                app.Execute("tap listView/0/complete_layout");
                WaitFor(app, s => Server.Stored("/Workroutes/Done")[0]["Finished"] != null);
                app.Execute("back");
                WaitFor(app, "#lastCompletedByTextView \"" + string.Format(AppOnDevice.Text("LastCompletedBy"), "Demo User") + "\"");
                Assert.Matches("#lastCompletedDateTextView \"" + AppOnDevice.Text("LastCompletedDate").Replace("{0}", "") + " *" + AppOnDevice.Text("TodayShort") + " +\\d\\d:\\d\\d", app.Screen());
                Assert.Single(Server.Stored("/Workroutes/Done"));
                Assert.Equal(new[] { 12, 13, 11 }, Server.Stored("/Workroutes/Done/Instance").Select(d => (int)d["WorkrouteInstanceId"]));
            }
        }

        /// <summary>
        /// The checkpoints on the route's page, each as its name and distance.
        /// </summary>
        private static string[] Checkpoints(string screen)
        {
            var lines = screen.Split('\n');
            return lines.Select((l, i) => (l, i)).Where(x => x.l.Contains("#title_tv "))
                .Select(x => Value(x.l) + " " + Value(lines.Skip(x.i).First(l => l.Contains("#distance_tv ")))).ToArray();
        }

        private static string Value(string line)
        {
            return line.Substring(line.IndexOf('"')).Trim('"', '\r', ' ');
        }
    }
}
