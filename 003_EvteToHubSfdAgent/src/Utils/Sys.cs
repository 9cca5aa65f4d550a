using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Interop.Windows;

namespace EvteTo.Hub.SfdAgent.Utils
{
    /// <summary>
    /// System facts and services: the properties rules read, environment expansion, MSI product
    /// queries, registry copies and the boot time.
    /// </summary>
    public class Sys : ISys
    {
        private static readonly Regex EnvironmentVariable = new Regex("%([^%]+)%", RegexOptions.Compiled);

        [DllImport("kernel32.dll")]
        private static extern ulong GetTickCount64();

        /// <summary>
        /// The file registered for a COM class, or null.
        /// </summary>
        public static string GetDllPath(string clsid)
        {
            using (var key = Registry.ClassesRoot.OpenSubKey($@"CLSID\{clsid}\InprocServer32"))
            {
                return key?.GetValue(null) as string;
            }
        }

        /// <summary>
        /// OSVersion (text), OSArchitecture (x86, x64, arm64), Is64BitOS and MachineName.
        /// </summary>
        public bool GetSystemProperties(out IDictionary<string, Func<object>> evaluators)
        {
            evaluators = new Dictionary<string, Func<object>>(StringComparer.OrdinalIgnoreCase)
            {
                ["OSVersion"] = () => GetVersionData("OSVersion"),
                ["OSArchitecture"] = () => RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant(),
                ["Is64BitOS"] = () => Environment.Is64BitOperatingSystem,
                ["MachineName"] = () => Environment.MachineName,
            };
            return true;
        }

        /// <summary>
        /// "OSVersion" gives the OS version as text; other names give null.
        /// </summary>
        public object GetVersionData(string propertyName)
        {
            return string.Equals(propertyName, "OSVersion", StringComparison.OrdinalIgnoreCase) ? Environment.OSVersion.Version.ToString() : null;
        }

        /// <summary>
        /// Expands %NAME% from the environment block (UTF-16 "NAME=VALUE" strings, ending with an
        /// empty one), or from this process's environment when env is zero. Unknown names stay.
        /// </summary>
        public bool ExpandEnvVars(IntPtr env, string envString, out string expandedEnvString)
        {
            expandedEnvString = null;
            if (envString == null)
            {
                return false;
            }

            if (env == IntPtr.Zero)
            {
                expandedEnvString = Environment.ExpandEnvironmentVariables(envString);
                return true;
            }

            var variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in ReadEnvironmentBlock(env))
            {
                variables[entry.Key] = entry.Value;
            }

            expandedEnvString = EnvironmentVariable.Replace(envString, m => variables.TryGetValue(m.Groups[1].Value, out var value) ? value : m.Value);
            return true;
        }

        /// <summary>
        /// Gives the block the 32-bit program folders and architecture: the values of ProgramFiles
        /// and ProgramFiles(x86) (and of CommonProgramFiles and CommonProgramFiles(x86)) swap,
        /// and PROCESSOR_ARCHITECTURE becomes x86. The block never grows, so it is rewritten in
        /// place.
        /// </summary>
        public bool Amd64EnvironmentBlockToWow64(IntPtr environment)
        {
            if (environment == IntPtr.Zero)
            {
                return false;
            }

            var entries = ReadEnvironmentBlock(environment);
            var originalLength = Length(entries);
            Swap(entries, "ProgramFiles", "ProgramFiles(x86)");
            Swap(entries, "CommonProgramFiles", "CommonProgramFiles(x86)");
            var architecture = entries.FindIndex(e => e.Key.Equals("PROCESSOR_ARCHITECTURE", StringComparison.OrdinalIgnoreCase));
            if (architecture >= 0)
            {
                entries[architecture] = new KeyValuePair<string, string>(entries[architecture].Key, "x86");
            }

            if (Length(entries) > originalLength)
            {
                return false;
            }

            var offset = 0;
            foreach (var entry in entries)
            {
                var text = entry.Key + "=" + entry.Value + "\0";
                Marshal.Copy(text.ToCharArray(), 0, environment + offset, text.Length);
                offset += text.Length * 2;
            }

            Marshal.WriteInt16(environment, offset, 0);
            return true;
        }

        private static List<KeyValuePair<string, string>> ReadEnvironmentBlock(IntPtr env)
        {
            var entries = new List<KeyValuePair<string, string>>();
            var offset = 0;
            while (true)
            {
                var entry = Marshal.PtrToStringUni(env + offset);
                if (string.IsNullOrEmpty(entry))
                {
                    return entries;
                }

                offset += (entry.Length + 1) * 2;
                var separator = entry.IndexOf('=', 1);
                if (separator > 0)
                {
                    entries.Add(new KeyValuePair<string, string>(entry.Substring(0, separator), entry.Substring(separator + 1)));
                }
            }
        }

        private static int Length(List<KeyValuePair<string, string>> entries)
        {
            var length = 0;
            entries.ForEach(e => length += e.Key.Length + e.Value.Length + 2);
            return length;
        }

        private static void Swap(List<KeyValuePair<string, string>> entries, string first, string second)
        {
            var i = entries.FindIndex(e => e.Key.Equals(first, StringComparison.OrdinalIgnoreCase));
            var j = entries.FindIndex(e => e.Key.Equals(second, StringComparison.OrdinalIgnoreCase));
            if (i >= 0 && j >= 0)
            {
                var value = entries[i].Value;
                entries[i] = new KeyValuePair<string, string>(entries[i].Key, entries[j].Value);
                entries[j] = new KeyValuePair<string, string>(entries[j].Key, value);
            }
        }

        public bool GetMsiRelatedProduct(string upgradeCode, int productIndex, out string relatedProduct)
        {
            var buffer = new StringBuilder(39);
            var result = Msi.MsiEnumRelatedProducts(upgradeCode, 0, productIndex, buffer);
            relatedProduct = result == Msi.ERROR_SUCCESS ? buffer.ToString() : null;
            if (result != Msi.ERROR_SUCCESS && result != Msi.ERROR_NO_MORE_ITEMS)
            {
                Logger.TraceSource.Warning($"MsiEnumRelatedProducts({upgradeCode}, {productIndex}) returned {result}.");
            }

            return relatedProduct != null;
        }

        public bool GetMsiProductVersion(string productCode, out Version productVersion, out bool isInstalled)
        {
            productVersion = null;
            var length = 64;
            var buffer = new StringBuilder(length);
            var result = Msi.MsiGetProductInfo(productCode, "VersionString", buffer, ref length);
            isInstalled = result == Msi.ERROR_SUCCESS;
            if (result == Msi.ERROR_UNKNOWN_PRODUCT)
            {
                return true;
            }

            return isInstalled && Version.TryParse(buffer.ToString(), out productVersion);
        }

        public bool RegistryCopyTree(RegistryKey source, string sourceKeyName, RegistryKey destination, string destinationKeyName)
            => RegistryCopyTree(source, sourceKeyName, destination, destinationKeyName, null);

        public bool RegistryCopyTree(RegistryKey source, string sourceKeyName, RegistryKey destination, string destinationKeyName, RegistrySecurity sa)
        {
            try
            {
                using (var from = source.OpenSubKey(sourceKeyName))
                {
                    if (from == null)
                    {
                        return false;
                    }

                    using (var to = sa == null ? destination.CreateSubKey(destinationKeyName) : destination.CreateSubKey(destinationKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree, sa))
                    {
                        Copy(from, to);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                return false;
            }
        }

        private static void Copy(RegistryKey from, RegistryKey to)
        {
            foreach (var name in from.GetValueNames())
            {
                to.SetValue(name, from.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames), from.GetValueKind(name));
            }

            foreach (var name in from.GetSubKeyNames())
            {
                using (var fromChild = from.OpenSubKey(name))
                using (var toChild = to.CreateSubKey(name))
                {
                    Copy(fromChild, toChild);
                }
            }
        }

        public DateTime GetBootTime() => DateTime.Now - TimeSpan.FromMilliseconds(GetTickCount64());
    }
}
