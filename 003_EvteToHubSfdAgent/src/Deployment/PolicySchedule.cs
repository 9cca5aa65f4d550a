using System;
using System.Linq;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Extensions;
using static EvteTo.Hub.SfdAgent.Diagnostics.Logger;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Works out the nearest service window from the schedules stored in the policy.
    /// </summary>
    public class PolicySchedule
    {
        private readonly PolicyContext _policyContext;

        public PolicySchedule(Guid deploymentId, IStateStore stateStore)
            : this(new PolicyContext(deploymentId, stateStore))
        {
        }

        public PolicySchedule(PolicyContext policyContext)
        {
            _policyContext = policyContext;
        }

        public bool Exists => _policyContext?.Exists ?? false;

        public PolicyContext Context => _policyContext;

        /// <summary>
        /// Returns the earliest window that has not yet ended; both outputs stay at
        /// DateTime.MaxValue when none qualifies.
        /// </summary>
        public bool ComputeNearestExecutionTimeWindow(out DateTime startDateTime, out DateTime endDateTime)
        {
            startDateTime = DateTime.MaxValue;
            endDateTime = DateTime.MaxValue;

            // Without a policy or schedules there is no window to enforce, so the caller gets
            // false.
            if (!_policyContext.Exists || _policyContext.Schedules == null)
            {
                // Policy not found! Won't enable window check...
                return false;
            }

            // Days in a week; adding it moves a day-of-week offset into the next week.
            var sundayDayOfWeek = 7;            // NOTE: Sunday DayOfWeek value is 0
            const int convertMsToSeconds = 1000;

            var now = DateTime.Now;             // Current Time (in local timezone)

            foreach (var serviceHour in _policyContext.Schedules)
            {
                var sHour = serviceHour.StartTime;
                var eHour = serviceHour.EndTime;
                DateTime start, end;

                // Now do the require calcs depending if Days were configured or not
                if (serviceHour?.Days?.Any() == true)
                {
                    // Get the lowest day of week
                    var daysOfWeek = serviceHour.Days.ToArray();
                    // Sorting lets the first entry serve as next week's day when every configured
                    // day is already behind today.
                    Array.Sort(daysOfWeek);

                    var dayOfWeek = daysOfWeek[0];
                    var todaysWindowEnded = eHour.Hours * 60 * 60 + eHour.Minutes * 60 + eHour.Seconds - (now.Hour * 60 * 60 + now.Minute * 60 + now.Second) < 0;

                    // Find down the closest day of week
                    foreach (var day in daysOfWeek)
                    {
                        // Takes the first configured day later in this week, or today if its window has not ended.
                        if (day > now.DayOfWeek || (day == now.DayOfWeek && !todaysWindowEnded))
                        {
                            dayOfWeek = day;
                            break;
                        }
                    }

                    // Find the business day (WeekOfYear) of the first day  (Assumes Service Hour always starts!)
                    var deltaDays = -1;

                    if (dayOfWeek >= now.DayOfWeek)
                    {
                        // Current Week
                        deltaDays = dayOfWeek - now.DayOfWeek;

                        // If already passed Ending -> Forward Same to next week
                        if (deltaDays == 0 && todaysWindowEnded)
                        {
                            deltaDays = sundayDayOfWeek;
                        }
                    }
                    else
                    {
                        // Next Week
                        deltaDays = sundayDayOfWeek - (int)now.DayOfWeek + (int)dayOfWeek;
                    }

                    if (deltaDays == 0)
                    {
                        start = now;
                    }
                    else
                    {
                        // Example: 3 days gives 3 * 86,400,000 = 259,200,000 ms; int arithmetic
                        // holds up to 7 days.
                        var milliseconds = deltaDays * 24 * 60 * 60 * convertMsToSeconds;
                        start = DateTime.Now.AddMilliseconds(milliseconds);
                    }

                    end = start;

                    // Only the date is kept from the shifted time; the clock part comes from the
                    // schedule.
                    start = new DateTime(start.Year, start.Month, start.Day, sHour.Hours, sHour.Minutes, sHour.Seconds);
                    end = new DateTime(end.Year, end.Month, end.Day, eHour.Hours, eHour.Minutes, eHour.Seconds);
                }
                else
                {
                    // Without Days, absolute dates are required; schedules lacking them are
                    // skipped.
                    if (serviceHour.StartDate.IsDefault())
                    {
                        TraceSource.Error($"StartDate ParseExact Failed! {serviceHour.StartDate}");
                        continue;
                    }

                    if (serviceHour.EndDate.IsDefault())
                    {
                        TraceSource.Error($"EndDate ParseExact Failed! {serviceHour.EndDate}");
                        continue;
                    }

                    start = serviceHour.StartDate.AddHours(sHour.Hours).AddMinutes(sHour.Minutes).AddSeconds(sHour.Seconds);
                    end = serviceHour.EndDate.AddHours(eHour.Hours).AddMinutes(eHour.Minutes).AddSeconds(eHour.Seconds);
                }

                // Keeps a window that is current or upcoming and starts earlier than the best
                // found so far.
                if (now <= end && startDateTime > start)
                {
                    // Could be current service or an incoming one
                    startDateTime = start;
                    endDateTime = end;
                    TraceSource.Information($"Got a new closer time window {startDateTime} - {endDateTime}");
                }
            }

            // Check if the end result (the other way around can work as well)
            return !startDateTime.IsDefault() && !endDateTime.IsDefault();
        }
    }
}
