/*
 * Two IStateRecord implementations and the value rules they share. StateRecord maps a record to a
 * key path under baseKey. Each call opens the key through Use and closes it again, and sub-records
 * are new StateRecord objects for child paths, so none of them holds a handle. VolatileStateRecord
 * keeps values and children in case-insensitive dictionaries. Both send writes through
 * StateValues.ToStored and reads through StateValues.FromStored, and both normalize GUID names
 * with KeyName, so callers see the same behaviour from each.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Configuration
{
    /// <summary>
    /// A record kept as a registry key: values are registry values, sub-records are sub-keys. The
    /// key is opened for each use and closed right after, so no handle is held between calls
    /// (under Mono, closing one handle of a key drops every other open handle of it).
    /// </summary>
    public sealed class StateRecord : IStateRecord
    {
        /// <summary>
        /// Every path is relative to this key. Dispose does not close it.
        /// </summary>
        private readonly RegistryKey baseKey;
        private readonly string path;

        internal StateRecord(RegistryKey baseKey, string path, bool readOnly)
        {
            this.baseKey = baseKey;
            this.path = path;
            IsReadOnly = readOnly;
        }

        /// <summary>
        /// Opens path, runs use and closes the key. A missing key returns missing without calling
        /// use. Exceptions from opening or from use reach the caller.
        /// </summary>
        private T Use<T>(bool writable, Func<RegistryKey, T> use, T missing = default)
        {
            using (var key = baseKey.OpenSubKey(path, writable))
            {
                return key == null ? missing : use(key);
            }
        }

        /// <summary>
        /// The text after the last backslash, so "A\B\C" gives "C". A path with no backslash gives
        /// itself, because LastIndexOf returns -1 and the substring starts at 0.
        /// </summary>
        public string Name => path.Substring(path.LastIndexOf('\\') + 1);

        public bool IsReadOnly { get; }

        /// <summary>
        /// A record named by a GUID is kept under one spelling ("{...}" in upper case), so it is
        /// found whichever GUID form the caller uses.
        /// </summary>
        internal static string KeyName(string name) => Guid.TryParse(name, out var guid) ? guid.AsString() : name;

        public bool Exists()
        {
            using (var existing = baseKey.OpenSubKey(path))
            {
                return existing != null;
            }
        }

        public bool Save()
        {
            try
            {
                // Flush needs no write access. A missing key gives the default false, so Save
                // reports false for a record that doesn't exist.
                return Use(false, key => { key.Flush(); return true; });
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                return false;
            }
        }

        public bool Delete()
        {
            try
            {
                // throwOnMissingSubKey is false, so deleting a record that is already gone still
                // returns true. Flushing baseKey commits the removal.
                baseKey.DeleteSubKeyTree(path, false);
                baseKey.Flush();
                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// A missing key or a missing value gives null, which FromStored rejects, so both give
        /// false.
        /// </summary>
        public bool GetValue<T>(string name, out T value) => StateValues.FromStored(Use(false, key => key.GetValue(name)), out value);

        public T GetValue<T>(string name, T defaultValue = default) => GetValue(name, out T value) ? value : defaultValue;

        public bool SetValue<T>(string name, T value)
        {
            if (IsReadOnly)
            {
                Logger.TraceSource.Error($"{path} is read-only; {name} not written.");
                return false;
            }

            try
            {
                // Any exception from converting or writing is logged and gives false.
                var (stored, kind) = StateValues.ToStored(value);
                // If the key is gone, Use returns default(bool), so writing to a deleted record
                // gives false and does not recreate it.
                return Use(true, key => { key.SetValue(name, stored, kind); return true; });
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                return false;
            }
        }

        public bool DeleteValue(string name)
        {
            if (IsReadOnly)
            {
                return false;
            }

            // throwOnMissingValue is false, so removing an absent value succeeds. A missing key
            // gives false.
            return Use(true, key => { key.DeleteValue(name, false); return true; });
        }

        /// <summary>
        /// Any stored value counts, including the empty string that ToStored writes for null.
        /// </summary>
        public bool HasValue(string name) => Use(false, key => key.GetValue(name)) != null;

        public bool GetRecord(string name, bool readOnly, out IStateRecord record)
        {
            // KeyName lets any spelling of a GUID reach the same key. The child takes the caller's
            // readOnly, not this record's.
            record = HasRecord(name) ? new StateRecord(baseKey, path + "\\" + KeyName(name), readOnly) : null;
            return record != null;
        }

        public IStateRecord GetOrCreateRecord(string name)
        {
            var childPath = path + "\\" + KeyName(name);
            // CreateSubKey opens the key or creates it along with any missing parents. The handle
            // is closed at once so that no handle is held. The child is writable even when this
            // record is read-only.
            baseKey.CreateSubKey(childPath).Close();
            return new StateRecord(baseKey, childPath, false);
        }

        public IEnumerable<IStateRecord> GetRecords(bool readOnly = true)
        {
            // Lazy: the names are read only when enumerated, and only once. A child deleted before
            // GetRecord checks it is skipped, and a missing key yields nothing.
            foreach (var name in Use(false, key => key.GetSubKeyNames(), Array.Empty<string>()))
            {
                if (GetRecord(name, readOnly, out var record))
                {
                    yield return record;
                }
            }
        }

        public bool HasRecord(string name)
        {
            using (var child = baseKey.OpenSubKey(path + "\\" + KeyName(name)))
            {
                return child != null;
            }
        }

        public bool DeleteRecord(string name)
        {
            // False for a read-only record or a missing child, so callers can tell a no-op from a
            // delete.
            if (IsReadOnly || !HasRecord(name))
            {
                return false;
            }

            // Unlike Delete, this neither catches exceptions nor flushes baseKey.
            baseKey.DeleteSubKeyTree(path + "\\" + KeyName(name), false);
            return true;
        }

        public IEnumerable<Tuple<string, object>> GetValues()
        {
            // The list is built while the key is open, because each value is read through it. A
            // missing key gives an empty list. Values keep their raw stored form, so a bool comes
            // back as int 1 or 0.
            return Use(false, key => key.GetValueNames().Select(name => Tuple.Create(name, key.GetValue(name))).ToList(), new List<Tuple<string, object>>());
        }

        /// <summary>
        /// The value names are the property names. A missing or unconvertible value reads as 0,
        /// false or null.
        /// </summary>
        public uint InstallCount => GetValue<uint>(nameof(InstallCount));

        public uint AppInstallCount => GetValue<uint>(nameof(AppInstallCount));

        public uint AppUninstallCount => GetValue<uint>(nameof(AppUninstallCount));

        public bool IsInstalled => GetValue<bool>(nameof(IsInstalled));

        public long LastOperationTime => GetValue<long>(nameof(LastOperationTime));

        public string Version => GetValue<string>(nameof(Version));

        /// <summary>
        /// The sub-records inherit this record's read-only setting.
        /// </summary>
        public IEnumerator<IStateRecord> GetEnumerator() => GetRecords(IsReadOnly).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A record held in memory only.
    /// </summary>
    public sealed class VolatileStateRecord : IStateRecord
    {
        /// <summary>
        /// Both dictionaries ignore case, as registry names do.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, VolatileStateRecord> records = new Dictionary<string, VolatileStateRecord>(StringComparer.OrdinalIgnoreCase);

        public VolatileStateRecord(string name)
        {
            // The name is normalized like a key name, so a GUID name reads back in the "{...}"
            // upper-case form.
            Name = StateRecord.KeyName(name);
        }

        public string Name { get; }

        public bool IsReadOnly => false;

        /// <summary>
        /// This record always exists and always saves, because nothing is persisted.
        /// </summary>
        public bool Exists() => true;

        public bool Save() => true;

        /// <summary>
        /// Empties the record but leaves the object usable. A parent that holds it still holds it.
        /// </summary>
        public bool Delete()
        {
            values.Clear();
            records.Clear();
            return true;
        }

        public bool GetValue<T>(string name, out T value)
        {
            // A missing name leaves stored as null, which FromStored turns into false.
            values.TryGetValue(name, out var stored);
            return StateValues.FromStored(stored, out value);
        }

        public T GetValue<T>(string name, T defaultValue = default) => GetValue(name, out T value) ? value : defaultValue;

        public bool SetValue<T>(string name, T value)
        {
            // Values are kept in stored form, so true is kept as 1 and a DateTime as a file time.
            // Reads then convert exactly as a registry read would.
            values[name] = StateValues.ToStored(value).stored;
            return true;
        }

        /// <summary>
        /// Always true, whether or not the value existed.
        /// </summary>
        public bool DeleteValue(string name) => values.Remove(name) || true;

        public bool HasValue(string name) => values.ContainsKey(name);

        public bool GetRecord(string name, bool readOnly, out IStateRecord record)
        {
            // readOnly is not applied: the caller gets the same live child object.
            records.TryGetValue(StateRecord.KeyName(name), out var child);
            record = child;
            return record != null;
        }

        public IStateRecord GetOrCreateRecord(string name)
        {
            var keyName = StateRecord.KeyName(name);
            if (!records.TryGetValue(keyName, out var child))
            {
                records[keyName] = child = new VolatileStateRecord(keyName);
            }

            return child;
        }

        /// <summary>
        /// A snapshot list, so callers can delete records while iterating it.
        /// </summary>
        public IEnumerable<IStateRecord> GetRecords(bool readOnly = true) => records.Values.ToList();

        public bool HasRecord(string name) => records.ContainsKey(StateRecord.KeyName(name));

        public bool DeleteRecord(string name) => records.Remove(StateRecord.KeyName(name));

        public IEnumerable<Tuple<string, object>> GetValues() => values.Select(v => Tuple.Create(v.Key, v.Value)).ToList();

        public uint InstallCount => GetValue<uint>(nameof(InstallCount));

        public uint AppInstallCount => GetValue<uint>(nameof(AppInstallCount));

        public uint AppUninstallCount => GetValue<uint>(nameof(AppUninstallCount));

        public bool IsInstalled => GetValue<bool>(nameof(IsInstalled));

        public long LastOperationTime => GetValue<long>(nameof(LastOperationTime));

        public string Version => GetValue<string>(nameof(Version));

        public IEnumerator<IStateRecord> GetEnumerator() => GetRecords().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// How typed values are stored: text as strings, integers, bools and enums up to 32 bits as
    /// DWORDs, 64-bit integers as QWORDs, times as UTC file times, GUIDs and versions as text.
    /// </summary>
    internal static class StateValues
    {
        /// <summary>
        /// Maps a value to the object and registry kind to write. Small integers and enums go
        /// through CastTo&lt;int&gt;, which keeps their bits. So uint 4294967295 is stored as int
        /// -1, and TryCast reads it back as 4294967295.
        /// </summary>
        public static (object stored, RegistryValueKind kind) ToStored<T>(T value)
        {
            switch (value)
            {
                // null is written as an empty string, so it reads back as "" rather than as
                // missing.
                case null: return (string.Empty, RegistryValueKind.String);
                case string s: return (s, RegistryValueKind.String);
                case string[] strings: return (strings, RegistryValueKind.MultiString);
                case byte[] bytes: return (bytes, RegistryValueKind.Binary);
                case bool b: return (b ? 1 : 0, RegistryValueKind.DWord);
                case long l: return (l, RegistryValueKind.QWord);
                // Stored by its bits, so ulong.MaxValue becomes -1L. TryCast turns it back by the
                // same bits.
                case ulong ul: return (unchecked((long)ul), RegistryValueKind.QWord);
                // ToFileTimeUtc converts local times to UTC first. It throws for times before the
                // year 1601 UTC, and SetValue then logs the error and returns false.
                case DateTime time: return (time.ToFileTimeUtc(), RegistryValueKind.QWord);
                case Guid guid: return (guid.AsString(), RegistryValueKind.String);
                case Enum _:
                case int _:
                case uint _:
                case short _:
                case ushort _:
                case byte _:
                case sbyte _:
                    return (value.CastTo<int>(), RegistryValueKind.DWord);
                default: return (value.ToString(), RegistryValueKind.String);
            }
        }

        public static bool FromStored<T>(object stored, out T value)
        {
            // A QWORD reads back as a long, and TryCast from long to DateTime would fail in
            // Convert. Without this branch, stored times could not be read.
            if (typeof(T) == typeof(DateTime) && stored is long fileTime)
            {
                value = (T)(object)DateTime.FromFileTimeUtc(fileTime);
                return true;
            }

            // Everything else goes through TryCast. For example, DWORD 1 read as bool becomes true
            // through Convert, and null gives false.
            return stored.TryCast(out value);
        }
    }
}
