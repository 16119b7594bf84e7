// Stand-in for the Android platform: the device's activity stack. Activities are started from intents
// (explicit: the .NET type they name; implicit: an activity of the app whose [IntentFilter] matches, else the
// intent is recorded as sent outside the app), and driven through their lifecycle on the UI thread the way
// Android does: the caller is paused, the new activity is created, started and resumed, then the caller is
// stopped; Finish pauses the top activity, delivers its result to the activity that started it for one,
// restarts and resumes the one below, then stops and destroys it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    public static partial class ApplicationHost
    {
        /// <summary>
        /// The lifecycle states of an activity.
        /// </summary>
        internal enum ActivityState
        {
            Initialized,
            Created,
            Started,
            Resumed,
            Paused,
            Stopped,
            Destroyed,
        }

        /// <summary>
        /// An activity of the stack with what the device knows about it.
        /// </summary>
        internal sealed class ActivityRecord
        {
            public Activity Activity;
            public ActivityState State;
            public int RequestCode = -1;
            public Activity ResultTo;
            public bool NoHistory;
            public readonly List<Action> PendingResults = new List<Action>();
        }

        /// <summary>
        /// The back key, on the UI thread: goes to the window on top when it takes keys (a dialog, a
        /// focusable popup), else to the top activity's OnBackPressed.
        /// </summary>
        public static void Back()
        {
            Invoke(() =>
            {
                Action onBack = null;
                FindBackHandler(ref onBack);
                if (onBack != null)
                {
                    onBack();
                    return;
                }
                CurrentActivity?.OnBackPressed();
            });
        }

        static partial void FindBackHandler(ref Action onBack);

        /// <summary>
        /// The home key and then the app's icon again, on the UI thread: the top activity is stopped and comes back
        /// (restarted and resumed).
        /// </summary>
        public static void HomeAndReturn()
        {
            Invoke(() =>
            {
                var top = Top;
                if (top != null)
                {
                    Stop(top);
                    Resume(top);
                }
            });
        }

        /// <summary>The state of an activity.</summary>
        internal static ActivityState StateOf(Activity activity)
        {
            lock (Gate)
            {
                return Find(activity)?.State ?? ActivityState.Destroyed;
            }
        }

        private static ActivityRecord Find(Activity activity)
        {
            lock (Gate)
            {
                return Stack.LastOrDefault(r => ReferenceEquals(r.Activity, activity));
            }
        }

        private static ActivityRecord Top
        {
            get
            {
                lock (Gate)
                {
                    return Stack.Count == 0 ? null : Stack[Stack.Count - 1];
                }
            }
        }

        /// <summary>Starts the activity an intent names; the launch runs as a message of the UI thread.</summary>
        internal static void StartActivity(Context from, Intent intent, int requestCode, Bundle options)
        {
            if (intent == null)
            {
                throw new ArgumentNullException(nameof(intent));
            }
            var copy = new Intent(intent);
            Later(() => Launch(from, copy, requestCode));
        }

        private static Type ResolveActivity(Intent intent)
        {
            Type type = intent.ComponentType;
            if (type != null)
            {
                return typeof(Activity).IsAssignableFrom(type) ? type : null;
            }
            if (intent.Action == null || AppAssembly == null)
            {
                return null;
            }
            // Only the action is compared here, and only against the app's own activities, taking
            // the first match; Android's intent resolution also checks categories and data, can
            // pick another app's activity, and shows a chooser when several activities match.
            return ComponentTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
                && t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f => f.Actions != null && f.Actions.Contains(intent.Action)));
        }

        /// <summary>The concrete classes of the app assembly.</summary>
        internal static IEnumerable<Type> ComponentTypes()
        {
            if (AppAssembly == null)
            {
                return Enumerable.Empty<Type>();
            }
            Type[] types;
            try
            {
                types = AppAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types.Where(t => t.IsClass && !t.IsAbstract);
        }

        /// <summary>Launches an activity (on the UI thread).</summary>
        internal static void Launch(Context from, Intent intent, int requestCode)
        {
            Type type = ResolveActivity(intent);
            // On Android the document picker is a separate activity that pauses the caller and
            // usually returns a content URI; here the caller stays resumed and gets a file URI
            // built from the picked path straight away.
            if (type == null && intent.Action == Intent.ActionOpenDocument && DocumentPicker.Take() is string picked)
            {
                // The document picker hands back the file the device was given ("document FILE").
                (from as Activity)?.PerformActivityResult(requestCode, Result.Ok, new Intent(null, Android.Net.Uri.Parse("file://" + picked)));
                return;
            }

            // An intent that no activity of the app takes is only recorded here; Android would
            // start another app's activity or throw ActivityNotFoundException.
            if (type == null)
            {
                lock (Gate)
                {
                    External.Add(intent);
                }
                return;
            }
            var attribute = type.GetCustomAttribute<ActivityAttribute>(false);
            LaunchMode mode = attribute?.LaunchMode ?? LaunchMode.Multiple;
            ActivityFlags flags = intent.Flags;
            bool singleTop = (flags & ActivityFlags.SingleTop) != 0 || mode == LaunchMode.SingleTop;
            // SingleTask and SingleInstance only clear the activities above the existing instance
            // in the one stack here; on Android they can also put the activity in another task,
            // and SingleInstance keeps it alone in its own task.
            bool clearTop = (flags & ActivityFlags.ClearTop) != 0 || mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance;
            bool keepExisting = singleTop || mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance;
            Activity caller = from as Activity;
            if (intent.Component == null)
            {
                intent.SetClass(from, type);
            }

            var toDestroy = new List<ActivityRecord>();
            ActivityRecord existing;
            lock (Gate)
            {
                existing = Stack.LastOrDefault(r => r.Activity.GetType() == type && r.State != ActivityState.Destroyed);
            }

            // NewTask counts here only together with ClearTask, which empties the whole stack;
            // NewTask alone adds to the single stack, where Android could start or bring forward a
            // separate task.
            if ((flags & ActivityFlags.NewTask) != 0 && (flags & ActivityFlags.ClearTask) != 0)
            {
                lock (Gate)
                {
                    toDestroy.AddRange(Stack);
                }
                existing = null;
            }
            else if (existing != null && clearTop)
            {
                lock (Gate)
                {
                    int index = Stack.IndexOf(existing);
                    toDestroy.AddRange(Stack.Skip(index + 1));
                }
                if (!keepExisting)
                {
                    toDestroy.Insert(0, existing);
                    existing = null;
                }
            }
            else if (existing != null && singleTop && ReferenceEquals(existing, Top))
            {
                // The top instance is reused: it is paused, gets the new intent and resumes.
            }
            else
            {
                existing = null;
            }

            ActivityRecord previous = Top;
            if (previous != null && previous.State == ActivityState.Resumed)
            {
                Pause(previous);
            }

            if (existing != null)
            {
                // Activities above are finished; the kept instance gets the new intent and comes back.
                foreach (var record in Enumerable.Reverse(toDestroy))
                {
                    Destroy(record);
                }
                existing.Activity.Intent = intent;
                existing.Activity.PerformNewIntent(intent);
                BringToFront(existing);
                return;
            }

            var activity = (Activity)Create(type);
            activity.Intent = intent;
            var newRecord = new ActivityRecord
            {
                Activity = activity,
                State = ActivityState.Initialized,
                RequestCode = requestCode,
                ResultTo = requestCode >= 0 ? caller : null,
                NoHistory = (flags & ActivityFlags.NoHistory) != 0 || (attribute?.NoHistory ?? false),
            };
            lock (Gate)
            {
                Stack.Add(newRecord);
            }
            if (attribute != null && attribute.ScreenOrientation != ScreenOrientation.Unspecified)
            {
                activity.RequestedOrientation = attribute.ScreenOrientation;
            }
            newRecord.State = ActivityState.Created;
            // PerformCreate always gets null here, unlike Android, which passes the saved Bundle
            // when it recreates an activity.
            activity.PerformCreate(null);
            if (!activity.IsFinishing)
            {
                newRecord.State = ActivityState.Started;
                activity.PerformStart();
            }
            if (!activity.IsFinishing)
            {
                newRecord.State = ActivityState.Resumed;
                activity.PerformResume();
                activity.MakeVisible();
            }

            foreach (var record in Enumerable.Reverse(toDestroy))
            {
                Destroy(record);
            }
            if (previous != null && !toDestroy.Contains(previous) && previous.State != ActivityState.Destroyed)
            {
                Stop(previous);
                if (previous.NoHistory && !previous.Activity.IsFinishing)
                {
                    previous.Activity.Finish();
                }
            }
        }

        private static void BringToFront(ActivityRecord record)
        {
            lock (Gate)
            {
                Stack.Remove(record);
                Stack.Add(record);
            }
            Resume(record);
        }

        private static void Pause(ActivityRecord record)
        {
            if (record.State != ActivityState.Resumed)
            {
                return;
            }
            record.State = ActivityState.Paused;
            record.Activity.PerformPause();
        }

        private static void Stop(ActivityRecord record)
        {
            Pause(record);
            if (record.State != ActivityState.Paused && record.State != ActivityState.Started && record.State != ActivityState.Created)
            {
                return;
            }
            if (record.State != ActivityState.Created)
            {
                record.State = ActivityState.Stopped;
                record.Activity.PerformStop(!record.Activity.IsFinishing);
            }
            else
            {
                record.State = ActivityState.Stopped;
            }
        }

        private static void Resume(ActivityRecord record)
        {
            if (record.State == ActivityState.Stopped)
            {
                record.Activity.PerformRestart();
                record.State = ActivityState.Started;
                record.Activity.PerformStart();
            }
            foreach (var result in record.PendingResults.ToList())
            {
                record.PendingResults.Remove(result);
                result();
            }
            if (record.State == ActivityState.Started || record.State == ActivityState.Paused)
            {
                record.State = ActivityState.Resumed;
                record.Activity.PerformResume();
                record.Activity.MakeVisible();
            }
        }

        private static void Destroy(ActivityRecord record)
        {
            if (record.State == ActivityState.Destroyed)
            {
                return;
            }
            record.Activity.MarkFinishing();
            Stop(record);
            record.State = ActivityState.Destroyed;
            bool empty;
            lock (Gate)
            {
                Stack.Remove(record);
                empty = Stack.Count == 0;
            }
            record.Activity.PerformDestroy();
            record.Activity.RemoveWindow();
            DeliverResult(record);
            if (empty)
            {
                AllActivitiesFinished?.Invoke();
            }
        }

        private static void DeliverResult(ActivityRecord record)
        {
            if (record.RequestCode < 0 || record.ResultTo == null)
            {
                return;
            }
            ActivityRecord target = Find(record.ResultTo);
            if (target == null || target.State == ActivityState.Destroyed)
            {
                return;
            }
            int requestCode = record.RequestCode;
            Result resultCode = record.Activity.ResultCodeValue;
            Intent data = record.Activity.ResultData;
            record.RequestCode = -1;
            Action deliver = () => target.Activity.PerformActivityResult(requestCode, resultCode, data);
            if (target.State == ActivityState.Resumed)
            {
                deliver();
            }
            else
            {
                target.PendingResults.Add(deliver);
            }
        }

        /// <summary>Finishes an activity; runs as a message of the UI thread.</summary>
        internal static void Finish(Activity activity)
        {
            Later(() =>
            {
                ActivityRecord record = Find(activity);
                if (record == null || record.State == ActivityState.Destroyed)
                {
                    return;
                }
                if (!ReferenceEquals(record, Top))
                {
                    Destroy(record);
                    return;
                }
                Pause(record);
                ActivityRecord below;
                lock (Gate)
                {
                    int index = Stack.IndexOf(record);
                    below = index > 0 ? Stack[index - 1] : null;
                }
                // The result goes to the activity below before it resumes.
                if (below != null && record.RequestCode >= 0 && ReferenceEquals(record.ResultTo, below.Activity))
                {
                    int requestCode = record.RequestCode;
                    Result resultCode = record.Activity.ResultCodeValue;
                    Intent data = record.Activity.ResultData;
                    record.RequestCode = -1;
                    below.PendingResults.Add(() => below.Activity.PerformActivityResult(requestCode, resultCode, data));
                }
                if (below != null)
                {
                    Resume(below);
                }
                Destroy(record);
            });
        }
    }
}
