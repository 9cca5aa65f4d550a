using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using EvteTo.Hub.SfdAgent.Common;

namespace EvteTo.Hub.SfdAgent.Diagnostics
{
    /// <summary>
    /// The agent's trace source. Its events go to a log file in the agent's Support folder; the
    /// console listener is added on request (TraceSourceExtensions.AddConsole).
    /// </summary>
    public static class Logger
    {
        public const string TraceSourceName = "EvteTo.Hub.SfdAgent";

        private const string LogFileName = "SfdAgent.log";

        private static readonly ConcurrentDictionary<string, TraceSource> TraceSources = new ConcurrentDictionary<string, TraceSource>();

        public static TraceSource TraceSource => TraceSources.GetOrAdd(TraceSourceName, CreateTraceSource);

        private static TraceSource CreateTraceSource(string name)
        {
            var traceSource = new TraceSource(name, SourceLevels.All);
            traceSource.Listeners.Clear();
            try
            {
                var folder = Path.Combine(AppDataFolder.GetBasePathStatic(), SfdConstants.Folder.Support.ToString());
                Directory.CreateDirectory(folder);
                traceSource.Listeners.Add(new TextWriterTraceListener(Path.Combine(folder, LogFileName), name) { TraceOutputOptions = TraceOptions.None });
                Trace.AutoFlush = true;
            }
            catch (Exception)
            {
                // Without a writable Support folder the agent runs without a log file.
            }

            return traceSource;
        }

        /// <summary>
        /// Closes and drops the listeners of the named source, so its log file is released.
        /// </summary>
        public static void RemoveTraceSource(string name)
        {
            if (TraceSources.TryGetValue(name, out var traceSource))
            {
                foreach (TraceListener listener in traceSource.Listeners)
                {
                    listener.Flush();
                    listener.Close();
                }

                traceSource.Listeners.Clear();
            }
        }

        public static void TraceErr(string message, [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => TraceSource.Error(message, source, method, lineNumber);

        public static void TraceErr(Exception exception, [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => TraceSource.Error(exception, source, method, lineNumber);

        public static void TraceWarn(string message, [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => TraceSource.Warning(message, source, method, lineNumber);

        public static void TraceInfo(string message, [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => TraceSource.Information(message, source, method, lineNumber);

        public static void Error(string message, [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => TraceSource.Error(message, source, method, lineNumber);

        public static void Information(string message, [CallerFilePath] string source = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => TraceSource.Information(message, source, method, lineNumber);
    }
}
