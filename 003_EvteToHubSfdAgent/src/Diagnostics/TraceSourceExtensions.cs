using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EvteTo.Hub.SfdAgent.Diagnostics
{
    /// <summary>
    /// Writes one line per event with its time, the calling file, member and line.
    /// </summary>
    public static class TraceSourceExtensions
    {
        private const string ConsoleListenerName = "Console";

        public static void Critical(this TraceSource traceSource, Exception exception, [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => Write(traceSource, TraceEventType.Critical, exception?.ToString(), source, method, lineNumber);

        public static void Critical(this TraceSource traceSource, string message, [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => Write(traceSource, TraceEventType.Critical, message, source, method, lineNumber);

        public static void Error(this TraceSource traceSource, Exception exception, [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => Write(traceSource, TraceEventType.Error, exception?.ToString(), source, method, lineNumber);

        public static void Error(this TraceSource traceSource, string message, [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => Write(traceSource, TraceEventType.Error, message, source, method, lineNumber);

        public static void Warning(this TraceSource traceSource, string message, [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => Write(traceSource, TraceEventType.Warning, message, source, method, lineNumber);

        public static void Information(this TraceSource traceSource, string message = "", [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => Write(traceSource, TraceEventType.Information, message, source, method, lineNumber);

        public static void Verbose(this TraceSource traceSource, string message, [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => Write(traceSource, TraceEventType.Verbose, message, source, method, lineNumber);

        /// <summary>
        /// Adds a console listener that passes events at the given level and above.
        /// </summary>
        public static void AddConsole(this TraceSource traceSource, SourceLevels level)
        {
            traceSource.RemoveConsole();
            traceSource.Listeners.Add(new ConsoleTraceListener { Name = ConsoleListenerName, Filter = new EventTypeFilter(level) });
        }

        public static void RemoveConsole(this TraceSource traceSource)
        {
            traceSource.Listeners.Remove(ConsoleListenerName);
        }

        public static IEnumerable<string> ListListeners(this TraceSource traceSource)
        {
            return traceSource.Listeners.Cast<TraceListener>().Select(l => $"{l.Name} ({l.GetType().Name})").ToList();
        }

        private static void Write(TraceSource traceSource, TraceEventType eventType, string message, string source, string method, int lineNumber)
        {
            traceSource.TraceEvent(eventType, 0, $"{DateTime.UtcNow:O} [{Path.GetFileNameWithoutExtension(source)}.{method}:{lineNumber}] {message}");
        }
    }
}
