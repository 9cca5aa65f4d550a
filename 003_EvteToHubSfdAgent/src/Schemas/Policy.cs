using System;
using System.Collections.Generic;
using EvteTo.Hub.SfdAgent.Deployment;

namespace EvteTo.Hub.SfdAgent.Schemas
{
    /// <summary>
    /// An app's policy as the device-management channel sends it (JSON, property names as here).
    /// </summary>
    public class PolicyObject
    {
        public Policy Policies { get; set; }
    }

    public class Policy
    {
        public ServiceHours ServiceHours { get; set; }

        public RestartOptions RestartOptions { get; set; }

        public AppDeferrals AppDeferrals { get; set; }
    }

    /// <summary>
    /// The operations that keep to the schedules, and the schedules.
    /// </summary>
    public class ServiceHours
    {
        public PolicyOperations Operations { get; set; }

        public List<Schedule> Schedules { get; set; }
    }

    /// <summary>
    /// A service window: on the given days (0 is Sunday) between StartTime and EndTime, or, with
    /// no days, from StartDate plus StartTime to EndDate plus EndTime.
    /// </summary>
    public class Schedule
    {
        public List<DayOfWeek> Days { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }
    }

    public class RestartOptions
    {
        /// <summary>
        /// Seconds the restart prompt waits.
        /// </summary>
        public uint SystemPromptTimeout { get; set; }

        /// <summary>
        /// "days" or "days:hours:minutes:seconds".
        /// </summary>
        public string DelayAfter { get; set; }
    }

    public class AppDeferrals
    {
        /// <summary>
        /// Exit codes that defer the app, as "[code,code]".
        /// </summary>
        public string ExitCodes { get; set; }

        public uint MaxDeferralCount { get; set; }

        public uint Interval { get; set; }
    }
}
