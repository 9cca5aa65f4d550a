using System;

namespace EvteTo.Hub.SfdAgent.Configuration
{
    /// <summary>
    /// The agent's persisted state: stores ("AppManifests", "ContentManifests", "Queue", "Policy",
    /// "Common", one per user SID) holding records. The store's own base record holds the stores.
    /// </summary>
    public interface IStateStore : IDisposable
    {
        /// <summary>
        /// The base record, read-only.
        /// </summary>
        bool OpenRecord(out IStateRecord record);

        bool OpenBaseRecord(bool readOnly, out IStateRecord record);

        bool OpenRecord(string store, string name, bool readOnly, out IStateRecord record);

        /// <summary>
        /// With create set, a missing store and record are created.
        /// </summary>
        bool OpenRecord(string store, string name, bool readOnly, bool create, out IStateRecord record);

        bool OpenOrCreateRecord(string store, string name, out IStateRecord record);

        /// <summary>
        /// A record kept in memory only; nothing of it is persisted.
        /// </summary>
        bool OpenVolatileRecord(string store, string name, out IStateRecord record);

        /// <summary>
        /// The store's record, whose sub-records are the store's records.
        /// </summary>
        bool OpenStore(string store, bool readOnly, out IStateRecord record);

        bool OpenStore(string store, bool readOnly, bool create, out IStateRecord record);

        /// <summary>
        /// A state store rooted at the named store.
        /// </summary>
        bool OpenOrCreateStore(string store, out IStateStore stateStore);

        /// <summary>
        /// Copies the named record of source (a store record) into destinationStore.
        /// </summary>
        bool CopyRecord(IStateRecord source, string destinationStore, string name);

        /// <summary>
        /// Moves the named record of source into destinationStore of this store.
        /// </summary>
        bool MoveRecord(IStateStore source, string destinationStore, string name);

        /// <summary>
        /// Deletes a record of the base record.
        /// </summary>
        bool DeleteRecord(string name);

        bool DeleteRecord(string store, string name);

        bool DeleteStore(string store);

        /// <summary>
        /// A value of the "Common" store, or defaultValue.
        /// </summary>
        T GetCommonStoreValue<T>(string name, T defaultValue);

        /// <summary>
        /// A flag's value and the time it was set; false when it isn't set.
        /// </summary>
        bool GetFlag(string name, out DateTime time);

        bool SetFlag(string name, bool value);

        bool ClearFlag(string name);

        bool HasFlag(string name);

        /// <summary>
        /// True when the named policy value is set in the "Policy" store's default record.
        /// </summary>
        bool IsPolicySet(string name);

        /// <summary>
        /// Resets the base record's permissions to SYSTEM and Administrators.
        /// </summary>
        bool SanitizeRegistryPermissions();
    }
}
