/*
 * Builds lazy property readers for manifest rules. The constructor prepares the user's environment
 * block, and CopyPropertyEvaluators expands each property's path against it and stores one closure
 * per property name. Those closures later read a file version, a registry value, an installed MSI
 * product's version or a folder's drive free space, with ReadRegistry and GetProductVersion
 * backing the Reg and Msi cases. The block is needed only while CopyPropertyEvaluators runs,
 * because the closures hold already expanded paths and never touch it, so they keep working after
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Deployment.Utils;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Interop.Windows;
using EvteTo.Hub.SfdAgent.Utils;

namespace EvteTo.Hub.SfdAgent.Schemas
{
    /// <summary>
    /// Turns a manifest's properties into the evaluators rules read. Paths are expanded at once in
    /// the user's environment (32-bit where asked); the values are read only when a rule asks.
    /// A value that isn't there reads as false, which rules treat as missing.
    /// </summary>
    public sealed class ManifestPropertyEvaluator : IDisposable
    {
        private readonly bool is32bit;
        private readonly ISys sys;
        /// <summary>
        /// Environment block of the token's user; it stays IntPtr.Zero when there is no usable
        /// token or creation fails, and Dispose frees it.
        /// </summary>
        private IntPtr environment;

        public ManifestPropertyEvaluator(SafeAccessTokenHandle token, bool is32bit, ISys sys)
        {
            this.is32bit = is32bit;
            this.sys = sys;
            // The block is converted to its 32-bit form only when it was actually created.
            if (token != null && !token.IsInvalid && UserEnv.CreateEnvironmentBlock(token, false, ref environment) && is32bit)
            {
                sys.Amd64EnvironmentBlockToWow64(environment);
            }
        }

        public bool CopyPropertyEvaluators(DeploymentManifestProperty[] properties, IDictionary<string, Func<object>> evaluators)
        {
            // A null properties array adds nothing and succeeds.
            foreach (var property in properties ?? Array.Empty<DeploymentManifestProperty>())
            {
                if (string.IsNullOrEmpty(property.Name))
                {
                    Logger.TraceSource.Error("A manifest property has no name.");
                    // Returning false mid-loop leaves the evaluators already added in the
                    // dictionary.
                    return false;
                }

                // path is a fresh variable on each pass, so every closure below keeps its own
                // expanded path.
                if (!sys.ExpandEnvVars(environment, property.Path ?? string.Empty, out var path))
                {
                    return false;
                }

                // A property name seen twice, or already present in evaluators, is overwritten, so
                // the last one wins.
                switch (property.Type)
                {
                    case PropertyType.File:
                        // An existing file without a version resource reads as an empty string,
                        // not false, so it still counts as present.
                        evaluators[property.Name] = () => File.Exists(path) ? (object)(FileVersionInfo.GetVersionInfo(path).FileVersion ?? string.Empty) : false;
                        break;
                    case PropertyType.Reg:
                        var valueName = property.Value;
                        evaluators[property.Name] = () => ReadRegistry(path, valueName);
                        break;
                    case PropertyType.Msi:
                        // The MSIQuery element is deserialized once here; when it is absent, query
                        // is null and the evaluator reads false.
                        var query = property.GetElement<MSIQuery>();
                        evaluators[property.Name] = () => GetProductVersion(query);
                        break;
                    case PropertyType.Disk:
                        // Free bytes of the drive holding the folder, boxed as ulong; a missing
                        // folder reads false.
                        evaluators[property.Name] = () => Directory.Exists(path) ? (object)(ulong)new DriveInfo(path).AvailableFreeSpace : false;
                        break;
                    default:
                        Logger.TraceSource.Error($"Property {property.Name} has an unknown type {property.Type}.");
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A registry value, tagged as read from the registry.
        /// </summary>
        private object ReadRegistry(string path, string valueName)
        {
            // Text before the first backslash picks the hive: HKCU or HKEY_CURRENT_USER gives
            // CurrentUser, and any other prefix gives LocalMachine. For "HKLM\Software\App" the
            // hive is "HKLM" and the subkey is "Software\App".
            var separator = path.IndexOf('\\');
            var hive = separator < 0 ? path : path.Substring(0, separator);
            var root = hive.Equals("HKCU", StringComparison.OrdinalIgnoreCase) || hive.Equals("HKEY_CURRENT_USER", StringComparison.OrdinalIgnoreCase)
                ? RegistryHive.CurrentUser
                : RegistryHive.LocalMachine;
            // For 32-bit apps the 32-bit registry view is read instead of the default one.
            using (var baseKey = RegistryKey.OpenBaseKey(root, is32bit ? RegistryView.Registry32 : RegistryView.Default))
            using (var key = baseKey.OpenSubKey(separator < 0 ? string.Empty : path.Substring(separator + 1)))
            {
                var value = key?.GetValue(valueName);
                // A missing key or a missing value both read false.
                return value == null ? false : value.SetTag(PropertyType.Reg);
            }
        }

        /// <summary>
        /// The version of the installed product (by product code, or the first installed one
        /// related to the upgrade code), as text.
        /// </summary>
        private object GetProductVersion(MSIQuery query)
        {
            var products = new List<string>();
            // The explicit product code is tried before any products related to the upgrade code.
            if (!string.IsNullOrEmpty(query?.ProductCode))
            {
                products.Add(query.ProductCode);
            }

            // Related products are enumerated by index from 0 until the lookup fails.
            for (var index = 0; !string.IsNullOrEmpty(query?.UpgradeCode) && sys.GetMsiRelatedProduct(query.UpgradeCode, index, out var product); index++)
            {
                products.Add(product);
            }

            foreach (var product in products)
            {
                // The first listed product that is installed gives the version; a null version
                // reads as an empty string.
                if (sys.GetMsiProductVersion(product, out var version, out var installed) && installed)
                {
                    return version?.ToString() ?? string.Empty;
                }
            }

            // No installed product, or no codes at all, reads false.
            return false;
        }

        public void Dispose()
        {
            if (environment != IntPtr.Zero)
            {
                UserEnv.CloseEnvironmentBlock(environment);
                // Zeroing the handle makes a second Dispose do nothing.
                environment = IntPtr.Zero;
            }
        }
    }
}
