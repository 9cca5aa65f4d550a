using System;
using System.Collections.Generic;

namespace EvteTo.Hub.SfdAgent.Configuration
{
    /// <summary>
    /// A named record of typed values and sub-records; enumerating it yields its sub-records.
    /// </summary>
    public interface IStateRecord : IDisposable, IEnumerable<IStateRecord>
    {
        string Name { get; }

        bool IsReadOnly { get; }

        bool Exists();

        bool Save();

        /// <summary>
        /// Deletes the record with its values and sub-records.
        /// </summary>
        bool Delete();

        /// <summary>
        /// False when the value is missing or doesn't convert to T.
        /// </summary>
        bool GetValue<T>(string name, out T value);

        T GetValue<T>(string name, T defaultValue = default);

        bool SetValue<T>(string name, T value);

        bool DeleteValue(string name);

        bool HasValue(string name);

        bool GetRecord(string name, bool readOnly, out IStateRecord record);

        IStateRecord GetOrCreateRecord(string name);

        IEnumerable<IStateRecord> GetRecords(bool readOnly = true);

        bool HasRecord(string name);

        /// <summary>
        /// False when there was no such sub-record.
        /// </summary>
        bool DeleteRecord(string name);

        IEnumerable<Tuple<string, object>> GetValues();

        /// <summary>
        /// Values of an app's record that the code reads by their names.
        /// </summary>
        uint InstallCount { get; }

        uint AppInstallCount { get; }

        uint AppUninstallCount { get; }

        bool IsInstalled { get; }

        long LastOperationTime { get; }

        string Version { get; }
    }
}
