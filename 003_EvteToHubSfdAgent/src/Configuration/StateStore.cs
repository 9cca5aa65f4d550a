/*
 * Keeps the agent's state as registry keys under one root path in one hive. The root path is set
 * by the constructor or read from an environment variable. Store and record paths are built as
 * root\store\record, and each name passes through StateRecord.KeyName. Each open first probes or
 * creates the key, then returns a StateRecord built from the base key and the path. Flags live in
 * Common\Flags and policies in Policy under the default store name. A nested store is a new
 * StateStore over the same base key, rooted one level deeper.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Configuration
{
    /// <summary>
    /// The state store over the registry, rooted at HKLM\SOFTWARE\EvteTo\SfdAgent, or at the key
    /// that the SFDAGENT_STATE_KEY environment variable names ("HKLM\..." or "HKCU\...").
    /// </summary>
    public sealed class StateStore : IStateStore
    {
        public const string RootKeyVariable = "SFDAGENT_STATE_KEY";

        private const string DefaultRootPath = @"SOFTWARE\EvteTo\SfdAgent";
        private const string CommonStore = "Common";
        private const string FlagsRecord = "Flags";
        private const string PolicyStore = "Policy";

        private readonly RegistryKey baseKey;
        private readonly string rootPath;

        /// <summary>
        /// C# evaluates arguments left to right, so GetConfiguredRoot assigns rootPath before the
        /// second argument reads it.
        /// </summary>
        public StateStore() : this(GetConfiguredRoot(out var rootPath), rootPath)
        {
        }

        public StateStore(RegistryKey baseKey, string rootPath)
        {
            this.baseKey = baseKey;
            // Trimming keeps the path joins from doubling separators: "SOFTWARE\X\" becomes
            // "SOFTWARE\X", and the Common store's path becomes "SOFTWARE\X\Common".
            this.rootPath = rootPath.TrimEnd('\\');
        }

        private static RegistryKey GetConfiguredRoot(out string rootPath)
        {
            var configured = Environment.GetEnvironmentVariable(RootKeyVariable);
            rootPath = DefaultRootPath;
            if (string.IsNullOrEmpty(configured))
            {
                return Registry.LocalMachine;
            }

            // The text before the first backslash picks the hive, and the rest is the path. For
            // example, "HKCU\Software\Test" gives CurrentUser and "Software\Test", while "HKCU"
            // alone gives CurrentUser with the default path.
            var separator = configured.IndexOf('\\');
            rootPath = separator < 0 ? DefaultRootPath : configured.Substring(separator + 1);
            var hive = separator < 0 ? configured : configured.Substring(0, separator);
            // Any hive other than HKCU or HKEY_CURRENT_USER falls back to LocalMachine, so
            // "HKU\Foo" opens HKLM\Foo.
            return hive.Equals("HKCU", StringComparison.OrdinalIgnoreCase) || hive.Equals("HKEY_CURRENT_USER", StringComparison.OrdinalIgnoreCase)
                ? Registry.CurrentUser
                : Registry.LocalMachine;
        }

        private string StorePath(string store) => rootPath + "\\" + StateRecord.KeyName(store);

        private string RecordPath(string store, string name) => StorePath(store) + "\\" + StateRecord.KeyName(name);

        private bool Open(string path, bool readOnly, bool create, out IStateRecord record)
        {
            record = null;
            try
            {
                // With create set, CreateSubKey opens the key writable and makes it if it is
                // missing. Otherwise OpenSubKey opens it writable only when readOnly is false. The
                // probe key is disposed at once, because it only proves the key exists and can be
                // opened.
                using (var key = create ? baseKey.CreateSubKey(path) : baseKey.OpenSubKey(path, !readOnly))
                {
                    if (key == null)
                    {
                        return false;
                    }
                }

                // The record is given the base key and the path, not the probe key that was just
                // closed.
                record = new StateRecord(baseKey, path, readOnly);
                return true;
            }
            catch (Exception ex)
            {
                // Failures such as access denied are logged and reported as false, with record
                // left null.
                Logger.TraceSource.Error($"{path}: {ex.Message}");
                return false;
            }
        }

        public bool OpenRecord(out IStateRecord record) => OpenBaseRecord(true, out record);

        /// <summary>
        /// A writable base record creates the root when it is missing; a read-only one returns
        /// false for a missing root.
        /// </summary>
        public bool OpenBaseRecord(bool readOnly, out IStateRecord record) => Open(rootPath, readOnly, !readOnly, out record);

        public bool OpenRecord(string store, string name, bool readOnly, out IStateRecord record) => Open(RecordPath(store, name), readOnly, false, out record);

        public bool OpenRecord(string store, string name, bool readOnly, bool create, out IStateRecord record) => Open(RecordPath(store, name), readOnly, create, out record);

        public bool OpenOrCreateRecord(string store, string name, out IStateRecord record) => Open(RecordPath(store, name), false, true, out record);

        public bool OpenVolatileRecord(string store, string name, out IStateRecord record)
        {
            // The store argument is unused and no registry key is touched, so this never fails.
            record = new VolatileStateRecord(name);
            return true;
        }

        public bool OpenStore(string store, bool readOnly, out IStateRecord record) => Open(StorePath(store), readOnly, false, out record);

        public bool OpenStore(string store, bool readOnly, bool create, out IStateRecord record) => Open(StorePath(store), readOnly, create, out record);

        public bool OpenOrCreateStore(string store, out IStateStore stateStore)
        {
            stateStore = null;
            if (!Open(StorePath(store), false, true, out var record))
            {
                return false;
            }

            record.Dispose();
            // The nested store is rooted at root\store, so its own stores and records nest one
            // level deeper under the same hive.
            stateStore = new StateStore(baseKey, StorePath(store));
            return true;
        }

        public bool CopyRecord(IStateRecord source, string destinationStore, string name)
        {
            // The source child is read with the read-only flag set, and the destination is created
            // if it is missing. The result is whatever the destination's Save returns.
            if (source == null || !source.GetRecord(name, true, out var sourceRecord))
            {
                return false;
            }

            using (sourceRecord)
            {
                if (!OpenRecord(destinationStore, name, false, true, out var destination))
                {
                    return false;
                }

                using (destination)
                {
                    Copy(sourceRecord, destination);
                    return destination.Save();
                }
            }
        }

        public bool MoveRecord(IStateStore source, string destinationStore, string name)
        {
            if (source == null || !source.OpenBaseRecord(false, out var sourceBase))
            {
                return false;
            }

            using (sourceBase)
            {
                // With short-circuit evaluation, the source is deleted only after the copy has
                // saved, so a failed copy leaves the source in place.
                return CopyRecord(sourceBase, destinationStore, name) && sourceBase.DeleteRecord(name);
            }
        }

        /// <summary>
        /// Copies the values first, then recurses into each child record. Each child and its copy
        /// are disposed before the next child is handled.
        /// </summary>
        private static void Copy(IStateRecord source, IStateRecord destination)
        {
            foreach (var value in source.GetValues())
            {
                destination.SetValue(value.Item1, value.Item2);
            }

            foreach (var child in source.GetRecords())
            {
                using (child)
                using (var copy = destination.GetOrCreateRecord(child.Name))
                {
                    Copy(child, copy);
                }
            }
        }

        /// <summary>
        /// This removes a record directly under the root, not one inside a named store.
        /// </summary>
        public bool DeleteRecord(string name) => Delete(rootPath + "\\" + StateRecord.KeyName(name));

        public bool DeleteRecord(string store, string name) => Delete(RecordPath(store, name));

        public bool DeleteStore(string store) => Delete(StorePath(store));

        private bool Delete(string path)
        {
            try
            {
                // The probe makes a missing key return false. Flush then writes the deletion out
                // before true is returned.
                using (var key = baseKey.OpenSubKey(path))
                {
                    if (key == null)
                    {
                        return false;
                    }
                }

                baseKey.DeleteSubKeyTree(path, false);
                baseKey.Flush();
                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"{path}: {ex.Message}");
                return false;
            }
        }

        public T GetCommonStoreValue<T>(string name, T defaultValue)
        {
            // A missing or unreadable Common store yields defaultValue, just as a missing value
            // does.
            if (!OpenStore(CommonStore, true, out var record))
            {
                return defaultValue;
            }

            using (record)
            {
                return record.GetValue(name, defaultValue);
            }
        }

        /// <summary>
        /// Flags live in Common\Flags: the value under the flag's name, its UTC time under
        /// "{name}.Time".
        /// </summary>
        public bool GetFlag(string name, out DateTime time)
        {
            time = default;
            if (!OpenRecord(CommonStore, FlagsRecord, true, out var record))
            {
                return false;
            }

            using (record)
            {
                // The time's success is ignored, so a flag with no time value leaves time at
                // default(DateTime).
                record.GetValue(name + ".Time", out time);
                // True only when the value exists and is true; a missing record or value gives
                // false.
                return record.GetValue(name, out bool value) && value;
            }
        }

        public bool SetFlag(string name, bool value)
        {
            if (!OpenRecord(CommonStore, FlagsRecord, false, true, out var record))
            {
                return false;
            }

            using (record)
            {
                // The && chain writes the time only if the value was set, and saves only if both
                // writes succeeded.
                return record.SetValue(name, value) && record.SetValue(name + ".Time", DateTime.UtcNow) && record.Save();
            }
        }

        public bool ClearFlag(string name)
        {
            if (!OpenRecord(CommonStore, FlagsRecord, false, out var record))
            {
                // With no Flags record there is nothing to clear, so this counts as success.
                return true;
            }

            using (record)
            {
                return record.DeleteValue(name) && record.DeleteValue(name + ".Time") && record.Save();
            }
        }

        /// <summary>
        /// This returns the flag's value, not its presence: a flag stored as false gives false.
        /// </summary>
        public bool HasFlag(string name) => GetFlag(name, out _);

        public bool IsPolicySet(string name)
        {
            if (!OpenRecord(PolicyStore, SfdConstants.StoreNames.Default, true, out var record))
            {
                return false;
            }

            using (record)
            {
                return record.GetValue(name, out bool value) && value;
            }
        }

        /// <summary>
        /// Creates the root if needed and replaces its access list with a protected one. The call
        /// to SetAccessRuleProtection(true, false) drops the inherited rules. The new list grants
        /// FullControl only to LocalSystem and Administrators, and ContainerInherit passes those
        /// rules to the subkeys.
        /// </summary>
        public bool SanitizeRegistryPermissions()
        {
            try
            {
                using (var key = baseKey.CreateSubKey(rootPath))
                {
                    var security = new RegistrySecurity();
                    security.SetAccessRuleProtection(true, false);
                    foreach (var sid in new[] { WellKnownSidType.LocalSystemSid, WellKnownSidType.BuiltinAdministratorsSid })
                    {
                        security.AddAccessRule(new RegistryAccessRule(new SecurityIdentifier(sid, null), RegistryRights.FullControl,
                            InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                    }

                    key.SetAccessControl(security);
                    return true;
                }
            }
            catch (PlatformNotSupportedException)
            {
                // Platforms without access lists count as success, with a warning.
                Logger.TraceSource.Warning("SanitizeRegistryPermissions: no access lists on this platform.");
                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Nothing is released; the base key is left open for whoever supplied it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
