// Stand-in for the Android platform: the device's services and broadcasts. StartService creates the service
// class the intent names (one instance per class), calls OnCreate once and OnStartCommand for each start;
// SendBroadcast delivers, on the UI thread, to the receivers registered with a matching IntentFilter, to the
// app's [BroadcastReceiver] classes whose [IntentFilter] matches, and to the receiver class an explicit intent
// names. Sticky broadcasts (the battery state) are returned by RegisterReceiver.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public static partial class ApplicationHost
    {
        private static readonly Dictionary<Type, Service> RunningServices = new Dictionary<Type, Service>();
        private static readonly List<RegisteredReceiver> Receivers = new List<RegisteredReceiver>();
        private static readonly List<KeyValuePair<IServiceConnection, Service>> Connections = new List<KeyValuePair<IServiceConnection, Service>>();
        private static readonly List<Intent> BroadcastList = new List<Intent>();
        private static int startId;

        /// <summary>
        /// A receiver registered with RegisterReceiver, with its filter and the context that registered it.
        /// </summary>
        private sealed class RegisteredReceiver
        {
            public BroadcastReceiver Receiver;
            public IntentFilter Filter;
            public Context Context;
        }

        /// <summary>The services running, by class.</summary>
        public static IReadOnlyList<Service> Services
        {
            get
            {
                lock (RunningServices)
                {
                    return RunningServices.Values.ToList();
                }
            }
        }

        /// <summary>Every broadcast sent, in order.</summary>
        public static IReadOnlyList<Intent> Broadcasts
        {
            get
            {
                lock (BroadcastList)
                {
                    return BroadcastList.ToList();
                }
            }
        }

        /// <summary>Records an exception of a worker thread of the device.</summary>
        internal static void Report(Exception e)
        {
            lock (Gate)
            {
                ErrorList.Add(e);
            }
            Console.Error.WriteLine("Uncaught exception on a worker thread: " + e);
        }

        #region Services

        /// <summary>Starts the service an intent names; OnCreate and OnStartCommand run on the UI thread.</summary>
        internal static ComponentName StartService(Context from, Intent intent)
        {
            // An intent that names no class goes to the app's service whose [IntentFilter] takes its action.
            Type type = intent?.ComponentType ?? (intent?.Action == null || AppAssembly == null ? null : ComponentTypes().FirstOrDefault(t => typeof(Service).IsAssignableFrom(t)
                && t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f => f.Actions != null && f.Actions.Contains(intent.Action))));
            if (type == null || !typeof(Service).IsAssignableFrom(type))
            {
                return null;
            }
            var copy = new Intent(intent);
            Later(() =>
            {
                Service service = EnsureService(type);
                service.OnStartCommand(copy, StartCommandFlags.None, System.Threading.Interlocked.Increment(ref startId));
            });
            return intent.Component;
        }

        private static Service EnsureService(Type type)
        {
            Service service;
            lock (RunningServices)
            {
                if (RunningServices.TryGetValue(type, out service))
                {
                    return service;
                }
                service = (Service)Create(type);
                RunningServices[type] = service;
            }
            service.OnCreate();
            return service;
        }

        /// <summary>Stops the service an intent names.</summary>
        internal static bool StopService(Intent intent)
        {
            Type type = intent?.ComponentType;
            return type != null && StopService(type);
        }

        /// <summary>Stops the service of a class; OnDestroy runs on the UI thread.</summary>
        internal static bool StopService(Type type)
        {
            Service service;
            lock (RunningServices)
            {
                if (!RunningServices.TryGetValue(type, out service))
                {
                    return false;
                }
                RunningServices.Remove(type);
            }
            Later(service.OnDestroy);
            return true;
        }

        /// <summary>Binds to a service: it is created if needed and its binder given to the connection.</summary>
        internal static bool BindService(Context from, Intent intent, IServiceConnection connection)
        {
            Type type = intent?.ComponentType;
            if (type == null || !typeof(Service).IsAssignableFrom(type))
            {
                return false;
            }
            var copy = new Intent(intent);
            Later(() =>
            {
                Service service = EnsureService(type);
                lock (Connections)
                {
                    Connections.Add(new KeyValuePair<IServiceConnection, Service>(connection, service));
                }
                IBinder binder = service.OnBind(copy);
                connection.OnServiceConnected(intent.Component, binder);
            });
            return true;
        }

        /// <summary>Unbinds a connection.</summary>
        internal static void UnbindService(IServiceConnection connection)
        {
            lock (Connections)
            {
                Connections.RemoveAll(c => ReferenceEquals(c.Key, connection));
            }
        }

        #endregion

        #region Broadcasts

        /// <summary>Registers a receiver; returns the sticky broadcast that matches, if any.</summary>
        internal static Intent RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            Intent sticky = StickyBroadcast(filter);
            if (receiver != null)
            {
                lock (Receivers)
                {
                    Receivers.Add(new RegisteredReceiver { Receiver = receiver, Filter = filter, Context = context });
                }
                if (sticky != null)
                {
                    Later(() => receiver.OnReceive(context, sticky));
                }
            }
            return sticky;
        }

        /// <summary>Unregisters a receiver from the context that registered it (each context keeps its own).</summary>
        internal static void UnregisterReceiver(Context context, BroadcastReceiver receiver)
        {
            lock (Receivers)
            {
                int removed = Receivers.RemoveAll(r => ReferenceEquals(r.Receiver, receiver) && ReferenceEquals(r.Context, context));
                if (removed == 0)
                {
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
                }
            }
        }

        private static Intent StickyBroadcast(IntentFilter filter)
        {
            if (filter != null && filter.HasAction(Intent.ActionBatteryChanged))
            {
                return new Intent(Intent.ActionBatteryChanged)
                    .PutExtra(BatteryManager.ExtraLevel, 100)
                    .PutExtra(BatteryManager.ExtraScale, 100);
            }
            return null;
        }

        /// <summary>Sends a broadcast; each receiver's OnReceive runs as a message of the UI thread.</summary>
        internal static void SendBroadcast(Context from, Intent intent)
        {
            var copy = new Intent(intent);
            lock (BroadcastList)
            {
                BroadcastList.Add(copy);
            }
            var targets = new List<KeyValuePair<BroadcastReceiver, Context>>();
            Context appContext = Application ?? from;
            Type explicitType = copy.ComponentType;
            if (explicitType != null)
            {
                if (typeof(BroadcastReceiver).IsAssignableFrom(explicitType))
                {
                    targets.Add(new KeyValuePair<BroadcastReceiver, Context>((BroadcastReceiver)Create(explicitType), appContext));
                }
            }
            else if (copy.Action != null)
            {
                lock (Receivers)
                {
                    targets.AddRange(Receivers.Where(r => r.Filter != null && r.Filter.Matches(copy))
                        .Select(r => new KeyValuePair<BroadcastReceiver, Context>(r.Receiver, r.Context ?? appContext)));
                }
                foreach (Type type in ComponentTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t)
                    && t.GetCustomAttribute<BroadcastReceiverAttribute>(false) != null
                    && t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f => f.Actions != null && f.Actions.Contains(copy.Action))))
                {
                    targets.Add(new KeyValuePair<BroadcastReceiver, Context>((BroadcastReceiver)Create(type), appContext));
                }
            }
            foreach (var target in targets)
            {
                Later(() => target.Key.OnReceive(target.Value, copy));
            }
        }

        #endregion
    }
}
