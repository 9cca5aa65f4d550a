/*
 * Collects system helpers: lazily evaluated system properties, version data, environment-string
 * expansion, conversion of an environment block to WoW64, MSI product queries, registry tree
 * copies and boot time.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace EvteTo.Hub.SfdAgent.Utils
{
    public interface ISys
    {
        /// <summary>
        /// The evaluators have the same dictionary type that IRuleEvaluator.EvaluateRule takes for
        /// its properties.
        /// </summary>
        bool GetSystemProperties(out IDictionary<string, Func<object>> evaluators);

        object GetVersionData(string propertyName);

        bool ExpandEnvVars(IntPtr env, string envString, out string expandedEnvString);

        bool Amd64EnvironmentBlockToWow64(IntPtr environment);

        /// <summary>
        /// productIndex picks one related product for an upgradeCode at a time.
        /// </summary>
        bool GetMsiRelatedProduct(string upgradeCode, int productIndex, out string relatedProduct);

        bool GetMsiProductVersion(string productCode, out Version productVersion, out bool isInstalled);

        bool RegistryCopyTree(RegistryKey source, string sourceKeyName, RegistryKey destination, string destinationKeyName);

        /// <summary>
        /// The same copy as the overload above, with an extra RegistrySecurity argument.
        /// </summary>
        bool RegistryCopyTree(RegistryKey source, string sourceKeyName, RegistryKey destination, string destinationKeyName, RegistrySecurity sa);

        DateTime GetBootTime();
    }
}
