using System;
using System.Text.Json;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Keeps the policies the device-management channel sends for an app.
    /// </summary>
    public static class LanvaRenMDM
    {
        /// <summary>
        /// Parses a policy (PolicyObject JSON) and writes it to the app's "Policy" record: the JSON
        /// itself, the service hours, the restart options and the deferral options, each under the
        /// names its readers use. False when the JSON doesn't parse or the record can't be written.
        /// </summary>
        public static bool ParseAndPersistAppPolicy(string policyJson, Guid dmId)
        {
            try
            {
                var policy = JsonSerializer.Deserialize<PolicyObject>(policyJson)?.Policies;
                if (policy == null)
                {
                    Logger.TraceSource.Error($"{dmId} - No policies in {policyJson}");
                    return false;
                }

                using (var stateStore = new StateStore())
                {
                    if (!stateStore.OpenOrCreateRecord("Policy", dmId.AsString(), out var record))
                    {
                        return false;
                    }

                    using (record)
                    {
                        var written = record.SetValue("PolicyJson", policyJson);
                        if (policy.ServiceHours != null)
                        {
                            written &= record.SetValue("ServiceHours.Operations", policy.ServiceHours.Operations)
                                       && record.SetValue("ServiceHours.Schedules", JsonSerializer.Serialize(policy.ServiceHours.Schedules));
                        }

                        if (policy.RestartOptions != null)
                        {
                            written &= record.SetValue("RestartOptions", JsonSerializer.Serialize(policy.RestartOptions))
                                       && record.SetValue("RestartOptions.DelayAfter", policy.RestartOptions.DelayAfter ?? string.Empty)
                                       && record.SetValue("RestartOptions.SystemPromptTimeout", policy.RestartOptions.SystemPromptTimeout);
                        }

                        if (policy.AppDeferrals != null)
                        {
                            written &= record.SetValue("AppDeferrals.ExitCodes", policy.AppDeferrals.ExitCodes ?? string.Empty)
                                       && record.SetValue("AppDeferrals.MaxDeferralCount", policy.AppDeferrals.MaxDeferralCount)
                                       && record.SetValue("AppDeferrals.Interval", policy.AppDeferrals.Interval);
                        }

                        return written && record.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                return false;
            }
        }
    }
}
