/*
 * Holds the inputs for running one command as settable properties with no logic of their own.
 * These cover what to run and where, which token and environment to run it under, its time and
 * retry limits, and which exit codes count as success, reboot, retry or deferral.
 */
using System.Collections.Generic;
using Microsoft.Win32.SafeHandles;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public class ExecutionInfo
    {
        public const uint MsiAlreadyRunningExitCode = 1618;

        public ExecutionFlags Flags { get; set; }

        public nint Environment { get; set; }

        public uint MaxExecuteTime { get; set; }

        public uint RetryInterval { get; set; }

        public uint RetryCount { get; set; }

        public string WorkingDirectory { get; set; }

        public string CacheDirectory { get; set; }

        public string CommandLine { get; set; }

        public string CommandLineFileName { get; set; }

        public string CommandLineFileData { get; set; }

        public SafeAccessTokenHandle Token { get; set; }

        public IEnumerable<uint> SuccessExitCodes { get; set; }

        public IEnumerable<uint> RebootExitCodes { get; set; }

        public IEnumerable<uint> RetryExitCodes { get; set; }

        public IEnumerable<uint> DeferralExitCodes { get; set; }
    }
}
