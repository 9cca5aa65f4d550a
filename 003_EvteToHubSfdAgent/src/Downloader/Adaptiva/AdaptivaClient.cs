/*
 * Wraps a native client API DLL that is loaded at run time. The DLL's folder comes from the
 * ADAPTIVACLIENT environment variable or, failing that, from an install-path registry value, and
 * its ApiExecute and ApiFreeExecutionResult exports are bound to delegates kept in static fields
 * shared by every instance. Each public operation first calls LoadAdaptivaClientApi, which loads
 * and binds once under a lock. It then builds a flat list of alternating parameter names and
 * values and runs a named workflow through ApiExecute. ApiExecute turns the native result handle
 * into an ExecutionResult and hands its release to FreeExecutionResult.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Interop.Windows;

namespace EvteTo.Hub.SfdAgent.Downloader.Adaptiva
{
    public class AdaptivaClient : IAdaptivaClient
    {
        /// <summary>
        /// IsActive reads this value from the client key as a bool; it must be readable for the
        /// client to count as active.
        /// </summary>
        private const string ONESITE_VALUE_NAME = "license.onesitev";

        /// <summary>
        /// Holds the install folder under which bin\x64 or bin\x86 is searched for
        /// AdaptivaApiFoundry.dll.
        /// </summary>
        private const string PATH_VALUE_NAME = "slm.installation_path";

        private const string ADAPTIVA_CLIENT_KEY = "Adaptiva\\client";

        /// <summary>
        /// Strings and string array elements are marshaled as ANSI char pointers.
        /// parameterNamesAndValues holds names at even indexes and values at odd ones, and
        /// parameterCount counts pairs, not elements.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate SafeExecutionResultHandle AdaptivaApiExecuteHandler(
            bool server,
            bool async,
            string targetMachine,
            Security securityType,
            int timeoutMillis,
            string userName,
            string password,
            string workflowNameOrId,
            int parameterCount,
            string[] parameterNamesAndValues);

        /// <summary>
        /// Receives the raw pointer that ApiExecute's result handle wraps, so the native side can
        /// release that result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate void AdaptivaApiFreeExecutionResultHandler(IntPtr result);

        /// <summary>
        /// On a 64-bit OS this yields Software\WOW6432Node\Adaptiva\client, otherwise
        /// Software\Adaptiva\client; GetClientRegistryKey opens it under HKEY_LOCAL_MACHINE.
        /// </summary>
        private static readonly string ClientKeyPath = string.Concat(Environment.Is64BitOperatingSystem ? "Software\\WOW6432Node\\" : "Software\\", "Adaptiva\\client");

        /// <summary>
        /// Keeps concurrent first calls from loading the library and binding the delegates twice.
        /// </summary>
        private static readonly object LoadLock = new object();

        /// <summary>
        /// Static, so one loaded library serves all instances for the life of the process.
        /// </summary>
        private static Interop.Windows.SafeLibraryHandle libraryHandle;

        private static AdaptivaApiFreeExecutionResultHandler adaptivaApiFreeExecutionResultHandler;

        private static AdaptivaApiExecuteHandler adaptivaApiExecuteHandler;

        /// <summary>
        /// Stays 0 until SetApiTimeout is called, and is passed as timeoutMillis on every
        /// ApiExecute call.
        /// </summary>
        private static int adaptivaApiTimeout;

        /// <summary>
        /// Returns true once both exports are bound, and every API wrapper below calls it before
        /// touching a delegate.
        /// </summary>
        public bool LoadAdaptivaClientApi()
        {
            lock (LoadLock)
            {
                // The execute delegate is assigned last, so a non-null value means the free
                // delegate is bound too and the work can be skipped.
                if (adaptivaApiExecuteHandler != null)
                {
                    return true;
                }

                try
                {
                    // A false return here means no DLL path exists on disk, and nothing has been
                    // loaded yet.
                    if (!GetAdaptivaApiFoundryDllPath(out var apiFoundryDllPath))
                    {
                        Logger.TraceSource.Error("GetAdaptivaApiFoundryDllPath failed.");
                        return false;
                    }

                    Logger.TraceSource.Information("Load Adaptiva Api Foundry dll from " + apiFoundryDllPath);
                    // IsAvailable fills libraryHandle by reference; the two lookups below depend
                    // on it.
                    if (!Libraries.IsAvailable(apiFoundryDllPath, ref libraryHandle))
                    {
                        Logger.TraceSource.Error($"Loading AdaptivaApiFoundry.DLL failed {Marshal.GetLastWin32Error()}");
                        return false;
                    }

                    // The free export is resolved first, because results from ApiExecute cannot be
                    // released without it.
                    if (!Libraries.IsApiAvailable(libraryHandle, "ApiFreeExecutionResult", out var address))
                    {
                        Logger.TraceSource.Error($"GetProcAddress(ApiFreeExecutionResult) {Marshal.GetLastWin32Error()}");
                        libraryHandle.Dispose();
                        return false;
                    }
                    // Converts the raw export address into a callable delegate with the Cdecl/ANSI
                    // signature declared above.
                    adaptivaApiFreeExecutionResultHandler = (AdaptivaApiFreeExecutionResultHandler)Marshal.GetDelegateForFunctionPointer(address, typeof(AdaptivaApiFreeExecutionResultHandler));

                    if (!Libraries.IsApiAvailable(libraryHandle, "ApiExecute", out var address2))
                    {
                        Logger.TraceSource.Error($"GetProcAddress(ApiExecute) {Marshal.GetLastWin32Error()}");
                        libraryHandle.Dispose();
                        return false;
                    }
                    adaptivaApiExecuteHandler = (AdaptivaApiExecuteHandler)Marshal.GetDelegateForFunctionPointer(address2, typeof(AdaptivaApiExecuteHandler));
                    return true;
                }
                catch (Exception e)
                {
                    Logger.TraceSource.Error(e);
                    // The null check covers an exception thrown before libraryHandle was ever
                    // assigned.
                    libraryHandle?.Dispose();
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets api foundry dll path. Walks through environment variable and if not succesfull reads from registry.
        /// </summary>
        /// <param name="apiFoundryDllPath"></param>
        /// <returns>True if file found, otherwise false.</returns>
        public bool GetAdaptivaApiFoundryDllPath(out string apiFoundryDllPath)
        {
            apiFoundryDllPath = null;

            // The environment variable takes precedence; a null or empty value falls back to the
            // registry lookup.
            var adaptivaClientPath = Environment.GetEnvironmentVariable("ADAPTIVACLIENT");
            if (string.IsNullOrEmpty(adaptivaClientPath))
            {
                Logger.TraceSource.Error("Failed to read env var ADAPTIVACLIENT. Try to read install path from registry");
                if (!ReadAdaptivaInstallDirFromReg(out adaptivaClientPath))
                {
                    Logger.TraceSource.Error("Failed to read Adaptiva install dir from registry.");
                    return false;
                }
            }
   
            // Sanitize path
            adaptivaClientPath = adaptivaClientPath.Trim('"');

            // Adaptiva client will be 64bit, but our SFD might be 32
            if (Environment.Is64BitProcess)
            {
                // The DLL is chosen by this process's bitness, not the OS bitness. A 32-bit
                // process on a 64-bit OS gets the x86 path.
                apiFoundryDllPath =  Path.Combine(adaptivaClientPath, "bin\\x64\\AdaptivaApiFoundry.dll");
            }
            else
            {
                apiFoundryDllPath = Path.Combine(adaptivaClientPath, "bin\\x86\\AdaptivaApiFoundry.dll");
            }

            // Only the file's existence is checked here. On failure the out value still holds the
            // attempted path.
            if (!File.Exists(apiFoundryDllPath))
            {
                Logger.TraceSource.Error("File " + apiFoundryDllPath + " does not exists!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads install dir from usual place where Adaptiva is installed on windows OS.
        /// </summary>
        /// <param name="installDir"></param>
        /// <returns></returns>
        public bool ReadAdaptivaInstallDirFromReg(out string installDir)
        {
            // GetClientRegistryKey is called with expectPresent left at true, so a missing key is
            // logged as an error here.
            if (!GetClientRegistryKey(out var key))
            {
                installDir = null;
                return false;
            }

            // The using block disposes the opened key on both the success and the failure path.
            using (key)
            {
                if (!key.GetValue<string>(PATH_VALUE_NAME, out installDir))
                {
                    Logger.TraceSource.Error("GetValue slm.installation_path failed.");
                    return false;
                }

                return true;
            }
        }

        public bool GetClientRegistryKey(out RegistryKey key, bool expectPresent = true)
        {
            // The key is opened read-only. A null result means the key does not exist; on success
            // the caller owns the key and must dispose it.
            key = Registry.LocalMachine.OpenSubKey(ClientKeyPath, RegistryKeyPermissionCheck.ReadSubTree);
            if (key == null)
            {
                // IsActive passes false, because the client not being installed is an expected
                // case there and is logged only as information.
                if (expectPresent)
                {
                    Logger.TraceSource.Error("Failed open Adaptiva Client key: " + ClientKeyPath);
                }
                else
                {
                    Logger.TraceSource.Information("Failed open Adaptiva Client key: " + ClientKeyPath);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the client states by reading the Adaptiva registry subkey
        /// ("Software\WOW6432Node\Adaptiva\client") and reading license.onesitev value
        /// </summary>
        /// <returns></returns>
        public bool IsActive()
        {
            // A missing client key makes the client inactive without an error log.
            if (!GetClientRegistryKey(out var key, false))
            {
                return false;
            }

            using (key)
            {
                // The value must be readable as a bool. activeSource is only written to the log
                // below, so a stored false still passes this step.
                if (!key.GetValue<bool>(ONESITE_VALUE_NAME, out var activeSource))
                {
                    Logger.TraceSource.Error("GetValue license.onesitev failed.");
                    return false;
                }

                // This call loads the DLL and runs the version workflow. The returned result is
                // discarded; only the call's success counts.
                if (!GetClientVersion(out _))
                {
                    Logger.TraceSource.Error("Adaptiva client exist but is wrong version or failed to load.");
                    return false;
                }

                Logger.TraceSource.Information($"Adaptiva client is present and active {activeSource}.");
                return true;
            }

        }

        /// <summary>
        /// A null parameter list gives ApiExecute a parameter count of 0 and a null array.
        /// </summary>
        public bool GetClientVersion(out ExecutionResult result)
        {
            result = null;

            if (!LoadAdaptivaClientApi())
            {
                return false;
            }

            return ApiExecute("evtetoGetClientVersion", null, out result);
        }

        public bool GetClientType(out ExecutionResult result)
        {
            result = null;

            if (!LoadAdaptivaClientApi())
            {
                return false;
            }

            return ApiExecute("evtetoGetClientType", null, out result);
        }

        public bool ActivateClient(bool activate, out ExecutionResult result)
        {
            result = null;

            if (!LoadAdaptivaClientApi())
            {
                return false;
            }

            // A single method covers both directions by choosing between two workflow names.
            var api = activate ? "evtetoActivateClient" : "evtetoDeactivateClient";
            return ApiExecute(api, null, out result);
        }

        public bool GetClientActivationStatus(out ExecutionResult result)
        {
            result = null;
            if (!LoadAdaptivaClientApi())
            {
                return false;
            }

            return ApiExecute("evtetoGetClientActivationStatus", null, out result);
        }

        public bool ChangeServerBinding(string serverBinding, out ExecutionResult result)
        {
            result = null;
            // An empty binding is rejected before the library is loaded, so a bad argument never
            // triggers a DLL load.
            if (string.IsNullOrEmpty(serverBinding) || !LoadAdaptivaClientApi())
            {
                return false;
            }

            // The workflow parameter name comes first and its value second, as ApiExecute's
            // pairing expects.
            var parameters = new string[] { "NewServerBinding", serverBinding };
            return ApiExecute("evtetoChangeServerBinding", parameters, out result);
        }

        public bool AdaptivaSetClientType(string clientType, out ExecutionResult result)
        {
            result = null;

            if (string.IsNullOrEmpty(clientType))
            {
                Logger.TraceSource.Error("Invalid argument clientType");
                return false;
            }

            if (!LoadAdaptivaClientApi())
            {
                return false;
            }

            var parameters = new string[] { "ClientType", clientType };
            return ApiExecute("evtetoSetClientType", parameters, out result);
        }

        public bool AdaptivaGetClientType(out ExecutionResult result)
        {
            result = null;

            if (!LoadAdaptivaClientApi())
            {
                return false;
            }

            return ApiExecute("evtetoGetClientType", null, out result);
        }

        /// <summary>
        /// The value affects only later ApiExecute calls and is shared by all instances because the
        /// field is static.
        /// </summary>
        public void SetApiTimeout(int timeout)
        {
            adaptivaApiTimeout = timeout;
            Logger.TraceSource.Information($"Adaptiva api timeout is set to {adaptivaApiTimeout}");
        }

        public bool ContentDownload(string contentId, string fileName, string cacheFolder, string sha256, bool fallbackToCdn, IEnumerable<string> cdnUrls, out ExecutionResult result)
        {
            result = null;

            // A null cdnUrls is rejected first so that the Count and Any calls below cannot throw;
            // the null-conditional in the log prints an empty count.
            if (string.IsNullOrEmpty(contentId) || string.IsNullOrEmpty(cacheFolder) || cdnUrls == null)
            {
                Logger.TraceSource.Error($"Invalid Args (contentId:{contentId}, cacheFolder: {cacheFolder}, {string.Format("{0}: {1})", "cdnUrls", cdnUrls?.Count())}");
                return false;
            }

            // sha256 and at least one CDN URL are required even when fallbackToCdn is false, while
            // fileName is required only when it is true.
            if ((fallbackToCdn && string.IsNullOrEmpty(fileName)) || string.IsNullOrEmpty(sha256) || !cdnUrls.Any())
            {
                Logger.TraceSource.Error($"Invalid Args ({"fallbackToCdn"}:{fallbackToCdn}, " +
                    $"fileName: {fileName}, sha256: {sha256}, " + $"{"cdnUrls"}: {cdnUrls.Count()})");
                return false;
            }

            if (!LoadAdaptivaClientApi())
            {
                return false;
            }

            // Without fallback only two pairs are sent: ContentID and Folder.
            var parameters = new List<string> { "ContentID", contentId, "Folder", cacheFolder };
            if (fallbackToCdn)
            {
                // The URLs are sent as one value joined by '<'; for example, two URLs u1 and u2
                // become "u1<u2". This adds four more pairs, for six pairs in total.
                parameters.AddRange(new string[] {
                    "FailoverToCDN", "true",
                    "FileName", fileName,
                    "SHA256", sha256,
                    "CDNUrls", string.Join("<", cdnUrls)});
            }

            return ApiExecute("evtetoInitiateContentDownload", parameters, out result);
        }

        public bool GetContentDownloadStatus(string contentId, string sessionId, out ExecutionResult result)
        {
            result = null;
            if (string.IsNullOrEmpty(contentId))
            {
                Logger.TraceSource.Error("contentId cannot be null");
                return false;
            }

            if (!LoadAdaptivaClientApi())
            {
                return false;
            }

            var parameters = new List<string> { "ContentID", contentId};
            // The session pair is added only when a sessionId is given, so the status query can
            // run with ContentID alone.
            if (!string.IsNullOrEmpty(sessionId))
            {
                parameters.AddRange(new string[] { "SessionID", sessionId });
            }

            return ApiExecute("evtetoGetContentDownloadStatus", parameters, out result);
        }

        public bool CancelContentDownload(string contentId, string sessionId, out ExecutionResult result)
        {
            result = null;
            if (string.IsNullOrEmpty(contentId))
            {
                Logger.TraceSource.Error("contentId cannot be null");
                return false;
            }

            if (!LoadAdaptivaClientApi())
            {
                return false;
            }

            var parameters = new List<string> { "ContentID", contentId };
            // Cancel builds the same optional ContentID/SessionID list as the status query.
            if (!string.IsNullOrEmpty(sessionId))
            {
                parameters.AddRange(new string[] { "SessionID", sessionId });
            }

            return ApiExecute("evtetoCancelContentDownload", parameters, out result);
        }

        /// <summary>
        /// Registered by ApiExecute as the release callback of each result handle. It ensures the
        /// library is loaded before calling the free export.
        /// </summary>
        public bool FreeExecutionResult(IntPtr handle)
        {
            if (!LoadAdaptivaClientApi())
            {
                return false;
            }

            adaptivaApiFreeExecutionResultHandler(handle);
            return true;
        }

        public bool ApiExecute(string workflowNameOrId, IEnumerable<string> paramNameValues, out ExecutionResult result)
        {
            result = null;
            if (!LoadAdaptivaClientApi())
            {
                return false;
            }

            // For example, ContentID, c, Folder, f is four strings, which gives a count of 2. Null
            // or empty input gives 0, and the array is then passed as null.
            var paramCount = paramNameValues == null || paramNameValues.Count() == 0 ? 0 : (paramNameValues.Count() / 2);

            // The client name is null, security is None, and the user name and password are empty
            // strings. The using declaration disposes the handle when the method returns, after
            // Deserialize has read it.
            using var handle = adaptivaApiExecuteHandler(
                false,
                false,
                null,
                Security.None,
                adaptivaApiTimeout,
                "",
                "",
                workflowNameOrId,
                paramCount,
                paramCount > 0 ? paramNameValues.ToArray() : null);

            // The release callback is attached before deserialization, so disposing the handle at
            // method exit goes through FreeExecutionResult.
            handle.SetReleaseHandler(h => {return FreeExecutionResult(h); });
            return ExecutionResult.Deserialize(handle, out result);
        }   
    }
}
