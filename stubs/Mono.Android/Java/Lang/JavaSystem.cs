// Stand-in for the Android platform (Xamarin.Android binding): java.lang.System (JavaSystem),
// java.lang.ProcessBuilder, java.lang.Process, java.lang.Void and java.lang.ref.WeakReference.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// <c>java.lang.System</c>.
    /// </summary>
    [Register("java/lang/System", DoNotGenerateAcw = true)]
    public sealed partial class JavaSystem : Object
    {
        static readonly Dictionary<string, string> properties = new Dictionary<string, string>
        {
            { "line.separator", "\n" },
            { "file.separator", "/" },
            { "path.separator", ":" },
        };

        /// <summary>The system property <paramref name="name"/>, or null when it is not set (no proxy is set here).</summary>
        public static string GetProperty(string name)
        {
            lock (properties)
            {
                return properties.TryGetValue(name, out var value) ? value : null;
            }
        }

        /// <summary>Ends the process with <paramref name="status"/>.</summary>
        public static void Exit(int status)
        {
            Environment.Exit(status);
        }
    }

    /// <summary>
    /// <c>java.lang.ProcessBuilder</c>: runs a program of the host.
    /// </summary>
    [Register("java/lang/ProcessBuilder", DoNotGenerateAcw = true)]
    public sealed partial class ProcessBuilder : Object
    {
        string[] command;
        bool redirectErrorStream;

        /// <summary>A builder of <paramref name="command"/> (program and arguments).</summary>
        public ProcessBuilder(params string[] command)
        {
            this.command = command;
        }

        /// <summary>Sets the program and its arguments.</summary>
        public ProcessBuilder Command(params string[] command)
        {
            this.command = command;
            return this;
        }

        /// <summary>Sends the error output into the standard output.</summary>
        public ProcessBuilder RedirectErrorStream(bool redirectErrorStream)
        {
            this.redirectErrorStream = redirectErrorStream;
            return this;
        }

        /// <summary>Starts the program; a program that cannot be run gives an IOException.</summary>
        public Process Start()
        {
            if (command == null || command.Length == 0)
            {
                throw new IndexOutOfBoundsException();
            }
            var info = new System.Diagnostics.ProcessStartInfo(command[0])
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = redirectErrorStream,
            };
            for (int i = 1; i < command.Length; i++)
            {
                info.ArgumentList.Add(command[i]);
            }
            try
            {
                return new Process(System.Diagnostics.Process.Start(info), redirectErrorStream);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                throw new Java.IO.IOException("Cannot run program \"" + command[0] + "\": " + e.Message);
            }
        }
    }

    /// <summary>
    /// <c>java.lang.Process</c>: a started program.
    /// </summary>
    [Register("java/lang/Process", DoNotGenerateAcw = true)]
    public partial class Process : Object
    {
        readonly System.Diagnostics.Process process;
        readonly Stream output;

        internal Process(System.Diagnostics.Process process, bool mergeErrors)
        {
            this.process = process;
            if (mergeErrors)
            {
                string text = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                output = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text));
            }
            else
            {
                output = process.StandardOutput.BaseStream;
            }
        }

        /// <summary>The standard output of the program.</summary>
        public Stream InputStream
        {
            get { return output; }
        }

        /// <summary>Waits for the program to end and gives its exit code.</summary>
        public int WaitFor()
        {
            process.WaitForExit();
            return process.ExitCode;
        }
    }

    /// <summary>
    /// <c>java.lang.IndexOutOfBoundsException</c>.
    /// </summary>
    [Register("java/lang/IndexOutOfBoundsException", DoNotGenerateAcw = true)]
    public partial class IndexOutOfBoundsException : RuntimeException
    {
        /// <summary>An exception without a message.</summary>
        public IndexOutOfBoundsException() { }
    }

    /// <summary>
    /// <c>java.lang.Void</c>, the type argument of tasks without a value.
    /// </summary>
    [Register("java/lang/Void", DoNotGenerateAcw = true)]
    public sealed partial class Void : Object
    {
        Void()
        {
        }
    }
}

namespace Java.Lang.Ref
{
    /// <summary>
    /// <c>java.lang.ref.WeakReference</c>.
    /// </summary>
    [Register("java/lang/ref/WeakReference", DoNotGenerateAcw = true)]
    public partial class WeakReference : Object
    {
        readonly System.WeakReference<Object> target;

        /// <summary>A weak reference to <paramref name="r"/>.</summary>
        public WeakReference(Object r)
        {
            target = new System.WeakReference<Object>(r);
        }

        /// <summary>The object, or null once it is collected.</summary>
        public Object Get()
        {
            return target.TryGetTarget(out var value) ? value : null;
        }
    }
}
