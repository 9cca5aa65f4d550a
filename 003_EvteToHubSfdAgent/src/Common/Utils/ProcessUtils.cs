/*
 * Runs an external program from a single command line and waits for it on a thread-pool thread. If
 * the program can't start or times out, the error is logged and -1 is returned in place of an exit
 * code. A program that times out is killed before returning.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Common
{
    public static class ProcessUtils
    {
        /// <summary>
        /// Runs a command line (program, then its arguments) and returns its exit code; -1 when it
        /// can't start or doesn't end within the timeout (it is then killed).
        /// </summary>
        public static async Task<int> RunCommandAsync(string commandLine, string workingDirectory, TimeSpan timeout)
        {
            // Trimming first means leading spaces can't leave an empty program name.
            var trimmed = commandLine.Trim();
            // The split is at the first space only. For example, "tool.exe /a /b" gives the
            // program "tool.exe" and the arguments "/a /b". No space means no arguments.
            var split = trimmed.IndexOf(' ');
            var startInfo = new ProcessStartInfo(split < 0 ? trimmed : trimmed.Substring(0, split), split < 0 ? string.Empty : trimmed.Substring(split + 1))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                WorkingDirectory = workingDirectory ?? string.Empty,
            };

            try
            {
                using (var process = Process.Start(startInfo))
                {
                    // WaitForExit blocks, so it runs off the caller's thread. The timeout is cut
                    // to whole milliseconds, so 1.5 s becomes 1500.
                    var exited = await Task.Run(() => process.WaitForExit((int)timeout.TotalMilliseconds)).ConfigureAwait(false);
                    if (!exited)
                    {
                        process.Kill();
                        Logger.TraceSource.Error($"'{commandLine}' timed out after {timeout}.");
                        return -1;
                    }

                    // ExitCode is read before the process object is disposed, which ends the using
                    // block.
                    return process.ExitCode;
                }
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"'{commandLine}': {ex.Message}");
                return -1;
            }
        }
    }
}
