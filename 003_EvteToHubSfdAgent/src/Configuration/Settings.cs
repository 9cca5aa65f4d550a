/*
 * Thin services over IStateStore. Settings reads and writes values of the "Common" store. SfdFlags
 * forwards flag calls and adds an age check. FeatureFlags reads booleans from the "Common" store's
 * "FeatureFlags" record. SfdPolicies forwards policy checks. Each call opens its record and
 * disposes it right away, so no record is held between calls, and every write is followed by Save.
 */
using System;
using EvteTo.Hub.SfdAgent.Common;

namespace EvteTo.Hub.SfdAgent.Configuration
{
    public interface ISettings
    {
        bool GetValue<T>(string name, out T value);

        bool SetValue<T>(string name, T value);
    }

    /// <summary>
    /// The agent's settings: the values of the state store's "Common" store.
    /// </summary>
    public class Settings : ISettings
    {
        private const string Store = "Common";

        private readonly IStateStore stateStore;

        public Settings(IStateStore stateStore)
        {
            this.stateStore = stateStore;
        }

        public bool GetValue<T>(string name, out T value)
        {
            value = default;
            // The store is opened read-only and without create, so a read never makes the store. A
            // missing store reads like a missing value.
            if (!stateStore.OpenStore(Store, true, out var record))
            {
                return false;
            }

            using (record)
            {
                return record.GetValue(name, out value);
            }
        }

        public bool SetValue<T>(string name, T value)
        {
            // Create is set so that the first write makes the store. Save runs only when SetValue
            // succeeded, and both must succeed for true.
            if (!stateStore.OpenStore(Store, false, true, out var record))
            {
                return false;
            }

            using (record)
            {
                return record.SetValue(name, value) && record.Save();
            }
        }

        public bool DeleteValue(string name)
        {
            // A missing store means the value is already gone, so this counts as success and
            // nothing is created.
            if (!stateStore.OpenStore(Store, false, out var record))
            {
                return true;
            }

            using (record)
            {
                return record.DeleteValue(name) && record.Save();
            }
        }
    }

    public interface ISfdFlags
    {
        bool HasFlag(string name);

        bool GetFlag(string name, out DateTime time);

        bool SetFlag(string name, bool value);

        bool ClearFlag(string name);

        /// <summary>
        /// True when the flag was set within the last seconds; an older flag is cleared when
        /// clearExpired is set.
        /// </summary>
        bool CheckFlag(string name, int seconds, bool clearExpired);
    }

    /// <summary>
    /// The agent's flags, kept in the state store with the time they were set.
    /// </summary>
    public class SfdFlags : ISfdFlags
    {
        private readonly IStateStore stateStore;

        public SfdFlags(IStateStore stateStore)
        {
            this.stateStore = stateStore;
        }

        public bool HasFlag(string name) => stateStore.HasFlag(name);

        public bool GetFlag(string name, out DateTime time) => stateStore.GetFlag(name, out time);

        public bool SetFlag(string name, bool value) => stateStore.SetFlag(name, value);

        public bool ClearFlag(string name) => stateStore.ClearFlag(name);

        public bool CheckFlag(string name, int seconds, bool clearExpired)
        {
            stateStore.GetFlag(name, out var time);
            // A flag with no set time counts as not set, so the check returns false.
            if (time == default)
            {
                return false;
            }

            // Times are compared with UtcNow, so the stored time is treated as UTC. For example, a
            // flag set 90 s ago gives true when seconds is 120 and counts as expired when seconds
            // is 60.
            if (DateTime.UtcNow - time <= TimeSpan.FromSeconds(seconds))
            {
                return true;
            }

            // An expired flag is cleared only when asked. Either way the result is false.
            if (clearExpired)
            {
                stateStore.ClearFlag(name);
            }

            return false;
        }
    }

    /// <summary>
    /// Feature switches: the hub's feature flags and the agent's own, as values of the "Common"
    /// store's "FeatureFlags" record.
    /// </summary>
    public class FeatureFlags
    {
        private const string Store = "Common";
        private const string Record = "FeatureFlags";
        /// <summary>
        /// The agent's own switch, kept in the same record as the hub's flags.
        /// </summary>
        private const string SfxEnabled = "SfdAgentEnabled";

        private readonly IStateStore stateStore;

        public FeatureFlags(IStateStore stateStore)
        {
            this.stateStore = stateStore;
        }

        public bool IsHubFeatureFlagEnabled(string name)
        {
            if (!stateStore.OpenRecord(Store, Record, true, out var record))
            {
                return false;
            }

            using (record)
            {
                // A missing record, a missing value or a value that won't convert to bool all read
                // as disabled.
                return record.GetValue(name, out bool enabled) && enabled;
            }
        }

        public bool IsHubV1NotificationsEnabled => IsHubFeatureFlagEnabled("HubV1Notifications");

        public bool IsRunDetectionJobsEnabled => IsHubFeatureFlagEnabled("RunDetectionJobs");

        public bool IsSfxEnabled => IsHubFeatureFlagEnabled(SfxEnabled);

        public bool SetSfxEnabled(bool enable)
        {
            // Writable with create set, so the FeatureFlags record is made on the first write.
            if (!stateStore.OpenRecord(Store, Record, false, true, out var record))
            {
                return false;
            }

            using (record)
            {
                return record.SetValue(SfxEnabled, enable) && record.Save();
            }
        }
    }

    /// <summary>
    /// Policies set for the agent as a whole.
    /// </summary>
    public class SfdPolicies
    {
        private readonly IStateStore stateStore;

        public SfdPolicies(IStateStore stateStore)
        {
            this.stateStore = stateStore;
        }

        public bool IsPolicySet(string name) => stateStore.IsPolicySet(name);
    }
}
