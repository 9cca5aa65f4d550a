/*
 * Fronts a native client API whose install directory is read from the registry. It covers
 * activation, client type, server binding, workflow execution, and content downloads with optional
 * CDN fallback. Most calls return a bool and fill an ExecutionResult.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace EvteTo.Hub.SfdAgent.Downloader.Adaptiva
{
    public interface IAdaptivaClient
    {
        bool ActivateClient(bool activate, out ExecutionResult result);

        bool AdaptivaGetClientType(out ExecutionResult result);

        bool AdaptivaSetClientType(string clientType, out ExecutionResult result);

        bool ApiExecute(string workflowNameOrId, IEnumerable<string> paramNameValues, out ExecutionResult result);

        /// <summary>
        /// A download is identified by contentId together with sessionId, the same pair that
        /// GetContentDownloadStatus takes.
        /// </summary>
        bool CancelContentDownload(string contentId, string sessionId, out ExecutionResult result);

        bool ChangeServerBinding(string serverBinding, out ExecutionResult result);

        bool ContentDownload(string contentId, string fileName, string cacheFolder, string sha256, bool fallbackToCdn, IEnumerable<string> cdnUrls, out ExecutionResult result);

        /// <summary>
        /// Works on a raw IntPtr handle rather than on an ExecutionResult.
        /// </summary>
        bool FreeExecutionResult(IntPtr handle);

        bool GetAdaptivaApiFoundryDllPath(out string apiFoundryDllPath);

        bool GetClientActivationStatus(out ExecutionResult result);

        /// <summary>
        /// expectPresent defaults to true for calls made through this interface, and the key comes
        /// back as an out RegistryKey.
        /// </summary>
        bool GetClientRegistryKey(out RegistryKey key, bool expectPresent = true);

        bool GetClientType(out ExecutionResult result);

        bool GetClientVersion(out ExecutionResult result);

        bool GetContentDownloadStatus(string contentId, string sessionId, out ExecutionResult result);

        bool IsActive();

        bool LoadAdaptivaClientApi();

        bool ReadAdaptivaInstallDirFromReg(out string installDir);

        void SetApiTimeout(int timeout);
    }
}
