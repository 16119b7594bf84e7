/*
 * Keeps an in-memory list of log entries in one lazily created logger and tells listeners through
 * an event when an entry is added or its status changes. Each entry's id is the list count plus
 * one at the time it is added. Callers keep that id to attach a status later. A clear can be
 * deferred until the next Add instead of happening at once.
 */
namespace MidaTo.Shared
{
    using System.Collections.Generic;
    using System.Linq;

    public class LogItem
    {
        public string Content { get; set; }
        public LogInfo LogiInfo { get; set; }
        public int Id { get; internal set; }
        public string Status { get; internal set; }
    }

    public class ConsoleLogger
    {
        private static ConsoleLogger instance;
        private bool clearLog = false;

        public List<LogItem> Log { get; private set; }

        public static ConsoleLogger Instance
        {
            get
            {
                // This is double-checked locking: the inner test stops two threads that both saw
                // null from each creating a logger.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new ConsoleLogger();
                    }
                }

                return instance;
            }
        }

        private ConsoleLogger()
        {
            this.Log = new List<LogItem>();
        }

        public void Clear()
        {
            Log.Clear();
        }

        public int Add(string content, LogInfo info)
        {
            // A clear requested through LogClearOnNextUpdate happens here, just before the new
            // entry is stored, so old entries remain until then.
            if(clearLog)
            {
                lock (syncRoot)
                {
                    Log.Clear();
                }

                clearLog = false;
            }

            var id = -1;

            lock (syncRoot)
            {
                // Ids restart at 1 after a clear. Entries are removed only by clearing, so an id
                // equals the entry's position plus one.
                var lastId = Log.Count + 1;

                Log.Add(new LogItem
                {
                    Id = lastId,
                    Content = content,
                    LogiInfo = info
                });

                id = lastId;
            }

            this.NewLogItem?.Invoke();
            return id;
        }

        public int Error(string content)
        {
            return Add(content, LogInfo.error);
        }

        public int Info(string content)
        {
            return Add(content, LogInfo.info);
        }

        public int Warning(string content)
        {
            return Add(content, LogInfo.warning);
        }

        public void SetStatus(int id, string status)
        {
            lock (syncRoot)
            {
                // An id not in the list changes nothing, yet the event below is still raised.
                var item = Log.FirstOrDefault(x => x.Id == id);

                if (item != null)
                {
                    item.Status = status;
                }
            }

            this.NewLogItem?.Invoke();
        }

        public delegate void OnNewLogItem();
        public event OnNewLogItem NewLogItem;

        internal void LogClearOnNextUpdate()
        {
            this.clearLog = true;
        }

        private static object syncRoot = new object();
    }
}
