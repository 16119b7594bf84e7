// Stand-in for the Android platform (Xamarin.Android binding): the system services of Android.App:
// ActivityManager (the app's process and services), AlarmManager (alarms are kept and fire when the device lets time pass),
// PendingIntent, DownloadManager (downloads are recorded, and each is fetched in the background into the device's
// external storage, e.g. Download/NAME; its end is broadcast, failed with the HTTP status when the server refuses it),
// and the related enums.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// How important a process is to the user.
    /// </summary>
    public enum Importance
    {
        /// <summary>In the foreground.</summary>
        Foreground = 100,
        /// <summary>Runs a foreground service.</summary>
        ForegroundService = 125,
        /// <summary>Visible.</summary>
        Visible = 200,
        /// <summary>Perceptible.</summary>
        Perceptible = 230,
        /// <summary>Runs a service.</summary>
        Service = 300,
        /// <summary>Cached.</summary>
        Cached = 400,
        /// <summary>In the background.</summary>
        Background = 400,
        /// <summary>Not running.</summary>
        Gone = 1000,
    }

    /// <summary>
    /// Information about the processes and services of the device.
    /// </summary>
    public partial class ActivityManager : Java.Lang.Object
    {
        /// <summary>
        /// A running process.
        /// </summary>
        public partial class RunningAppProcessInfo : Java.Lang.Object
        {
            /// <summary>Creates the information.</summary>
            public RunningAppProcessInfo()
            {
            }

            /// <summary>The process name (the package name).</summary>
            public string ProcessName { get; set; }

            /// <summary>The process id.</summary>
            public int Pid { get; set; }

            /// <summary>How important the process is.</summary>
            public Importance Importance { get; set; }
        }

        /// <summary>
        /// A running service.
        /// </summary>
        public partial class RunningServiceInfo : Java.Lang.Object
        {
            /// <summary>Creates the information.</summary>
            public RunningServiceInfo()
            {
            }

            /// <summary>The service.</summary>
            public ComponentName Service { get; set; }

            /// <summary>Whether it runs in the foreground.</summary>
            public bool Foreground { get; set; }

            /// <summary>Whether it was started.</summary>
            public bool Started { get; set; }
        }

        internal ActivityManager()
        {
        }

        /// <summary>
        /// The app's process: in the foreground while an activity is resumed, else in the background.
        /// </summary>
        public IList<RunningAppProcessInfo> RunningAppProcesses
        {
            get
            {
                var top = ApplicationHost.CurrentActivity;
                bool foreground = top != null && ApplicationHost.StateOf(top) == ApplicationHost.ActivityState.Resumed;
                return new List<RunningAppProcessInfo>
                {
                    new RunningAppProcessInfo
                    {
                        ProcessName = ApplicationHost.PackageName,
                        Pid = System.Environment.ProcessId,
                        Importance = foreground ? Importance.Foreground : Importance.Background,
                    },
                };
            }
        }

        /// <summary>The running services (at most <paramref name="maxNum"/>).</summary>
        public IList<RunningServiceInfo> GetRunningServices(int maxNum)
        {
            return ApplicationHost.Services.Take(maxNum).Select(s => new RunningServiceInfo
            {
                Service = new ComponentName(ApplicationHost.PackageName, s.GetType().FullName.Replace('+', '.')),
                Foreground = s.ForegroundNotification != null,
                Started = true,
            }).ToList();
        }

    }

    /// <summary>
    /// The kinds of alarms.
    /// </summary>
    public enum AlarmType
    {
        /// <summary>Wall clock time, waking the device.</summary>
        RtcWakeup = 0,
        /// <summary>Wall clock time.</summary>
        Rtc = 1,
        /// <summary>Time since boot, waking the device.</summary>
        ElapsedRealtimeWakeup = 2,
        /// <summary>Time since boot.</summary>
        ElapsedRealtime = 3,
    }

    /// <summary>
    /// Flags of PendingIntent.
    /// </summary>
    [Flags]
    public enum PendingIntentFlags
    {
        /// <summary>Use once.</summary>
        OneShot = 0x40000000,
        /// <summary>Return null if it does not exist.</summary>
        NoCreate = 0x20000000,
        /// <summary>Cancel the existing one.</summary>
        CancelCurrent = 0x10000000,
        /// <summary>Update the existing one's extras.</summary>
        UpdateCurrent = 0x8000000,
        /// <summary>Immutable.</summary>
        Immutable = 0x4000000,
        /// <summary>Mutable.</summary>
        Mutable = 0x2000000,
    }

    /// <summary>
    /// An intent to be sent later, on behalf of the app.
    /// </summary>
    public sealed partial class PendingIntent : Java.Lang.Object
    {
        private enum Kind
        {
            Activity,
            Broadcast,
            Service,
        }

        private readonly Kind kind;
        private readonly Context context;

        private PendingIntent(Kind kind, Context context, int requestCode, Intent intent)
        {
            this.kind = kind;
            this.context = context;
            RequestCode = requestCode;
            Intent = intent == null ? null : new Intent(intent);
        }

        /// <summary>The request code.</summary>
        internal int RequestCode { get; }

        /// <summary>The intent sent.</summary>
        internal Intent Intent { get; }

        /// <summary>A pending intent that starts an activity.</summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, [Android.Runtime.GeneratedEnum] PendingIntentFlags flags)
        {
            return new PendingIntent(Kind.Activity, context, requestCode, intent);
        }

        /// <summary>A pending intent that sends a broadcast.</summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, [Android.Runtime.GeneratedEnum] PendingIntentFlags flags)
        {
            return new PendingIntent(Kind.Broadcast, context, requestCode, intent);
        }

        /// <summary>A pending intent that starts a service.</summary>
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, [Android.Runtime.GeneratedEnum] PendingIntentFlags flags)
        {
            return new PendingIntent(Kind.Service, context, requestCode, intent);
        }

        /// <summary>Sends the intent now.</summary>
        public void Send()
        {
            switch (kind)
            {
                case Kind.Activity:
                    context.StartActivity(Intent);
                    break;
                case Kind.Broadcast:
                    context.SendBroadcast(Intent);
                    break;
                case Kind.Service:
                    context.StartService(Intent);
                    break;
            }
        }

        /// <summary>Cancels the pending intent.</summary>
        public void Cancel()
        {
        }

        /// <summary>Same kind, request code and intent target.</summary>
        internal bool SameAs(PendingIntent other)
        {
            return other != null && other.kind == kind && other.RequestCode == RequestCode
                && other.Intent?.Action == Intent?.Action && other.Intent?.ComponentType == Intent?.ComponentType;
        }
    }

    /// <summary>
    /// Schedules intents; the stand-in records the alarms and fires them when the device lets time pass.
    /// </summary>
    public partial class AlarmManager : Java.Lang.Object
    {
        /// <summary>
        /// An alarm set.
        /// </summary>
        internal sealed class Alarm
        {
            public AlarmType Type;
            public long TriggerAtMillis;
            public long IntervalMillis;
            public PendingIntent Operation;
        }

        private readonly List<Alarm> alarms = new List<Alarm>();

        /// <summary>Fifteen minutes.</summary>
        public const long IntervalFifteenMinutes = 15 * 60 * 1000;
        /// <summary>Half an hour.</summary>
        public const long IntervalHalfHour = 2 * IntervalFifteenMinutes;
        /// <summary>An hour.</summary>
        public const long IntervalHour = 2 * IntervalHalfHour;

        internal AlarmManager()
        {
        }

        /// <summary>The alarms set.</summary>
        internal IReadOnlyList<Alarm> Alarms
        {
            get
            {
                lock (alarms)
                {
                    return alarms.ToList();
                }
            }
        }

        private void Add(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
        {
            lock (alarms)
            {
                alarms.RemoveAll(a => a.Operation.SameAs(operation));
                alarms.Add(new Alarm { Type = type, TriggerAtMillis = triggerAtMillis, IntervalMillis = intervalMillis, Operation = operation });
            }
        }

        /// <summary>Sets an alarm.</summary>
        public void Set([Android.Runtime.GeneratedEnum] AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Add(type, triggerAtMillis, 0, operation);
        }

        /// <summary>
        /// The device lets time pass: its clocks (SystemClock, and the wall clock that alarms are set on) move on by
        /// <paramref name="millis"/>, and the alarms due by then fire in the order of their times (a repeating one is
        /// set again).
        /// </summary>
        public void LetTimePass(long millis)
        {
            Android.OS.SystemClock.Passed += millis;
            while (true)
            {
                Alarm due;
                lock (alarms)
                {
                    due = alarms.Where(a => a.TriggerAtMillis <= Now(a.Type)).OrderBy(a => a.TriggerAtMillis - Now(a.Type)).FirstOrDefault();
                    if (due == null)
                    {
                        return;
                    }

                    alarms.Remove(due);
                    if (due.IntervalMillis > 0)
                    {
                        alarms.Add(new Alarm { Type = due.Type, TriggerAtMillis = due.TriggerAtMillis + due.IntervalMillis, IntervalMillis = due.IntervalMillis, Operation = due.Operation });
                    }
                }

                due.Operation.Send();
            }
        }

        /// <summary>The time of the clock an alarm type is set on: since boot, or the wall clock (ms since 1970).</summary>
        private static long Now(AlarmType type)
        {
            return type == AlarmType.ElapsedRealtime || type == AlarmType.ElapsedRealtimeWakeup
                ? Android.OS.SystemClock.ElapsedRealtime()
                : DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + Android.OS.SystemClock.Passed;
        }

        /// <summary>Cancels the alarms of <paramref name="operation"/>.</summary>
        public void Cancel(PendingIntent operation)
        {
            lock (alarms)
            {
                alarms.RemoveAll(a => a.Operation.SameAs(operation));
            }
        }
    }

    /// <summary>
    /// The status of a download.
    /// </summary>
    [Flags]
    public enum DownloadStatus
    {
        /// <summary>Waiting to start.</summary>
        Pending = 1,
        /// <summary>Running.</summary>
        Running = 2,
        /// <summary>Paused.</summary>
        Paused = 4,
        /// <summary>Done.</summary>
        Successful = 8,
        /// <summary>Failed.</summary>
        Failed = 16,
    }

    /// <summary>
    /// Whether a download shows a notification.
    /// </summary>
    public enum DownloadVisibility
    {
        /// <summary>While running.</summary>
        Visible = 0,
        /// <summary>While running and when done.</summary>
        VisibleNotifyCompleted = 1,
        /// <summary>Never.</summary>
        Hidden = 2,
        /// <summary>Only when done.</summary>
        VisibleNotifyOnlyCompletion = 3,
    }

    /// <summary>
    /// Downloads files; the stand-in records the requests and reports them pending.
    /// </summary>
    public partial class DownloadManager : Java.Lang.Object
    {
        /// <summary>The broadcast sent when a download ends.</summary>
        public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE";
        /// <summary>The extra with the download id.</summary>
        public const string ExtraDownloadId = "extra_download_id";
        /// <summary>The column of the id.</summary>
        public const string ColumnId = "_id";
        /// <summary>The column of the status.</summary>
        public const string ColumnStatus = "status";
        /// <summary>The column of the failure reason.</summary>
        public const string ColumnReason = "reason";
        /// <summary>The column of the bytes downloaded.</summary>
        public const string ColumnBytesSoFar = "bytes_so_far";
        /// <summary>The column of the total size.</summary>
        public const string ColumnTotalSizeBytes = "total_size";
        /// <summary>The column of the local URI.</summary>
        public const string ColumnLocalUri = "local_uri";
        /// <summary>The column of the title.</summary>
        public const string ColumnTitle = "title";

        /// <summary>
        /// A download to make.
        /// </summary>
        public partial class Request : Java.Lang.Object
        {
            /// <summary>Creates a request for <paramref name="uri"/>.</summary>
            public Request(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            /// <summary>The URI.</summary>
            internal Android.Net.Uri Uri { get; }

            /// <summary>The title.</summary>
            internal string Title { get; private set; }

            /// <summary>The destination folder type and file name.</summary>
            internal string Destination { get; private set; }

            /// <summary>Pending until the fetch ends, then successful or failed.</summary>
            internal DownloadStatus Status { get; set; } = DownloadStatus.Pending;

            /// <summary>Why it failed: the server's HTTP status code, as Android reports it.</summary>
            internal int Reason { get; set; }

            /// <summary>Sets the destination in a public folder of the external storage.</summary>
            public Request SetDestinationInExternalPublicDir(string dirType, string subPath)
            {
                Destination = System.IO.Path.Combine(dirType ?? string.Empty, subPath ?? string.Empty);
                return this;
            }

            /// <summary>Sets whether a notification shows.</summary>
            public Request SetNotificationVisibility(DownloadVisibility visibility)
            {
                return this;
            }

            /// <summary>Sets the title.</summary>
            public Request SetTitle(string title)
            {
                Title = title;
                return this;
            }

        }

        /// <summary>
        /// A query of downloads.
        /// </summary>
        public partial class Query : Java.Lang.Object
        {
            /// <summary>Creates a query of every download.</summary>
            public Query()
            {
            }

            /// <summary>The ids asked for.</summary>
            internal long[] Ids { get; private set; }

            /// <summary>Limits the query to some ids.</summary>
            public Query SetFilterById(params long[] ids)
            {
                Ids = ids;
                return this;
            }
        }

        private readonly List<Request> requests = new List<Request>();

        internal DownloadManager()
        {
        }

        /// <summary>Queues a download; returns its id.</summary>
        public long Enqueue(Request request)
        {
            lock (requests)
            {
                requests.Add(request);
                long id = requests.Count;
                var path = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, request.Destination ?? System.IO.Path.GetFileName(request.Uri.Path));
                System.Threading.Tasks.Task.Run(async () =>
                {
                    using (var client = new System.Net.Http.HttpClient())
                    {
                        try
                        {
                            var response = await client.GetAsync(request.Uri.ToString());
                            if (response.IsSuccessStatusCode)
                            {
                                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                                System.IO.File.WriteAllBytes(path, await response.Content.ReadAsByteArrayAsync());
                            }
                            request.Reason = response.IsSuccessStatusCode ? 0 : (int)response.StatusCode;
                            request.Status = response.IsSuccessStatusCode ? DownloadStatus.Successful : DownloadStatus.Failed;
                        }
                        catch (System.Net.Http.HttpRequestException)
                        {
                            // No connection to the server: ERROR_HTTP_DATA_ERROR, as the system's DownloadManager reports it.
                            request.Reason = 1004;
                            request.Status = DownloadStatus.Failed;
                        }
                    }
                    // The download's end is broadcast to the app, as the system's DownloadManager does.
                    Application.Context.SendBroadcast(new Intent(ActionDownloadComplete).PutExtra(ExtraDownloadId, id));
                });
                return id;
            }
        }

        /// <summary>Queries downloads: one row per request, with its status and reason.</summary>
        public Android.Database.ICursor InvokeQuery(Query query)
        {
            var rows = new List<object[]>();
            lock (requests)
            {
                for (int i = 0; i < requests.Count; i++)
                {
                    long id = i + 1;
                    if (query?.Ids == null || query.Ids.Contains(id))
                    {
                        rows.Add(new object[] { id, (int)requests[i].Status, requests[i].Reason, 0, -1, null, requests[i].Title });
                    }
                }
            }
            return new DownloadCursor(rows);
        }

        /// <summary>
        /// The rows of a download query.
        /// </summary>
        private sealed class DownloadCursor : Java.Lang.Object, Android.Database.ICursor
        {
            private static readonly string[] Columns = { ColumnId, ColumnStatus, ColumnReason, ColumnBytesSoFar, ColumnTotalSizeBytes, ColumnLocalUri, ColumnTitle };
            private readonly List<object[]> rows;
            private int position = -1;

            public DownloadCursor(List<object[]> rows)
            {
                this.rows = rows;
            }

            /// <inheritdoc/>
            public int Count => rows.Count;

            /// <inheritdoc/>
            public void Close()
            {
            }

            /// <inheritdoc/>
            public int GetColumnIndex(string columnName) => Array.IndexOf(Columns, columnName);

            /// <inheritdoc/>
            public int GetColumnIndexOrThrow(string columnName)
            {
                int index = GetColumnIndex(columnName);
                if (index < 0)
                {
                    throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist");
                }
                return index;
            }

            private object Value(int columnIndex)
            {
                if (position < 0 || position >= rows.Count)
                {
                    throw new Java.Lang.IllegalStateException("The cursor is not on a row.");
                }
                return rows[position][columnIndex];
            }

            /// <inheritdoc/>
            public int GetInt(int columnIndex) => Convert.ToInt32(Value(columnIndex) ?? 0);

            /// <inheritdoc/>
            public string GetString(int columnIndex) => Value(columnIndex)?.ToString();

            /// <inheritdoc/>
            public bool MoveToFirst() => MoveToPosition(0);

            /// <inheritdoc/>
            public bool MoveToPosition(int position)
            {
                if (position < 0 || position >= rows.Count)
                {
                    return false;
                }
                this.position = position;
                return true;
            }
        }
    }
}
