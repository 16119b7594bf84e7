// Stand-in for the phone that runs the app: starts MidaTo on the Android platform stand-in
// (Android.App.ApplicationHost) and drives it the way a person does: it prints the screen, taps views
// and list rows, types text and presses back. The program and the tests both use it.
namespace MidaTo.Device
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Content.Res;
    using global::Android.Views;
    using global::Android.Widget;

    /// <summary>
    /// The device: the app's data folder, its server setting, and the typed commands.
    /// </summary>
    public static class DeviceRunner
    {
        /// <summary>
        /// Starts the app: the data folder keeps files, preferences and databases across starts; a server URL,
        /// if given, is stored where the app's hidden server picker stores it (SharedPreferences "AppConfig"), where
        /// they hold no server yet.
        /// </summary>
        public static void Start(string dataFolder, string serverUrl)
        {
            Start(dataFolder, serverUrl, null);
        }

        /// <summary>
        /// Starts the app as above on a screen of <paramref name="screen"/> pixels ("WIDTHxHEIGHT", at the phone's
        /// density: "2560x1600" is a 9.4 inch tablet), or on the phone's 720 x 1280 when it is null.
        /// </summary>
        public static void Start(string dataFolder, string serverUrl, string screen)
        {
            if (!string.IsNullOrEmpty(screen))
            {
                var size = screen.Split('x');
                Resources.System.DisplayMetrics.WidthPixels = int.Parse(size[0]);
                Resources.System.DisplayMetrics.HeightPixels = int.Parse(size[1]);
            }

            ApplicationHost.DataDirectory = dataFolder;
            Resources.ResourcesFolder = FindResourcesFolder();
            Resources.AssetsFolder = Path.Combine(Path.GetDirectoryName(Resources.ResourcesFolder), "Assets");
            Resources.ResourceClass = typeof(global::MidaTo.Android.Resource);
            if (!string.IsNullOrEmpty(serverUrl))
            {
                var preferences = new ContextWrapper(null).GetSharedPreferences("AppConfig", FileCreationMode.Private);
                var editor = preferences.Edit();

                // The server only where the phone's settings hold none yet: one chosen in the app (the server picker, a super-user's server section) stays.
                if (!preferences.Contains("BaseUrl"))
                {
                    editor.PutString("BaseUrl", serverUrl);
                    editor.PutString("WebUrl", serverUrl);
                    editor.PutString("BffUrl", serverUrl + "/graphql");
                    editor.PutBoolean("SuppressUrlLookup", true);
                }

                editor.PutString("DevPortalEndpoints", serverUrl + "/environments.json");
                editor.PutString("GoogleMapsUrl", serverUrl);
                editor.PutString("RoadServiceUrl", serverUrl);

                // The fixed servers that the log-in looks up once a log-out has dropped the above.
                foreach (var endpoint in new[] { "ProductionNorway", "ProductionSweden" })
                {
                    editor.PutString(endpoint + "Url", serverUrl);
                    editor.PutString(endpoint + "WebUrl", serverUrl);
                    editor.PutString(endpoint + "BffUrl", serverUrl + "/graphql");
                }

                editor.Commit();
            }

            ApplicationHost.Start(typeof(global::MidaTo.Android.Resource).Assembly);
            ApplicationHost.WaitForIdle();
        }

        /// <summary>
        /// Ends the app; the data folder stays.
        /// </summary>
        public static void Stop()
        {
            ApplicationHost.Stop();
        }

        /// <summary>
        /// Switches the device's network on ("true") or off ("false"); the app hears it through the connectivity broadcast.
        /// </summary>
        public static void SetOnline(string online)
        {
            ApplicationHost.Deliver(() => global::Android.Net.ConnectivityManager.SetOnline(bool.Parse(online)));
            ApplicationHost.WaitForIdle();
        }

        /// <summary>
        /// Runs one typed command, lays out the screen, and returns what it prints.
        /// </summary>
        public static string Execute(string line)
        {
            var parts = (line ?? string.Empty).Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return string.Empty;
            }

            try
            {
                switch (parts[0])
                {
                    case "screen":
                        return Screen();
                    case "tap" when parts.Length > 2 && parts[1] == "notification":
                        var words = parts[2].Split(' ', 2);
                        TapNotification(int.Parse(words[0]), words.Length > 1 ? words[1] : null);
                        return string.Empty;
                    case "wait":
                        // Time passes on the device: the alarms and the app's timers due by then fire.
                        var minutes = parts.Length > 1 ? double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 0;
                        ApplicationHost.Deliver(() => ((AlarmManager)ApplicationHost.Application.GetSystemService(Context.AlarmService)).LetTimePass((long)(minutes * 60000)));
                        AppTimers.LetTimePass((long)(minutes * 60000));
                        WaitUntilSettled();
                        return string.Empty;
                    case "push":
                        Push(line.Trim().Substring(4).Trim());
                        return string.Empty;
                    case "notifications":
                        return Notifications();
                    case "tap":
                        if (parts.Length < 2)
                        {
                            return "usage: tap ID [ROW]";
                        }

                        Tap(parts[1], parts.Length > 2 ? int.Parse(parts[2]) : -1);
                        return string.Empty;
                    case "type":
                        if (parts.Length < 2)
                        {
                            return "usage: type ID TEXT";
                        }

                        Type(parts[1], parts.Length > 2 ? parts[2] : string.Empty);
                        return string.Empty;
                    case "swipe":
                        if (parts.Length < 2)
                        {
                            return "usage: swipe ID [back]";
                        }

                        Swipe(parts[1], parts.Length > 2 && parts[2] == "back");
                        return string.Empty;
                    case "action":
                        if (parts.Length < 2)
                        {
                            return "usage: action ID";
                        }

                        // The keyboard's action key on a text field: the action its imeOptions name (search, done, …).
                        ApplicationHost.Invoke(() =>
                        {
                            var field = Find(parts[1]) as TextView ?? throw new ArgumentException("no visible text field " + parts[1]);
                            ApplicationHost.Deliver(() => field.OnEditorAction(field.ImeOptions));
                        });
                        ApplicationHost.WaitForIdle();
                        return string.Empty;
                    case "back":
                        ApplicationHost.Deliver(() => ApplicationHost.Back());
                        WaitUntilSettled();
                        return string.Empty;
                    case "home":
                        // The user leaves the app with the home key and opens it again.
                        ApplicationHost.Deliver(ApplicationHost.HomeAndReturn);
                        WaitUntilSettled();
                        return string.Empty;
                    case "crash":
                        // A fault in the app: an exception that escapes a message of the UI thread.
                        ApplicationHost.Post(() => throw new InvalidOperationException("crash on the UI thread"));
                        WaitUntilSettled();
                        return string.Empty;
                    case "intents":
                        return Intents();
                    case "time":
                        // The finger turns the wheels of the time picker on top to HH:MM.
                        var time = TimeSpan.Parse(parts.Length > 1 ? parts[1] : string.Empty, System.Globalization.CultureInfo.InvariantCulture);
                        ApplicationHost.Invoke(() =>
                        {
                            var picker = ApplicationHost.VisibleRoots.Reverse().SelectMany(Walk).OfType<TimePicker>().FirstOrDefault() ?? throw new ArgumentException("no time picker on screen");
                            ApplicationHost.Deliver(() =>
                            {
                                picker.Hour = time.Hours;
                                picker.Minute = time.Minutes;
                            });
                        });
                        ApplicationHost.WaitForIdle();
                        return string.Empty;
                    case "network":
                        SetOnline((parts.Length > 1 && parts[1] == "on").ToString());
                        return string.Empty;
                    case "gps":
                        if (parts.Length < 3)
                        {
                            return "usage: gps LATITUDE LONGITUDE";
                        }

                        ApplicationHost.Deliver(() => global::Android.Locations.LocationManager.SetLocation(
                            double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture),
                            double.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture)));
                        ApplicationHost.WaitForIdle();
                        return string.Empty;
                    case "longpress":
                        if (parts.Length < 2)
                        {
                            return "usage: longpress ID";
                        }

                        LongPress(parts[1]);
                        return string.Empty;
                    case "drag":
                        var to = parts.Length > 2 ? parts[2].Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray() : new float[0];
                        if (to.Length != 4)
                        {
                            return "usage: drag ID X1 Y1 X2 Y2";
                        }

                        Drag(parts[1], to[0], to[1], to[2], to[3]);
                        return string.Empty;
                    case "location":
                        // The user switches the phone's location on or off; the system tells the app with PROVIDERS_CHANGED.
                        ApplicationHost.Deliver(() => global::Android.Locations.LocationManager.SetLocationEnabled(parts.Length > 1 && parts[1] == "on"));
                        WaitUntilSettled();
                        return string.Empty;
                    case "boot":
                        // The phone restarts: the app's process ends, and the system starts it again without a screen to
                        // send BOOT_COMPLETED to its receivers.
                        ApplicationHost.Stop();
                        ApplicationHost.Start(typeof(global::MidaTo.Android.MainApplication), null);
                        ApplicationHost.Deliver(() => ApplicationHost.Application.SendBroadcast(new Intent(Intent.ActionBootCompleted)));
                        WaitUntilSettled();
                        return string.Empty;
                    case "draw":
                        if (parts.Length < 2)
                        {
                            return "usage: draw ID";
                        }

                        Draw(parts[1]);
                        return string.Empty;
                    case "barcode":
                        // The camera reads this code at the next scan (ZXing.Mobile's MobileBarcodeScanner).
                        global::ZXing.Mobile.ScannerInput.Give(parts.Length > 1 ? string.Join(" ", parts.Skip(1)) : string.Empty);
                        return string.Empty;
                    case "document":
                        // The document picker's next pick hands back this file.
                        global::Android.App.DocumentPicker.Give(Path.GetFullPath(string.Join(" ", parts.Skip(1))));
                        return string.Empty;
                    case "picture":
                        // The camera's next picture is this JPEG file.
                        global::Android.Hardware.CameraInput.Give(File.ReadAllBytes(string.Join(" ", parts.Skip(1))));
                        return string.Empty;
                    default:
                        return "commands: screen, tap ID [ROW], type ID TEXT, swipe ID [back], longpress ID, drag ID X1 Y1 X2 Y2, action ID, back, home, crash, push KEY=VALUE…, notifications, tap notification N [BUTTON], wait MINUTES, intents, time HH:MM, network on|off, gps LAT LON, location on|off, boot, draw ID, barcode TEXT, picture FILE, document FILE, quit";
                }
            }
            catch (Exception e)
            {
                return "error: " + e.Message;
            }
            finally
            {
                // The phone measures and lays out the screen before it draws it again, and runs what that posts (a crash's screen).
                ApplicationHost.Deliver(LayOutScreen);
                ApplicationHost.WaitForIdle(0, 30000, false);
            }
        }

        /// <summary>
        /// The visible views, one a line, indented by depth: class, id name, text, hint, checked state; list rows by number.
        /// </summary>
        public static string Screen()
        {
            return ApplicationHost.Invoke(() =>
            {
                var text = new StringBuilder();
                text.AppendLine("activity " + ApplicationHost.CurrentActivity?.GetType().Name);
                foreach (var root in ApplicationHost.VisibleRoots)
                {
                    Print(root, 0, null, text);
                }

                return text.ToString();
            });
        }

        /// <summary>
        /// The intents the app sent outside itself (to the dialer, the browser, a mail app, …), one a line: action,
        /// data, and extras (an intent inside one in braces).
        /// </summary>
        public static string Intents()
        {
            return ApplicationHost.Invoke(() => string.Concat(ApplicationHost.ExternalIntents.Select(i => "intent " + Describe(i) + "\n")));
        }

        private static string Describe(Intent intent)
        {
            var text = new StringBuilder(intent.Action ?? "-");
            if (intent.Data != null)
            {
                text.Append(' ').Append(intent.Data);
            }

            foreach (var key in intent.Extras?.KeySet() ?? new List<string>())
            {
                var value = intent.Extras.Get(key);
                text.Append(' ').Append(key).Append('=').Append(value is Intent inner ? "{" + Describe(inner) + "}" : value?.ToString());
            }

            return text.ToString();
        }

        /// <summary>
        /// A push message as Firebase hands it to the app's messaging service: its data as KEY=VALUE words (a word
        /// without "=" goes on the value before it), e.g. "Type=7 Ids=[3] Title=News Message=A new article".
        /// </summary>
        public static void Push(string data)
        {
            var extras = new global::Android.OS.Bundle();
            string key = null;
            foreach (var word in data.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var equals = word.IndexOf('=');
                if (equals > 0)
                {
                    key = word.Substring(0, equals);
                    extras.PutString(key, word.Substring(equals + 1));
                }
                else if (key != null)
                {
                    extras.PutString(key, extras.GetString(key) + " " + word);
                }
            }

            ApplicationHost.Deliver(() =>
            {
                var intent = new Intent("com.google.firebase.MESSAGING_EVENT");
                foreach (var name in extras.KeySet())
                {
                    intent.PutExtra(name, extras.GetString(name));
                }

                ApplicationHost.Application.StartService(intent);
            });
            WaitUntilSettled();
        }

        /// <summary>
        /// The notifications the app keeps posted, one a line: number, tag, title and text.
        /// </summary>
        public static string Notifications()
        {
            return ApplicationHost.Invoke(() => string.Concat(ActiveNotifications().Select((n, i) => "notification " + i + " " + n.Tag
                + " \"" + n.Notification.Extras.GetString(Notification.ExtraTitle) + "\" \"" + n.Notification.Extras.GetString(Notification.ExtraText) + "\""
                + string.Concat(n.Notification.Actions.Select(a => " [" + a.Title + "]")) + "\n")));
        }

        /// <summary>
        /// Taps notification <paramref name="number"/> of the list, or its button titled <paramref name="button"/>: the
        /// intent is sent, and a tap on an auto-cancel notification removes it.
        /// </summary>
        public static void TapNotification(int number, string button = null)
        {
            ApplicationHost.Invoke(() =>
            {
                var posted = ActiveNotifications()[number];
                if (button != null)
                {
                    var action = posted.Notification.Actions.FirstOrDefault(a => a.Title == button) ?? throw new ArgumentException("no button " + button);
                    ApplicationHost.Deliver(() => action.ActionIntent.Send());
                    return;
                }

                if (posted.Notification.Flags.HasFlag(NotificationFlags.AutoCancel))
                {
                    Manager().Cancel(posted.Tag, posted.Id);
                }

                ApplicationHost.Deliver(() => posted.Notification.ContentIntent?.Send());
            });
            WaitUntilSettled();
        }

        private static NotificationManager Manager()
        {
            return (NotificationManager)ApplicationHost.Application.GetSystemService(Context.NotificationService);
        }

        private static StatusBarNotification[] ActiveNotifications()
        {
            return Manager().GetActiveNotifications();
        }

        /// <summary>
        /// Clicks the view with the given id name, or row <paramref name="row"/> of that list, as a finger does: a disabled
        /// view takes no click, and a popup that covers the screen (the app's notice) takes the touch in its place. What
        /// the app throws while it handles the click takes its crash path.
        /// </summary>
        public static void Tap(string id, int row = -1)
        {
            ApplicationHost.Invoke(() =>
            {
                var view = Find(id) ?? throw new ArgumentException("no visible view " + id);
                Action click;
                if (Cover(view) is View cover)
                {
                    // The finger lands on the popup over the view: on the first view in it that handles clicks.
                    click = Click(Walk(cover).FirstOrDefault(v => v.Clickable));
                }
                else if (row < 0)
                {
                    click = Click(view);
                }
                else if (view is AdapterView list && list.GetChildAt(row) is View item && TouchedOn(item) is View target)
                {
                    // A row that handles its own clicks (or whose content does) takes the touch, as on a phone; the list sees none.
                    click = Click(target);
                }
                else if (view is AdapterView adapterView)
                {
                    var touched = adapterView.GetChildAt(row);
                    click = adapterView.Enabled && touched?.Enabled != false ? () => adapterView.PerformItemClick(touched, row, adapterView.GetItemIdAtPosition(row)) : null;
                }
                else if (view is ViewGroup group && Rows(group) is List<View> rows && row < rows.Count)
                {
                    // The touch lands on the row, or on the first view in it that handles clicks (a field row's stack row).
                    click = Click(Walk(rows[row]).FirstOrDefault(v => v.Clickable) ?? rows[row]);
                }
                else
                {
                    throw new ArgumentException(id + " has no row " + row);
                }

                if (click != null)
                {
                    ApplicationHost.Deliver(click);
                }
            });
            WaitUntilSettled();
        }

        /// <summary>
        /// The click of a view, or null when none comes (no view, or a disabled one).
        /// </summary>
        private static Action Click(View view)
        {
            return view != null && view.Enabled ? () => view.PerformClick() : null;
        }

        /// <summary>
        /// The root of the popup over <paramref name="view"/> that covers the whole screen (a notice of the app's,
        /// as wide and high as the screen), or null when none lies over it.
        /// </summary>
        private static View Cover(View view)
        {
            var root = view;
            while (root.Parent is View parent)
            {
                root = parent;
            }

            var roots = ApplicationHost.VisibleRoots;
            for (int i = roots.Count - 1; i >= 0 && roots[i] != root; i--)
            {
                if (ApplicationHost.WindowOwner(roots[i]) is PopupWindow popup && popup.Width == ViewGroup.LayoutParams.MatchParent && popup.Height == ViewGroup.LayoutParams.MatchParent)
                {
                    return roots[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The rows of a group: its children; a group that shows one group only (a pager's frame, a pager at its page)
        /// has the rows of that one, and those are its children that handle a touch (the days of a strip, not the
        /// lines between them).
        /// </summary>
        private static List<View> Rows(ViewGroup group, bool wrapped = false)
        {
            var children = Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt).ToList();
            var shown = children.Where(OnScreen).ToList();
            if (shown.Count == 1 && shown[0] is ViewGroup inner && !inner.Clickable)
            {
                return Rows(inner, true);
            }

            return wrapped ? children.Where(c => Walk(c).Any(v => v.Clickable)).ToList() : children;
        }

        /// <summary>
        /// Swipes the pager with the given id name on to its next page, or with <paramref name="back"/> to its previous one.
        /// </summary>
        public static void Swipe(string id, bool back)
        {
            ApplicationHost.Invoke(() =>
            {
                var pager = Find(id) as AndroidX.ViewPager.Widget.ViewPager ?? throw new ArgumentException("no visible pager " + id);
                ApplicationHost.Deliver(() => pager.SetCurrentItem(pager.CurrentItem + (back ? -1 : 1), true));
            });
            WaitUntilSettled();
        }

        /// <summary>
        /// Draws a stroke with the finger across the view with the given id name (a signature on a pad): down, a few
        /// moves, up.
        /// </summary>
        public static void Draw(string id)
        {
            ApplicationHost.Invoke(() =>
            {
                var view = Find(id) ?? throw new ArgumentException("no visible view " + id);
                float[][] stroke = { new[] { 20f, 60f }, new[] { 60f, 20f }, new[] { 100f, 70f }, new[] { 140f, 30f }, new[] { 180f, 60f } };
                ApplicationHost.Deliver(() =>
                {
                    for (int i = 0; i < stroke.Length; i++)
                    {
                        var action = i == 0 ? MotionEventActions.Down : i == stroke.Length - 1 ? MotionEventActions.Up : MotionEventActions.Move;
                        view.DispatchTouchEvent(MotionEvent.Obtain(0, i * 20, action, stroke[i][0], stroke[i][1], 0));
                    }
                });
            });
            WaitUntilSettled();
        }

        /// <summary>
        /// A finger held on the view with the given id name until it is a long press, then lifted.
        /// </summary>
        public static void LongPress(string id)
        {
            Gesture(id, 2, (view, target, n) => MotionEvent.Obtain(0, n * 600, n == 0 ? MotionEventActions.Down : MotionEventActions.Up, 0, 0, 0));
        }

        /// <summary>
        /// A finger put on the view with the given id name at (X1, Y1) of it, moved in a few steps to (X2, Y2) and lifted
        /// there (a tablet dashboard's widget moved to another cell by its move icon). Each group gets the points in its
        /// own place (the view's and its parents' left and top edges added).
        /// </summary>
        public static void Drag(string id, float x1, float y1, float x2, float y2)
        {
            Gesture(id, 5, (view, target, step) =>
            {
                float x = x1 + (x2 - x1) * step / 4, y = y1 + (y2 - y1) * step / 4;
                for (var v = view; v != target; v = (View)v.Parent)
                {
                    x += v.Left - ((View)v.Parent).ScrollX;
                    y += v.Top - ((View)v.Parent).ScrollY;
                }

                var action = step == 0 ? MotionEventActions.Down : step == 4 ? MotionEventActions.Up : MotionEventActions.Move;
                return MotionEvent.Obtain(0, step * 20, action, x, y, 0);
            });
        }

        /// <summary>
        /// A finger's gesture of <paramref name="count"/> events on the view with the given id name, the screen laid out
        /// first. The first event goes its way as on a phone: each group around the view may take it
        /// (OnInterceptTouchEvent), then the view, then, back up, the first group whose OnTouchEvent takes it; that one gets
        /// the rest. <paramref name="at"/> gives the n-th event for a target, from the view the finger is on.
        /// </summary>
        private static void Gesture(string id, int count, Func<View, View, int, MotionEvent> at)
        {
            ApplicationHost.Invoke(() =>
            {
                ApplicationHost.Deliver(LayOutScreen);
                var view = Find(id) ?? throw new ArgumentException("no visible view " + id);
                ApplicationHost.Deliver(() =>
                {
                    var around = new List<ViewGroup>();
                    for (var parent = view.Parent as ViewGroup; parent != null; parent = parent.Parent as ViewGroup)
                    {
                        around.Insert(0, parent);
                    }

                    var stop = around.FindIndex(g => g.OnInterceptTouchEvent(at(view, g, 0)));
                    View taker = stop < 0 && view.DispatchTouchEvent(at(view, view, 0)) ? view : null;
                    for (int i = (stop < 0 ? around.Count : stop + 1) - 1; i >= 0 && taker == null; i--)
                    {
                        taker = around[i].OnTouchEvent(at(view, around[i], 0)) ? around[i] : null;
                    }

                    for (int n = 1; n < count && taker != null; n++)
                    {
                        var e = at(view, taker, n);
                        if (taker == view)
                        {
                            view.DispatchTouchEvent(e);
                        }
                        else
                        {
                            taker.OnTouchEvent(e);
                        }
                    }
                });
            });
            WaitUntilSettled();
        }

        /// <summary>
        /// Measures and lays out the view trees on the screen at the screen's size, as the phone does before it draws
        /// them and before a finger lands on them (a group places its children at its top left corner, unless it lays
        /// them out itself).
        /// </summary>
        private static void LayOutScreen()
        {
            var metrics = Resources.System.DisplayMetrics;
            foreach (var root in ApplicationHost.VisibleRoots)
            {
                root.Measure(View.MeasureSpec.MakeMeasureSpec(metrics.WidthPixels, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(metrics.HeightPixels, MeasureSpecMode.Exactly));
                root.Layout(0, 0, root.MeasuredWidth, root.MeasuredHeight);
            }
        }

        /// <summary>
        /// The view that takes a finger put on a list row's first text: the innermost view around that text
        /// (the row included) that handles clicks, or null when none does.
        /// </summary>
        private static View TouchedOn(View row)
        {
            for (var touched = Walk(row).OfType<TextView>().FirstOrDefault() as View ?? row; touched != null; touched = touched == row ? null : touched.Parent as View)
            {
                if (touched.Clickable)
                {
                    return touched;
                }
            }

            return null;
        }

        /// <summary>
        /// Taps the view with the given id name and enters text into it, as the finger and the keyboard do.
        /// </summary>
        public static void Type(string id, string text)
        {
            ApplicationHost.Invoke(() =>
            {
                var view = Find(id) as TextView ?? throw new ArgumentException("no visible text field " + id);

                // The finger taps the field first, so the page sees the touch it reacts to (a focus switch, …).
                ApplicationHost.Deliver(() =>
                {
                    view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, 0, 0));
                    view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 0, 0, 0));
                    view.RequestFocus();
                    view.Text = text;
                });
            });
            ApplicationHost.WaitForIdle();
        }

        /// <summary>
        /// The topmost visible view whose id has the given name; "SECTION/ID" looks for ID inside the view named SECTION
        /// (a field whose inner views share their id names with the other fields).
        /// </summary>
        public static View Find(string id)
        {
            var slash = id.IndexOf('/');
            if (slash > 0)
            {
                var section = Find(id.Substring(0, slash));
                return section == null ? null : ApplicationHost.Invoke(() => Within(section, id.Substring(slash + 1)));
            }

            return ApplicationHost.Invoke(() =>
            {
                foreach (var root in ApplicationHost.VisibleRoots.Reverse())
                {
                    var found = Walk(root).LastOrDefault(v => IdName(v) == id);
                    if (found != null)
                    {
                        return found;
                    }
                }

                return null;
            });
        }

        /// <summary>
        /// The view at a path inside a view: "ID", "ID/…", or "N/…" for its N-th child (a field the app adds without an id).
        /// </summary>
        private static View Within(View view, string path)
        {
            var parts = path.Split('/', 2);
            var found = int.TryParse(parts[0], out var n) && view is ViewGroup group ? group.GetChildAt(n) : Walk(view).LastOrDefault(v => IdName(v) == parts[0]);
            return parts.Length == 1 || found == null ? found : Within(found, parts[1]);
        }

        private static IEnumerable<View> Walk(View view)
        {
            if (!OnScreen(view))
            {
                yield break;
            }

            yield return view;
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    foreach (var child in Walk(group.GetChildAt(i)))
                    {
                        yield return child;
                    }
                }
            }
        }

        /// <summary>
        /// Whether a view is visible and within the screen: of a pager's pages only the current one is.
        /// </summary>
        private static bool OnScreen(View view)
        {
            return view != null && view.Visibility == ViewStates.Visible
                && !(view.Parent is global::AndroidX.ViewPager.Widget.ViewPager pager && !pager.IsCurrentPage(view));
        }

        private static void Print(View view, int depth, string row, StringBuilder text)
        {
            if (!OnScreen(view))
            {
                return;
            }

            var line = new StringBuilder(new string(' ', depth * 2));
            if (row != null)
            {
                line.Append('[').Append(row).Append("] ");
            }

            line.Append(view.GetType().Name);
            var name = IdName(view);
            if (name != null)
            {
                line.Append(" #").Append(name);
            }

            if (view is TextView textView)
            {
                if (!string.IsNullOrEmpty(textView.Text))
                {
                    line.Append(" \"").Append(textView.Text.Replace("\n", "\\n")).Append('"');
                }

                if (!string.IsNullOrEmpty(textView.Hint))
                {
                    line.Append(" hint=\"").Append(textView.Hint).Append('"');
                }
            }

            if (view is global::Android.Webkit.WebView web && PageText(web) is string page && page.Length > 0)
            {
                if (web.Url != null && web.Url.StartsWith("file:///android_asset/", StringComparison.Ordinal))
                {
                    // An asset's page shows its address before its text (a viewer's ?file=…).
                    line.Append(" url=\"").Append(web.Url).Append('"');
                }

                line.Append(" \"").Append(page).Append('"');
            }
            else if (view is global::Android.Webkit.WebView shown && !string.IsNullOrEmpty(shown.Url))
            {
                line.Append(" url=\"").Append(shown.Url).Append('"');
            }

            if (view is CompoundButton button)
            {
                line.Append(button.Checked ? " [x]" : " [ ]");
            }
            else if (view.GetType().GetProperty("IsChecked")?.GetValue(view) is bool on)
            {
                // A switch the app draws itself (a View with IsChecked) shows its state the same way.
                line.Append(on ? " [x]" : " [ ]");
            }

            if (!view.Enabled)
            {
                line.Append(" (disabled)");
            }

            text.AppendLine(line.ToString());
            if (view is ViewGroup group)
            {
                var rows = view is AdapterView;
                for (int i = 0; i < group.ChildCount; i++)
                {
                    Print(group.GetChildAt(i), depth + 1, rows ? i.ToString() : null, text);
                }
            }
        }

        /// <summary>
        /// The text a web view shows of the data it loaded: without scripts, styles and tags, its spaces collapsed.
        /// </summary>
        private static string PageText(global::Android.Webkit.WebView web)
        {
            var data = typeof(global::Android.Webkit.WebView).GetProperty("Data", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(web) as string;
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }

            var text = System.Text.RegularExpressions.Regex.Replace(data, "<(script|style)[^>]*>.*?</\\1>", " ", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            text = System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", " ");
            text = System.Net.WebUtility.HtmlDecode(text);
            return System.Text.RegularExpressions.Regex.Replace(text, "\\s+", " ").Trim();
        }

        private static string IdName(View view)
        {
            if (view.Id <= 0)
            {
                return null;
            }

            try
            {
                return view.Resources?.GetResourceEntryName(view.Id);
            }
            catch (Exception)
            {
                return FrameworkIdName(view.Id);
            }
        }

        /// <summary>
        /// Waits until the app is idle, or until it shows an alert and has nothing else to do: a handler that awaits
        /// the user's answer to the alert (log off asks first) waits for the next tap, as the phone does.
        /// </summary>
        private static void WaitUntilSettled()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!ApplicationHost.WaitForIdle(200, 1000))
            {
                if (clock.ElapsedMilliseconds >= 30000 || (ApplicationHost.WaitForIdle(200, 1000, false) && Find("button1") != null))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The name of a framework id (android.R.id), as the platform's own dialogs use them: "button1" is the positive button.
        /// </summary>
        private static string FrameworkIdName(int id)
        {
            var field = typeof(global::Android.Resource.Id).GetFields()
                .FirstOrDefault(f => f.IsLiteral && f.FieldType == typeof(int) && (int)f.GetRawConstantValue() == id);
            return field == null ? null : char.ToLowerInvariant(field.Name[0]) + field.Name.Substring(1);
        }

        private static string FindResourcesFolder()
        {
            var copied = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (Directory.Exists(Path.Combine(copied, "layout")))
            {
                return copied;
            }

            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(dir.FullName, "MidaTo", "Resources");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }

            throw new DirectoryNotFoundException("MidaTo/Resources was not found");
        }
    }
}
