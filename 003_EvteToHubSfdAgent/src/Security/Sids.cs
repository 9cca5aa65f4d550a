/*
 * Validates SID strings and reads the user the agent targets from the state store; only
 * GetTargetedUserSid needs an instance.
 */
using System;
using System.Security.Principal;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Security
{
    /// <summary>
    /// SID helpers, and the user the agent targets: the "TargetedUserSid" value of the state
    /// store's "Common" store, which the session sets.
    /// </summary>
    public class Sids
    {
        /// <summary>
        /// LocalSystem, whose string form is "S-1-5-18".
        /// </summary>
        public static readonly SecurityIdentifier System = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);

        private readonly IStateStore stateStore;

        public Sids(IStateStore stateStore)
        {
            this.stateStore = stateStore;
        }

        public static string GetSystemSid() => System.Value;

        /// <summary>
        /// Compared case-insensitively, so "s-1-5-18" also matches.
        /// </summary>
        public static bool IsSystemSid(string sid) => string.Equals(sid, GetSystemSid(), StringComparison.OrdinalIgnoreCase);

        public static bool IsValid(string sid) => GetSid(sid, out _);

        public static bool GetSid(string sid, out SecurityIdentifier securityIdentifier)
        {
            securityIdentifier = null;
            try
            {
                // A null or malformed string throws, which is caught and read as false.
                securityIdentifier = new SecurityIdentifier(sid);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool GetTargetedUserSid(out string sid)
        {
            // Defaults to null when unset, which IsValid rejects.
            sid = stateStore.GetCommonStoreValue<string>("TargetedUserSid", null);
            if (IsValid(sid))
            {
                return true;
            }

            Logger.TraceSource.Warning($"No valid TargetedUserSid set ('{sid}').");
            // An invalid value is never passed on; sid is cleared before returning false.
            sid = null;
            return false;
        }
    }
}
