// Stand-in for the Android platform: the device that runs the app (the part of Android that starts the
// process, creates the Application, and drives activities, services and broadcasts). The device runner and
// the tests drive the app through this class.
//
// How to run an app:
//   ApplicationHost.DataDirectory = "/path/to/data";        // files, cache, shared_prefs, databases, external/...
//   Resources.ResourcesFolder / AssetsFolder / ResourceClass // where the app's resources are (Android.Content.Res)
//   ApplicationHost.Start(typeof(MainApplication).Assembly); // UI thread, [Application].OnCreate, MainLauncher
//   ApplicationHost.Invoke(() => ...);                       // run code on the UI thread (tap a view, type text)
//   ApplicationHost.WaitForIdle();                           // until the UI thread and its async handlers are idle
//   ApplicationHost.VisibleRoots                             // the view trees on the screen, bottom first
//   ApplicationHost.Back();                                  // the back key (top dialog, else top activity)
//   LocationManager.SetLocation(lat, lon);                   // feed a GPS position (Android.Locations)
//   ConnectivityManager.SetOnline(false);                    // take the device offline (Android.Net)
//   ApplicationHost.Stop();                                  // destroy the activities, end the UI thread
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// The device: one application, its UI thread, its activity stack, its services and receivers.
    /// </summary>
    public static partial class ApplicationHost
    {
        private static readonly object Gate = new object();
        private static readonly List<ActivityRecord> Stack = new List<ActivityRecord>();
        private static readonly List<Intent> External = new List<Intent>();
        private static readonly List<Exception> ErrorList = new List<Exception>();
        private static readonly Dictionary<string, Java.Lang.Object> ServiceObjects = new Dictionary<string, Java.Lang.Object>();
        private static string dataDirectory;
        private static string packageName;
        private static System.Threading.Thread uiThread;

        /// <summary>
        /// The system services by name (Context.GetSystemService): each factory gets the asking context.
        /// The stand-in's own managers are registered here; more may be added.
        /// </summary>
        public static Dictionary<string, Func<Context, Java.Lang.Object>> SystemServices { get; } = new Dictionary<string, Func<Context, Java.Lang.Object>>();

        /// <summary>
        /// The folder that holds the app's data: files, cache, shared_prefs, databases and the external
        /// storage. Set it before Start; the default is a folder in the system's temporary folder.
        /// </summary>
        public static string DataDirectory
        {
            get
            {
                if (dataDirectory == null)
                {
                    dataDirectory = Path.Combine(Path.GetTempPath(), "android-device", "data");
                }
                Directory.CreateDirectory(dataDirectory);
                return dataDirectory;
            }
            set
            {
                dataDirectory = value == null ? null : Path.GetFullPath(value);
                SharedPreferences.Reset();
            }
        }

        /// <summary>The app's package name (default: the app assembly's name, lower case).</summary>
        public static string PackageName
        {
            get => packageName ?? AppAssembly?.GetName().Name?.ToLowerInvariant() ?? "android.app";
            set => packageName = value;
        }

        /// <summary>The app's assembly.</summary>
        public static Assembly AppAssembly { get; private set; }

        /// <summary>The running application.</summary>
        public static Application Application { get; internal set; }

        /// <summary>The looper of the UI thread.</summary>
        public static Looper MainLooper => Looper.MainLooper;

        /// <summary>Whether the calling thread is the UI thread.</summary>
        public static bool IsUiThread => Looper.MainLooper != null && Looper.MainLooper.IsCurrentThread;

        /// <summary>The activity stack, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (Gate)
                {
                    return Stack.Select(r => r.Activity).ToList();
                }
            }
        }

        /// <summary>The activity at the top of the stack, or null.</summary>
        public static Activity CurrentActivity
        {
            get
            {
                lock (Gate)
                {
                    return Stack.Count == 0 ? null : Stack[Stack.Count - 1].Activity;
                }
            }
        }

        /// <summary>The implicit intents started that no activity of the app handles (browser, dialer, mail, ...).</summary>
        public static IReadOnlyList<Intent> ExternalIntents
        {
            get
            {
                lock (Gate)
                {
                    return External.ToList();
                }
            }
        }

        /// <summary>
        /// The exceptions thrown by messages of the UI thread. Each is written to the error output and
        /// raised through AndroidEnvironment.UnhandledExceptionRaiser; the device goes on after each.
        /// </summary>
        public static IReadOnlyList<Exception> Errors
        {
            get
            {
                lock (Gate)
                {
                    return ErrorList.ToList();
                }
            }
        }

        /// <summary>Raised on the UI thread for each exception a message throws.</summary>
        public static event Action<Exception> UncaughtException;

        /// <summary>Raised on the UI thread when the last activity is destroyed.</summary>
        public static event Action AllActivitiesFinished;

        #region Start and stop

        /// <summary>
        /// Starts the app of <paramref name="appAssembly"/>: its [Application] class (or the plain
        /// Application) and its [Activity(MainLauncher = true)] activity. Returns once the launcher
        /// activity is resumed.
        /// </summary>
        public static void Start(Assembly appAssembly)
        {
            Type[] types;
            try
            {
                types = appAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            Type appType = types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<ApplicationAttribute>(false) != null);
            Type launcher = types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && (t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher ?? false));
            AppAssembly = appAssembly;
            Start(appType, launcher);
        }

        /// <summary>
        /// Starts the UI thread, creates <paramref name="applicationType"/> (null: the plain Application)
        /// and calls its OnCreate (what they throw is rethrown), then starts
        /// <paramref name="launcherActivity"/> (if not null). Returns once that has run.
        /// </summary>
        public static void Start(Type applicationType, Type launcherActivity)
        {
            if (AppAssembly == null)
            {
                AppAssembly = (applicationType ?? launcherActivity)?.Assembly;
            }
            if (uiThread != null)
            {
                throw new InvalidOperationException("The device is already running.");
            }
            using (var ready = new ManualResetEventSlim())
            {
                uiThread = new System.Threading.Thread(() =>
                {
                    Looper.PrepareMainLooper();
                    ready.Set();
                    Looper.Loop();
                })
                {
                    Name = "UI thread",
                    IsBackground = true,
                };
                uiThread.Start();
                ready.Wait();
            }
            Looper.UncaughtException += OnUncaughtException;
            Invoke(() =>
            {
                var app = (Application)Create(applicationType ?? typeof(Application));
                Application = app;
                app.OnCreate();
            });
            if (launcherActivity != null)
            {
                // Like every launch, a message of the UI thread: what it throws is an uncaught exception
                // of the app, not of the caller.
                Invoke(() =>
                {
                    var intent = new Intent(Application, launcherActivity).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
                    intent.AddFlags(ActivityFlags.NewTask);
                    try
                    {
                        Launch(Application, intent, -1);
                    }
                    catch (Exception e)
                    {
                        OnUncaughtException(e);
                    }
                });
            }
        }

        /// <summary>
        /// Destroys the activities and services, calls the application's OnTerminate and ends the UI
        /// thread. The data folder is kept, so a new Start finds the app's files and preferences.
        /// </summary>
        public static void Stop()
        {
            if (uiThread == null)
            {
                return;
            }
            try
            {
                Invoke(() =>
                {
                    List<ActivityRecord> records;
                    lock (Gate)
                    {
                        records = Stack.ToList();
                        records.Reverse();
                    }
                    foreach (var record in records)
                    {
                        Destroy(record);
                    }
                    foreach (var service in RunningServices.Values.ToList())
                    {
                        service.OnDestroy();
                    }
                    RunningServices.Clear();
                    Application?.OnTerminate();
                });
            }
            finally
            {
                Looper.UncaughtException -= OnUncaughtException;
                Looper.MainLooper?.Quit();
                uiThread.Join(5000);
                uiThread = null;
                Application = null;
                Application.ResetContext();
                Receivers.Clear();
                ServiceObjects.Clear();
                Android.Locations.LocationManager.Reset();
                Android.Runtime.AndroidEnvironment.Reset();
                lock (Gate)
                {
                    Stack.Clear();
                    External.Clear();
                }
            }
        }

        private static object Create(Type type)
        {
            ConstructorInfo plain = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (plain != null)
            {
                return plain.Invoke(null);
            }
            ConstructorInfo java = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }, null);
            if (java != null)
            {
                return java.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer });
            }
            throw new MissingMethodException(type.FullName + " has neither a parameterless nor an (IntPtr, JniHandleOwnership) constructor.");
        }

        private static void OnUncaughtException(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null)
            {
                e = tie.InnerException;
            }
            lock (Gate)
            {
                ErrorList.Add(e);
            }
            Console.Error.WriteLine("Uncaught exception on the UI thread: " + e);
            UncaughtException?.Invoke(e);
            try
            {
                Android.Runtime.AndroidEnvironment.RaiseUnhandled(e);
            }
            catch (Exception inHandler)
            {
                lock (Gate)
                {
                    ErrorList.Add(inHandler);
                }
                Console.Error.WriteLine("Exception in UnhandledExceptionRaiser: " + inHandler);
            }
        }

        #endregion

        #region UI thread

        /// <summary>Queues <paramref name="action"/> on the UI thread.</summary>
        public static void Post(Action action)
        {
            EnsureRunning().Enqueue(action, 0, null);
        }

        /// <summary>Queues <paramref name="action"/> on the UI thread after <paramref name="delayMillis"/> ms.</summary>
        public static void PostDelayed(Action action, long delayMillis)
        {
            EnsureRunning().Enqueue(action, delayMillis, null);
        }

        /// <summary>Runs <paramref name="action"/> on the UI thread and waits; its exception is rethrown.</summary>
        public static void Invoke(Action action)
        {
            Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        /// <summary>
        /// Runs <paramref name="input"/>, the app's handling of a user's input (a click, a key, a text typed), on the UI
        /// thread and waits; what it throws is an uncaught exception of the app (its crash path), not of the caller.
        /// </summary>
        public static void Deliver(Action input)
        {
            Invoke(() =>
            {
                try
                {
                    input();
                }
                catch (Exception e)
                {
                    OnUncaughtException(e);
                }
            });
        }

        /// <summary>Runs <paramref name="func"/> on the UI thread and returns its result; its exception is rethrown.</summary>
        public static T Invoke<T>(Func<T> func)
        {
            Looper looper = EnsureRunning();
            if (looper.IsCurrentThread)
            {
                return func();
            }
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                bool queued = looper.Enqueue(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, 0, null);
                if (!queued)
                {
                    throw new InvalidOperationException("The device has stopped.");
                }
                done.Wait();
            }
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        /// <summary>
        /// Waits until the UI thread has had nothing to do for <paramref name="quietMillis"/> ms in a row:
        /// no message due (messages queued for later do not count) and, when
        /// <paramref name="includeAsyncOperations"/>, no async void method of the UI thread still awaiting
        /// (a click handler waiting for the server). False when <paramref name="timeoutMillis"/> passes first.
        /// </summary>
        public static bool WaitForIdle(int quietMillis = 200, int timeoutMillis = 30000, bool includeAsyncOperations = true)
        {
            Looper looper = EnsureRunning();
            if (looper.IsCurrentThread)
            {
                throw new InvalidOperationException("WaitForIdle cannot be called on the UI thread.");
            }
            var total = System.Diagnostics.Stopwatch.StartNew();
            var quiet = System.Diagnostics.Stopwatch.StartNew();
            while (total.ElapsedMilliseconds < timeoutMillis)
            {
                if (!looper.IsIdle || (includeAsyncOperations && looper.PendingAsyncOperations > 0))
                {
                    quiet.Restart();
                }
                else if (quiet.ElapsedMilliseconds >= quietMillis)
                {
                    return true;
                }
                System.Threading.Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>The async void methods of the UI thread still awaiting.</summary>
        public static int PendingAsyncOperations => Looper.MainLooper?.PendingAsyncOperations ?? 0;

        private static Looper EnsureRunning()
        {
            return Looper.MainLooper ?? throw new InvalidOperationException("The device is not running; call ApplicationHost.Start first.");
        }

        /// <summary>Runs <paramref name="action"/> now when on the UI thread, else queues it there.</summary>
        internal static void RunOnUi(Action action)
        {
            Looper looper = Looper.MainLooper;
            if (looper == null || looper.IsCurrentThread)
            {
                action();
            }
            else
            {
                looper.Enqueue(action, 0, null);
            }
        }

        /// <summary>Queues <paramref name="action"/> on the UI thread, or runs it now when the device is not running.</summary>
        internal static void Later(Action action)
        {
            Looper looper = Looper.MainLooper;
            if (looper == null)
            {
                action();
            }
            else
            {
                looper.Enqueue(action, 0, null);
            }
        }

        #endregion

        #region Storage and services

        /// <summary>A folder under the data folder (created).</summary>
        internal static string Folder(string relative)
        {
            string path = string.IsNullOrEmpty(relative) ? DataDirectory : Path.Combine(DataDirectory, relative);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The system service <paramref name="name"/>, or null.</summary>
        internal static Java.Lang.Object GetSystemService(Context context, string name)
        {
            if (name == null)
            {
                return null;
            }
            lock (SystemServices)
            {
                if (SystemServices.Count == 0)
                {
                    RegisterSystemServices();
                }
                return SystemServices.TryGetValue(name, out var factory) ? factory(context) : null;
            }
        }

        /// <summary>A device-wide service object, created once.</summary>
        internal static Java.Lang.Object Shared(string name, Func<Java.Lang.Object> create)
        {
            lock (ServiceObjects)
            {
                if (!ServiceObjects.TryGetValue(name, out var service))
                {
                    service = create();
                    ServiceObjects[name] = service;
                }
                return service;
            }
        }

        static partial void RegisterNetServices();

        static partial void RegisterViewServices();

        static partial void RegisterLocationServices();

        static partial void RegisterHardwareServices();

        private static void RegisterSystemServices()
        {
            SystemServices[Context.ActivityService] = c => Shared(Context.ActivityService, () => new ActivityManager());
            SystemServices[Context.AlarmService] = c => Shared(Context.AlarmService, () => new AlarmManager());
            SystemServices[Context.ClipboardService] = c => Shared(Context.ClipboardService, () => new ClipboardManager());
            SystemServices[Context.DownloadService] = c => Shared(Context.DownloadService, () => new DownloadManager());
            SystemServices[Context.NotificationService] = c => Shared(Context.NotificationService, () => new NotificationManager());
            SystemServices[Context.PowerService] = c => Shared(Context.PowerService, () => new PowerManager());
            RegisterNetServices();
            RegisterViewServices();
            RegisterLocationServices();
            RegisterHardwareServices();
        }

        #endregion
    }
}
