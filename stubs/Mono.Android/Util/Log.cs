// Stand-in for the Android platform (Xamarin.Android binding): android.util.Log, writing to the console.
using System;
using Android.Runtime;

namespace Android.Util
{
    /// <summary>
    /// The Android log; here each line goes to the console as "LEVEL/tag: message".
    /// </summary>
    [Register("android/util/Log", DoNotGenerateAcw = true)]
    public sealed partial class Log : Java.Lang.Object
    {
        static int Write(string level, string tag, string msg)
        {
            string line = level + "/" + tag + ": " + msg;
            Console.WriteLine(line);
            return line.Length;
        }

        /// <summary>Logs at info level.</summary>
        public static int Info(string tag, string msg) { return Write("I", tag, msg); }

        /// <summary>Logs at info level, formatting <paramref name="format"/> with <paramref name="args"/>.</summary>
        public static int Info(string tag, string format, params object[] args) { return Write("I", tag, string.Format(format, args)); }

        /// <summary>Logs at verbose level.</summary>
        public static int Verbose(string tag, string msg) { return Write("V", tag, msg); }
    }
}
