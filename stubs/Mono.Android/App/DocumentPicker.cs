// Stand-in for the Android platform: the system's document picker (Intent.ActionOpenDocument). The device gives it
// the file its next pick hands back (the device's command "document FILE"); with none given the intent is recorded
// as sent outside the app.
using System.Collections.Generic;

namespace Android.App
{
    /// <summary>
    /// The files the document picker hands back, in turn.
    /// </summary>
    public static class DocumentPicker
    {
        private static readonly Queue<string> Files = new Queue<string>();

        /// <summary>Gives the picker the file (a full path) its next pick hands back.</summary>
        public static void Give(string path)
        {
            lock (Files)
            {
                Files.Enqueue(path);
            }
        }

        internal static string Take()
        {
            lock (Files)
            {
                return Files.Count > 0 ? Files.Dequeue() : null;
            }
        }
    }
}
