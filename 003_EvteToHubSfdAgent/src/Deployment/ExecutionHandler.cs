/*
 * Runs one deployment command line as a target user's token and turns its exit code into a status
 * bit set. RunAsync first builds an ExecutionInfo from the property bag in GetExecutionContext. It
 * then optionally writes a script file in SetupExecutionContext, runs the command in ExecuteAsync,
 * and releases the environment block in FreeExecutionContext from a finally block. ExecuteAsync
 * starts the process suspended inside a kill-on-close job object. It tracks the whole process tree
 * through an I/O completion port until the job reports no active processes, a timeout or a
 * cancellation. The result pair is an error code (HRESULT or Win32 error) plus the accumulated
 * status flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Extensions;
using EvteTo.Hub.SfdAgent.Interop.Windows;
using EvteTo.Hub.SfdAgent.Security;
using EvteTo.Hub.SfdAgent.Utils;
using static EvteTo.Hub.SfdAgent.Interop.Windows.UserEnv;
using WindowsIdentity = EvteTo.Hub.SfdAgent.Security.WindowsIdentity;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Holds no per-run state of its own: everything about a run travels in the ExecutionInfo built
    /// by GetExecutionContext, so one instance can serve successive RunAsync calls.
    /// </summary>
    public class ExecutionHandler : IExecutionHandler
    {
        /// <summary>
        /// Used to convert the target user's environment block for WoW64 plugins and to expand
        /// environment variables against that block.
        /// </summary>
        private readonly ISys sys;
        /// <summary>
        /// Supplies the linked elevated token for admin users and builds an elevated token for
        /// standard users when ExecutionFlags.CreateElevatedToken is set.
        /// </summary>
        private readonly IWindowsIdentity windowsIdentity;

        public ExecutionHandler(ISys sys, IWindowsIdentity windowsIdentity)
        {
            this.sys = sys;
            this.windowsIdentity = windowsIdentity;
        }

        /// <summary>
        /// Returns IntPtr.Zero so callers can write handle = CloseIfSet(handle), which closes the
        /// handle and clears the variable in one step; calling it twice on the same variable is
        /// then harmless.
        /// </summary>
        private static IntPtr CloseIfSet(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
            {
                Kernel32.CloseHandle(handle);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Returns (error code, status). Failures before execution carry a status of 0, while a
        /// completed run returns whatever ExecuteAsync produced.
        /// </summary>
        public async Task<(uint, uint)> RunAsync(PluginFlags flags, IDictionary<string, object> properties, IServiceProvider serviceProvider, CancellationToken cancellationToken)
        {

            // Without the deployment logger nothing can be reported to the caller's log, so the
            // run stops before any token or environment block is acquired.
            if (!serviceProvider.GetService(out IDeploymentLogger logger))
            {
                Logger.TraceSource.Error("Unable to get logger interface");
                return (0x80004002u, 0);
            }

            // GetExecutionContext frees its own environment block and nulls nothing else when it
            // fails, so returning here without FreeExecutionContext does not leak that block.
            if (!GetExecutionContext(flags, properties, serviceProvider, out ExecutionInfo execInfo))
            {
                Logger.TraceSource.Error("GetExecutionContext failed");
                return (0x80004005u, 0);
            }

            // From here on execInfo owns an environment block, and the finally releases it even if
            // the script write or the execution throws.
            try
            {
                if (!SetupExecutionContext(logger, execInfo))
                {
                    Logger.TraceSource.Error("SetupExecutionContext failed");
                    return (0x80004005u, 0);
                }

                // RetryInterval and RetryCount are narrowed to ushort and byte before being packed
                // into the initial status value that ExecuteAsync then ORs its result bits into.
                var status = RetryStatus.GetRetryInfo((ushort) execInfo.RetryInterval, (byte)execInfo.RetryCount);
                return await ExecuteAsync(execInfo, logger, status, cancellationToken).SuppressContextFlow();
            }
            finally
            {
                FreeExecutionContext(execInfo);
            }
        }

        /// <summary>
        /// Diagnostic only, called after CreateProcessAsUser reports file-not-found. It takes the
        /// text before the first space as the executable and checks it relative to the working
        /// directory. For example, "setup.exe /quiet" in C:\pkg checks C:\pkg\setup.exe. Exceptions
        /// are logged and swallowed so reporting never changes the run's outcome.
        /// </summary>
        private void ReportFileExists(ExecutionInfo execInfo)
        {
            try
            {
                var cmd = execInfo.CommandLine.Split(' ');
                if (cmd.Length >= 1)
                {
                    Logger.TraceSource.Information($"Files exists = {File.Exists(Path.Combine(execInfo.WorkingDirectory, cmd[0]))} for: {cmd[0]}");
                }
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"File not exits. Error {ex.HResult}: {ex}");
            }
        }

        /// <summary>
        /// Runs the command until its whole process tree has exited, then classifies the exit code.
        /// A retry exit code repeats the run, building a fresh job and completion port on each
        /// pass. The incoming status is preserved and result bits are ORed into it. execInfo.Token
        /// is closed before returning, so the same ExecutionInfo cannot be executed twice.
        /// </summary>
        public async Task<(uint commandStatus, uint status)> ExecuteAsync(ExecutionInfo execInfo, IDeploymentLogger logger, uint status, CancellationToken cancellationToken)
        {
            var siPopupProcessEnv = new STARTUPINFO();

            if (execInfo == null)
            {
                return (0x80070057u, status);
            }

            SafeAccessTokenHandle procToken = null;
            // The interactive desktop is named only when the target token's SID differs from this
            // process's SID. In that case the command runs in another user's context and needs to
            // be able to show UI there.
            if (WindowsIdentity.GetProcessToken(TokenAccessLevels.AllAccess, ref procToken) &&
                procToken.GetSid(out SecurityIdentifier sidProcToken) &&
                execInfo.Token.GetSid(out SecurityIdentifier sid) &&
                !string.Equals(sid.Value, sidProcToken.Value))
            {
                Logger.TraceSource.Information($"Execute command in user context {sid}");
                siPopupProcessEnv.lpDesktop = "winsta0\\default";
            }

            // This block is built separately from execInfo.Environment, so the WoW64 conversion
            // applied in GetExecutionContext affects variable expansion only and not the child's
            // environment.
            IntPtr loadedUserEnvBlock = IntPtr.Zero;
            if (!CreateEnvironmentBlock(execInfo.Token, false, ref loadedUserEnvBlock))
            {
                return ((uint)Marshal.GetLastWin32Error(), status);
            }
            // Forces the rest of the method to continue asynchronously, so the caller gets a Task
            // back before the blocking wait loop starts.
            await Task.Yield();

            uint hr = 0;
            bool retry;
            IntPtr hJob = IntPtr.Zero;
            IntPtr hIoCmpPort = IntPtr.Zero;
            // Each pass closes the previous pass's port and job first. A retry therefore starts
            // with a new job whose only member will be the new process.
            do
            {
                retry = false;
                hIoCmpPort = CloseIfSet(hIoCmpPort);
                hJob = CloseIfSet(hJob);

                // Create Job that will be used to terminate child processes
                hJob = Kernel32.CreateJobObject(null, null);
                if (hJob == IntPtr.Zero)
                {
                    Logger.TraceSource.Error($"CreateJobObject failed err={Marshal.GetLastWin32Error()}");
                    break;
                }

                // Passing INVALID_HANDLE_VALUE with no existing port creates a new completion
                // port. It is then bound to the job below with the job handle as completion key,
                // so job notifications can be told apart from other packets.
                hIoCmpPort = Kernel32.CreateIoCompletionPort(new IntPtr(-1), IntPtr.Zero, UIntPtr.Zero, 1);
                if (hIoCmpPort == IntPtr.Zero)
                {
                    Logger.TraceSource.Error($"CreateIoCompletionPort failed err={Marshal.GetLastWin32Error()}");
                    break;
                }

                var joacp = new JOBOBJECT_ASSOCIATE_COMPLETION_PORT
                {
                    CompletionKey = hJob,
                    CompletionPort = hIoCmpPort
                };
                if (!Kernel32.SetInformationJobObject(
                        hJob,
                        JOBOBJECTINFOCLASS.JobObjectAssociateCompletionPortInformation,
                        joacp))
                {
                    Logger.TraceSource.Error($"SetInformationJobObject(completionport) failed err={Marshal.GetLastWin32Error()}");
                    break;
                }

                // With kill-on-close, closing hJob terminates every process still in the job. This
                // is how a timed-out, cancelled or failed run's tree is torn down after the loop.
                var jobInfo = new JOBOBJECT_EXTENDED_LIMIT_INFORMATION
                {
                    BasicLimitInformation = new JOBOBJECT_BASIC_LIMIT_INFORMATION
                    {
                        LimitFlags = (uint)LimitFlags.JOB_OBJECT_LIMIT_KILL_ON_JOB_CLOSE,
                    }
                };
                if (!Kernel32.SetInformationJobObject(
                        hJob,
                        JOBOBJECTINFOCLASS.JobObjectExtendedLimitInformation,
                        jobInfo))
                {
                    Logger.TraceSource.Error($"SetInformationJobObject(kill) failed err={Marshal.GetLastWin32Error()}");
                    break;
                }

                SafeAccessTokenHandle userToken = null;
                // If building the elevated token throws, the error is logged and the run falls
                // back to execInfo.Token rather than failing.
                if (execInfo.Flags.HasFlag(ExecutionFlags.CreateElevatedToken))
                {
                    logger.Log(LogLevelType.Debug, "Creating standard user elevation token");
                    Logger.TraceSource.Information("Creating standard user elevation token");
                    try
                    {
                        userToken = windowsIdentity.CreateElevatedUserTokenUnsafe(execInfo.Token);
                    }
                    catch (Exception ex)
                    {
                        logger.Log(LogLevelType.Debug, $"Elevated token creation failed. Error '{ex.Message}', {ex.HResult}");
                        Logger.TraceSource.Error($"Elevated token creation failed. Error {ex.HResult}: {ex}");
                    }
                }

                if (userToken == null)
                {
                    userToken = execInfo.Token;
                }

                logger.Log(LogLevelType.Debug, $"Running '{execInfo.CommandLine}'");
                logger.Log(LogLevelType.Debug, $"Working Directory '{execInfo.WorkingDirectory}'");
                Logger.TraceSource.Information($"Running '{execInfo.CommandLine}', Working Directory '{execInfo.WorkingDirectory}'");

                var pi = default(PROCESS_INFORMATION);
                try
                {
                    // The process is created suspended so it can be placed in the job before it
                    // runs. Otherwise children it spawns early could escape the job's tracking and
                    // kill-on-close.
                    var CreationFlags = (uint)(CREATE_FLAGS.CREATE_UNICODE_ENVIRONMENT | CREATE_FLAGS.CREATE_NEW_CONSOLE | CREATE_FLAGS.CREATE_SUSPENDED);
                    var ok = AdvApi32.CreateProcessAsUser(userToken, null,
                        execInfo.CommandLine, null, null, false /* (bInheritHandles*/, CreationFlags, loadedUserEnvBlock, execInfo.WorkingDirectory,
                        siPopupProcessEnv, ref pi);
                    // An elevated token made for this pass is closed as soon as CreateProcessAsUser
                    // returns. execInfo.Token stays open for a retry pass.
                    if (userToken != execInfo.Token)
                    {
                        userToken?.Close();
                    }

                    // hr becomes the HRESULT of the creation error and the loop ends without a
                    // retry. The status flags stay as passed in, so no success bit is set.
                    if (!ok)
                    {
                        var error = Marshal.GetLastWin32Error();
                        hr = (uint)Marshal.GetHRForLastWin32Error();

                        logger.Log(LogLevelType.Debug,
                            $"Exec failed, error {error} {hr}");
                        Logger.TraceSource.Error($"CreateProcessAsUser failed, err={error} hr:{hr}");

                        if (error == Constants.ERROR_FILE_NOT_FOUND)
                        {
                            ReportFileExists(execInfo);
                        }

                        break;
                    }

                    var hProcess = pi.hProcess;
                    var hThread = pi.hThread;

                    // If the process cannot join the job it would not be tracked, so it is
                    // terminated while still suspended and the pass ends.
                    if (!Kernel32.AssignProcessToJobObject(
                            hJob,
                            hProcess))
                    {
                        Logger.TraceSource.Error($"AssignProcessToJobObject failed, err={Marshal.GetLastWin32Error()}");
                        logger.Log(LogLevelType.Debug, $"Exec failed (internal), error {Marshal.GetLastWin32Error()}");
                        Kernel32.TerminateProcess(hProcess, 0x80004005u);
                        break;
                    }

                    logger.Log(LogLevelType.Debug, "Starting execution thread");
                    Kernel32.ResumeThread(hThread);

#pragma warning disable CA1416
                    // MaxExecuteTime is in milliseconds and is cast to int for WaitAny. The
                    // default of 7200000 ms is two hours.
                    var msRemaining = (int)execInfo.MaxExecuteTime;     // this value is used as input to 'dwMilliseconds' parameter of 'WaitHandle.WaitAny()' (in milliseconds) and as result can't be more then MaxValue
                    var runEnded = false;

                    // The completion port handle is wrapped as a WaitHandle so one WaitAny call
                    // covers both job activity (index 0) and cancellation (index 1).
                    var ioHandle = new SafeIOWaitHandle(hIoCmpPort, false);
                    var waitHandles = new WaitHandle[] { ioHandle, cancellationToken.WaitHandle };
                    uint lpTransferred = 0;
                    UIntPtr receivedUIntPtr = UIntPtr.Zero;
                    IntPtr lpOverlapped = IntPtr.Zero;
                    while (true)
                    {
                        var rstTime = Environment.TickCount;
                        // A timeout, a cancellation (index 1) or uint.MaxValue all leave the loop
                        // with runEnded still false. That falls into the aborted branch, and later
                        // the job close kills the process tree.
                        var waitStatus = (uint)WaitHandle.WaitAny(waitHandles, msRemaining);
                        if ((waitStatus == uint.MaxValue) || (waitStatus == WaitHandle.WaitTimeout) || (waitStatus == 1))
                        {
                            Logger.TraceSource.Information($"WaitForMultipleObjects exit code -- {waitStatus}.");
                            if (waitStatus == WaitHandle.WaitTimeout) // WAIT_TIMEOUT
                            {
                                logger.Log(LogLevelType.Debug, "Execution has timed out.  The command will be terminated.");
                            }

                            break;
                        }

                        var tsSpan = Environment.TickCount - rstTime;
                        // Subtracts the time this wait took, clamped so the budget never goes
                        // below zero. For example, 5000 ms remaining and a 1200 ms wait leaves
                        // 3800, while a 6000 ms wait leaves 0.
                        msRemaining -= msRemaining > tsSpan ? tsSpan : msRemaining;

                        // A one-second dequeue timeout just returns to the top of the loop, where
                        // the remaining time budget is re-checked.
                        if (!Kernel32.GetQueuedCompletionStatus(hIoCmpPort, ref lpTransferred, ref receivedUIntPtr, ref lpOverlapped, 1000))
                        {
                            var gleCode = Marshal.GetLastWin32Error();
                            if (gleCode == Constants.WAIT_TIMEOUT)
                            {
                                continue;
                            }

                            Logger.TraceSource.Error($"GetQueuedCompletionStatus failed, err={Marshal.GetLastWin32Error()}");
                            logger.Log(LogLevelType.Debug, $"Exec failed (internal), error {Marshal.GetLastWin32Error()}");
                            break;
                        }

                        // Packets whose completion key is not this job's handle are ignored.
                        var received = receivedUIntPtr.ToUInt32();
                        if ((long)received != hJob.ToInt32())
                        {
                            continue;
                        }

                        // The job reports its active process count reaching zero only after the
                        // started process and every descendant in the job have exited.
                        if (lpTransferred == 4) // JOB_OBJECT_MSG_ACTIVE_PROCESS_ZERO
                        {
                            runEnded = true;
                            break;
                        }

                        // Other job messages, such as a new process joining or one process
                        // exiting, only mean the tree is still alive. The loop pauses 100 ms and
                        // waits again.
                        Logger.TraceSource.Information($"Waiting for all child jobs to exit.  Job Completion Code:{lpTransferred}.");
                        await Task.Delay(100).SuppressContextFlow();
                    }
#pragma warning restore CA1416

                    logger.Log(LogLevelType.Debug, $"Execution complete. ok = {runEnded}");
                    if (runEnded)
                    {
                        // GetExitCodeProcess still works on the exited process because pi.hProcess
                        // is closed only in the finally below. Its success is kept in ok for the
                        // exit-code checks.
                        uint exitCode = 0;
                        ok = Kernel32.GetExitCodeProcess(pi.hProcess, ref exitCode);

                        // Deferral codes are checked before everything else, including
                        // CheckExitCode. A match sets bit 8 and, with retry still false, ends the
                        // loop.
                        if (execInfo.DeferralExitCodes?.Contains(exitCode) == true)
                        {
                            status |= 8u;
                            logger.Log(LogLevelType.Debug, $"Exec deferred, ExitCode={exitCode} (deferral code)");
                        }
                        else
                        {
                            // in this case 1618 should be considered as retry
                            // https://docs.microsoft.com/en-us/troubleshoot/windows-client/deployment/error-1618-another-installation-is-already-in-progress
                            if (MsiConstants.MsiAlreadyRunningExitCode == exitCode)
                            {
                                // The already-running code counts as in-progress only while some
                                // msiexec process exists. Otherwise the code falls through to
                                // normal exit-code classification.
                                if (Process.GetProcessesByName("msiexec").Length > 0)
                                {
                                    status |= (uint)ExecutionStatus.CS_RUNNING;
                                    logger.Log(LogLevelType.Debug, $"Exited with MsiAlreadyRunningExitCode {exitCode} and found another msiexec process running");
                                    Logger.TraceSource.Information($"Exited with MsiAlreadyRunningExitCode {exitCode} and found another msiexec process running");
                                    break;
                                }
                                else
                                {
                                    // we didn't find other msiexec process running. let's continue
                                    logger.Log(LogLevelType.Debug, $"Exited with MsiAlreadyRunningExitCode {exitCode}, but msiexec process not found");
                                    Logger.TraceSource.Information($"Exited with MsiAlreadyRunningExitCode {exitCode}, but msiexec process not found");
                                }
                            }

                            // Codes are checked in order: success, reboot, retry, then anything
                            // else. An exit code appearing in several lists takes the first match.
                            // An unmatched code leaves status without CS_SUCCEEDED.
                            if (execInfo.Flags.HasFlag(ExecutionFlags.CheckExitCode))
                            {
                                if (!ok)
                                {
                                    hr = (uint)Marshal.GetHRForLastWin32Error();
                                    logger.Log(LogLevelType.Debug, $"Exec failed (internal), error {Marshal.GetLastWin32Error()} {hr}");
                                    break;
                                }

                                if (execInfo.SuccessExitCodes?.Contains(exitCode) == true)
                                {
                                    status |= (uint)(ExecutionStatus.CS_SUCCEEDED);
                                    logger.Log(LogLevelType.Debug, $"Exec completed, ExitCode={exitCode} (success code)");
                                    break;
                                }
                                else if (execInfo.RebootExitCodes?.Contains(exitCode) == true)
                                {
                                    status |= (uint)(ExecutionStatus.CS_SUCCEEDED | ExecutionStatus.CS_REBOOT_SCHED);
                                    logger.Log(LogLevelType.Debug, $"Exec completed, ExitCode={exitCode} (reboot code)");
                                    break;
                                }
                                else if (execInfo.RetryExitCodes?.Contains(exitCode) == true)
                                {
                                    // The loop repeats for as long as each run ends with a code
                                    // from RetryExitCodes, with a fixed five-second pause between
                                    // passes.
                                    logger.Log(LogLevelType.Debug, $"Exec completed, ExitCode={exitCode} (static retry code). Will try again in 5 seconds.");

                                    await Task.Delay(5000).SuppressContextFlow();
                                    retry = true;
                                }
                                else
                                {
                                    logger.Log(LogLevelType.Debug,
                                    $"Exec completed, ExitCode={exitCode} (failure code)");
                                }
                            }
                            else
                            {
                                // Without CheckExitCode any finished run counts as succeeded, even
                                // when reading the exit code failed; only hr records that failure.
                                if (!ok)
                                {
                                    hr = (uint)Marshal.GetHRForLastWin32Error();
                                    logger.Log(LogLevelType.Debug, $"Exec failed (internal), error {Marshal.GetLastWin32Error()}");
                                }

                                logger.Log(LogLevelType.Debug, $"Exec completed, ExitCode={exitCode} (ignored)");
                                status |= (uint)(ExecutionStatus.CS_SUCCEEDED);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Reached after a timeout, a cancellation or a dequeue failure. hr is
                        // taken from the current last Win32 error.
                        hr = (uint)Marshal.GetHRForLastWin32Error();
                        logger.Log(LogLevelType.Debug, $"Exec aborted, error ({Marshal.GetLastWin32Error()})");
                        break;
                    }
                }
                catch (Exception ex)
                {
                    logger.Log(LogLevelType.Debug, $"Exception creating process '{ex.Message}', {ex.HResult}");
                    Logger.TraceSource.Error($"Exception creating process {ex}");
                }
                finally
                {
                    // Thread and process handles are closed on every pass, including after
                    // exceptions. The job handle still holds the process tree until it is closed
                    // after the loop.
                    CloseIfSet(pi.hThread);
                    CloseIfSet(pi.hProcess);
                }
            }
            while (retry);

            // Closing the job here terminates anything still running in it, so no part of an
            // aborted or timed-out tree outlives this method.
            hIoCmpPort = CloseIfSet(hIoCmpPort);
            hJob = CloseIfSet(hJob);
            // The token is released here and not in FreeExecutionContext. RunAsync's finally
            // therefore frees only the environment block.
            execInfo.Token?.Close();

            // ForceReboot and PerformReboot apply only to successful runs. A forced reboot sets
            // CS_REBOOT_SCHED, and CS_REBOOT_WAIT is then added only when PerformReboot is also
            // set. For example, a reboot exit code with PerformReboot yields
            // SUCCEEDED|REBOOT_SCHED|REBOOT_WAIT.
            if (ExecutionStatus.CS_SUCCEEDED.IsIn(status))
            {
                if (execInfo.Flags.HasFlag(ExecutionFlags.ForceReboot))
                {
                    status |= (uint)(ExecutionStatus.CS_REBOOT_SCHED);
                }

                if (ExecutionStatus.CS_REBOOT_SCHED.IsIn(status))
                {
                    if (execInfo.Flags.HasFlag(ExecutionFlags.PerformReboot))
                    {
                        status |= (uint)(ExecutionStatus.CS_REBOOT_WAIT);
                    }
                }
            }

            if (!loadedUserEnvBlock.IsZeroOrMinusOne())
            {
                CloseEnvironmentBlock(loadedUserEnvBlock);
            }

            return (hr, status);
        }

        /// <summary>
        /// Reads the property bag into a new ExecutionInfo: the token, environment, working
        /// directory, command line, optional script file, timeout, retry values, flags and
        /// exit-code lists. On false it frees the environment block it created, if any. Exceptions
        /// from the property reads also free it and are rethrown.
        /// </summary>
        private bool GetExecutionContext(
            PluginFlags flags,
            IDictionary<string, object> properties,
            IServiceProvider services,
            out ExecutionInfo execInfo)
        {
            execInfo = null;
            if (properties == null || services == null)
            {
                return false;
            }

            // Timeout and flags start at zero here and are filled from properties below.
            execInfo = new ExecutionInfo
            {
                Environment = IntPtr.Zero,
                Flags = ExecutionFlags.None,
                MaxExecuteTime = 0,
            };

            if (!services.GetService(out ITargetUser targetUser))
            {
                return false;
            }

            var elevated = false;
            var useTokenElevated = false;
            // The linked elevated token is tried only when the target user's token was obtained
            // and UseElevatedToken is present and true.
            if (targetUser.GetAccessToken(out SafeAccessTokenHandle tokenHandle) &&
                properties.TryGetValue("UseElevatedToken", out useTokenElevated) && useTokenElevated)
            {
                SafeAccessTokenHandle linkedCopy = null;
                if (windowsIdentity.GetElevatedToken(tokenHandle, ref linkedCopy))
                {
                    // After a successful swap the original token is disposed so execInfo.Token is
                    // the only live handle. elevated becomes true only if the linked token's SID
                    // can also be read.
                    tokenHandle.Dispose();
                    execInfo.Token = linkedCopy;
                    if (execInfo.Token.GetSid(out SecurityIdentifier sid))
                    {
                        Logger.TraceSource.Information("Got linked token handle. " +
                        $"Deploy in user context for an admin user {sid}");
                        elevated = true;
                    }
                }
            }

            if (!elevated)
            {
                execInfo.Token = tokenHandle;
                SafeAccessTokenHandle procToken = null;
                SecurityIdentifier sidProcToken = null;
                // For a standard user, meaning a different SID from this process, who requested
                // elevation, no elevated token exists yet. The flag makes ExecuteAsync build one
                // on each pass.
                if (WindowsIdentity.GetProcessToken(TokenAccessLevels.AllAccess, ref procToken) &&
                    procToken.GetSid(out sidProcToken) &&
                    execInfo.Token.GetSid(out SecurityIdentifier sidExecInfoToken) &&
                    sidExecInfoToken.Value != sidProcToken.Value &&
                    useTokenElevated)
                {
                    Logger.TraceSource.Information($"Deploy in user context for a standard user {sidExecInfoToken} with elevated privileges");
                    execInfo.Flags |= ExecutionFlags.CreateElevatedToken;
                }
                else
                {
                    string procSid = null;
                    if (sidProcToken != null && sidProcToken.IsValid())
                    {
                        procSid = sidProcToken.Value;
                    }

                    Logger.TraceSource.Information($"Deploy in current process context {procSid}");
                }
            }

            // This block belongs to the target user and serves as the lookup for every
            // ExpandEnvVars call below. It is released by FreeExecutionContext.
            var environment = IntPtr.Zero;
            if (!CreateEnvironmentBlock(
                execInfo.Token,
                false,
                ref environment))
            {
                Logger.TraceSource.Error("CreateEnvironmentBlock failed");
                return false;
            }

            execInfo.Environment = environment;

            try
            {
                // The conversion happens in place before any expansion, so all paths below expand
                // against the converted block.
                if (Environment.Is64BitOperatingSystem && (flags & PluginFlags.ArchitectureWoW64) == PluginFlags.ArchitectureWoW64)
                {
                    sys.Amd64EnvironmentBlockToWow64(execInfo.Environment);
                }

                // The current directory is both the default working directory and the folder
                // SetupExecutionContext writes the script file into.
                execInfo.CacheDirectory = Directory.GetCurrentDirectory();

                string rawWorkingDirectory;
                if (!properties.TryGetValue("WorkingDirectory", out rawWorkingDirectory))
                {
                    rawWorkingDirectory = execInfo.CacheDirectory;
                }

                // The working directory may contain variables, which expand against the target
                // user's environment and not this process's.
                if (!sys.ExpandEnvVars(execInfo.Environment, rawWorkingDirectory, out string expandedText))
                {
                    Logger.TraceSource.Error("ExpandEnvVars('" + execInfo.WorkingDirectory + "')");
                    FreeExecutionContext(execInfo);
                    return false;
                }

                execInfo.WorkingDirectory = expandedText;

                string scriptFileName;
                // CommandLineFileName is optional, and CommandLineFileData is copied unexpanded.
                // SetupExecutionContext later decides whether they form a valid pair.
                if(properties.TryGetValue("CommandLineFileName", out scriptFileName))
                {
                    if (!sys.ExpandEnvVars(execInfo.Environment, scriptFileName, out expandedText))
                    {
                        Logger.TraceSource.Error("ExpandEnvVars('" + execInfo.CommandLineFileName + "')");
                        FreeExecutionContext(execInfo);
                        return false;
                    }

                    execInfo.CommandLineFileName = expandedText;
                }

                string scriptFileData;
                properties.TryGetValue("CommandLineFileData", out scriptFileData);
                execInfo.CommandLineFileData = scriptFileData;

                string rawCommandLine;
                // CommandLine is the only required property; without it the context is freed and
                // the run stops.
                if (!properties.TryGetValue("CommandLine", out rawCommandLine))
                {
                    Logger.TraceSource.Error("Unable to read CommandLine string");
                    FreeExecutionContext(execInfo);
                    return false;
                }

                if (!sys.ExpandEnvVars(execInfo.Environment, rawCommandLine, out expandedText))
                {
                    Logger.TraceSource.Error("ExpandEnvVars('" + execInfo.CommandLine + "')");
                    FreeExecutionContext(execInfo);
                    return false;
                }

                execInfo.CommandLine = expandedText;

                // MaxExecuteTimeout is given in seconds and stored in milliseconds; for example,
                // 600 becomes 600000 ms.
                if (properties.TryGetValue("MaxExecuteTimeout", out uint timeout))
                {
                    execInfo.MaxExecuteTime = timeout;
                    execInfo.MaxExecuteTime *= Constants.MSECS_PER_SEC;
                }
                else
                {
                    execInfo.MaxExecuteTime = 7200000u;
                }

                // A missing RetryInterval or RetryCount leaves the out value at 0.
                properties.TryGetValue("RetryInterval", out uint retryInterval);
                execInfo.RetryInterval = retryInterval;
                properties.TryGetValue("RetryCount", out uint retryCount);
                execInfo.RetryCount = retryCount;

                // Each boolean property can only add its flag; a false or missing value leaves the
                // flags unchanged.
                string exitCodeList;
                // copy in simple execution flags
                if (properties.TryGetValue("ForceReboot", out bool boolflag))
                {
                    execInfo.Flags |= (boolflag ? ExecutionFlags.ForceReboot : ExecutionFlags.None);
                }

                if (properties.TryGetValue("PerformReboot", out boolflag))
                {
                    execInfo.Flags |= (boolflag ? ExecutionFlags.PerformReboot : ExecutionFlags.None);
                }

                if (properties.TryGetValue("CheckExitCode", out boolflag))
                {
                    execInfo.Flags |= (boolflag ? ExecutionFlags.CheckExitCode : ExecutionFlags.None);
                }

                if (properties.TryGetValue("SuccessExitCodeList", out exitCodeList))
                {
                    execInfo.SuccessExitCodes = ParseExitCodes(exitCodeList, ',');
                }

                if (properties.TryGetValue("RetryExitCodeList", out exitCodeList))
                {
                    execInfo.RetryExitCodes = ParseExitCodes(exitCodeList, ',');
                }

                if (properties.TryGetValue("RebootExitCodeList", out exitCodeList))
                {
                    execInfo.RebootExitCodes = ParseExitCodes(exitCodeList, ',');
                }

                if (properties.TryGetValue("DeferralExitCodeList", out exitCodeList))
                {
                    // Deferral codes may be written in brackets, so the brackets also act as
                    // separators. For example, "[1,2]" yields 1 and 2.
                    execInfo.DeferralExitCodes = ParseExitCodes(exitCodeList, ',', '[', ']');
                }
            }
            catch (Exception ex)
            {
                // execInfo already holds an environment block at this point, and the caller never
                // reaches its own finally when this throws, so it is released here before
                // rethrowing.
                Logger.TraceSource.Error(ex);
                FreeExecutionContext(execInfo);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Writes the optional script file before execution. If neither file name nor data is set
        /// there is nothing to do and it succeeds. Setting only one of them is a failure. Otherwise
        /// the data is written as ASCII to CacheDirectory\CommandLineFileName, overwriting any
        /// existing file, and write errors propagate to RunAsync.
        /// </summary>
        private static bool SetupExecutionContext(IDeploymentLogger pLogger, ExecutionInfo info)
        {
            if (pLogger == null || info == null)
            {
                Logger.TraceSource.Error("ILogger or ExecutionInfo cannot be null");
                return false;
            }

            // Check if FileName or Data are set(we don't support one or the other)
            if (string.IsNullOrEmpty(info.CommandLineFileName) && string.IsNullOrEmpty(info.CommandLineFileData))
            {
                Logger.TraceSource.Information("No script FileName/Data found, skipping.");
                return true; // skipping
            }

            // Check if FileName or Data are not empty.
            if (string.IsNullOrEmpty(info.CommandLineFileName) || string.IsNullOrEmpty(info.CommandLineFileData))
            {
                Logger.TraceSource.Error("Either script FileName/Data found, but not both.");
                return false;
            }

            if (string.IsNullOrEmpty(info.CacheDirectory))
            {
                Logger.TraceSource.Error("Bad cache directory length");
                return false;
            }

            string fileCommandLine = Path.Combine(info.CacheDirectory, info.CommandLineFileName);

            Logger.TraceSource.Information($"Creating script file '{fileCommandLine}'...");

            File.WriteAllText(fileCommandLine, info.CommandLineFileData, Encoding.ASCII);
            Logger.TraceSource.Information($"Wrote CommandLineFileData to file '{fileCommandLine}' OK");

            pLogger.Log(LogLevelType.Debug, $"Created '{fileCommandLine}' OK");

            return true;
        }

        /// <summary>
        /// Releases only the environment block and sets the field to zero, so a second call does
        /// nothing. The token is closed separately, at the end of ExecuteAsync.
        /// </summary>
        private static void FreeExecutionContext(ExecutionInfo info)
        {
            if (info == null) { return; }

            if (!info.Environment.IsZeroOrMinusOne())
            {
                CloseEnvironmentBlock(info.Environment);
                info.Environment = IntPtr.Zero;
            }

        }

        /// <summary>
        /// Splits on every given separator and keeps only entries that parse as uint; anything
        /// else, including empty pieces, is dropped silently. For example, "0, 3010,x" gives 0 and
        /// 3010. Null or empty input yields an empty sequence.
        /// </summary>
        private static IEnumerable<uint> ParseExitCodes(string exitCodes, params char[] separator)
        {
            if (string.IsNullOrEmpty(exitCodes))
            {
                return Array.Empty<uint>();
            }

            // ToList evaluates the list once, so later Contains checks do not re-split and
            // re-parse the string.
            return exitCodes.Split(separator)
                    .Where(s => uint.TryParse(s, out _))
                    .Select(s => new
                    {
                        StrCode = s,
                        Code = uint.Parse(s)
                    })
                    .Select(c => c.Code)
                    .ToList()
                    ;
        }
    }
}
