using System;
using System.Diagnostics;

namespace Vector.Xamarin
{
    /// <summary>
    /// Each level takes a tag plus a message with params args for formatting.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// DEBUG LOG MESSAGE (verbose information) used for debugging during development
        /// </summary>
        void Debug(string tag, string message, params object[] args);
        
        /// <summary>
        /// ERROR
        /// Typically used for an exception that will crash an application or an exception from a network source that should be logged
        /// </summary>
        void Error(string tag, string message, params object[] args);
        
        /// <summary>
        /// INFO message (information) used to track a normal application operation like a user initiated function.
        /// </summary>
        void Info(string tag, string message, params object[] args);
        
        /// <summary>
        /// VERBOSE MESSAGE (maximum verbose) used to dump maximum information useful for understanding application flow or more of an exception that happened.
        /// </summary>
        void Verbose(string tag, string message, params object[] args);
        
        /// <summary>
        /// WARNING MESSAGE used for logging a less sever warning or exception that can happpen in the application but can be ignored.
        /// </summary>
        void Warn(string tag, string message, params object[] args);
        
        /// <summary>
        /// Write an exception log entry.
        /// </summary>
        void Exception(string tag, object exception, string message, params object[] args);
    }
}
