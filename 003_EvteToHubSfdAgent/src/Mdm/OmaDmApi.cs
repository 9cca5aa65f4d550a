using System;
using System.Runtime.InteropServices;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Interop.Windows;

namespace EvteTo.Hub.SfdAgent.Mdm;

/// <summary>
/// Thick wrapper over omadmapi.dll provided by Windows.  This layer handles all of the imports from and health checks of this DLL.
/// </summary>
public static class OmaDmApi
{
    /// <summary>
    /// Delegates are resolved lazily on first use and cached for the process lifetime. There is no
    /// locking, so concurrent first calls may each resolve and assign the same delegate.
    /// </summary>
    private static OmaDmInitiateSessionExHandler? omaDmInitiateSessionExHandler;
    private static OmaDmGetInitiationInfoHandler? omaDmGetInitiationInfoHandler;
    private static OmaDmFreeInitiationInfoHandler? omaDmFreeInitiationInfoHandler;
    private static OmaDmCloseSessionHandler? omaDmCloseSessionHandler;
    private static SafeLibraryHandle? omaDmApiLibHandle;


    /// <summary>
    /// Loads the library at most once while loading succeeds. A failed load leaves the field null,
    /// so the next call tries again.
    /// </summary>
    private static bool GetLibraryHandle(out SafeLibraryHandle? libraryHandle)
    {
        if (omaDmApiLibHandle == null && !Libraries.IsAvailable("omadmapi.dll", ref omaDmApiLibHandle))
        {
            Logger.TraceSource.Error("LoadLibrary OmaDmApi failed.");
        }

        libraryHandle = omaDmApiLibHandle;
        return (omaDmApiLibHandle != null && !omaDmApiLibHandle.IsInvalid);
    }

    #region API


    /// <summary>
    /// An application calls this function to communicate with a management server immediately and initiate a management session. 
    /// </summary>
    /// <param name="accountId">The management account to use.</param>
    /// <param name="alertInfo">The alert sent with the session.</param>
    /// <param name="session">Returns the handle of the started session.</param>
    /// <returns>0 on success, otherwise an error code.</returns>
    public static int OmaDmInitiateSessionEx(
            string accountId,
            OmaDmAlertInfo alertInfo,
            out IntPtr session) // Returned by this function
    {
        session = IntPtr.Zero;
        // The native side reads Size to check the layout, so it must be set after all other fields
        // on this by-value copy and before the call.
        alertInfo.Size = (uint)(Marshal.SizeOf(alertInfo));

        // Returns 1 as an error code when the entry point cannot be resolved, so callers see the
        // failure as a nonzero result.
        return IsOmaDmInitiateSessionExAvailable() ?
                    omaDmInitiateSessionExHandler!(
                        accountId,
                        1u,
                        2u,
                        ref alertInfo,
                        1u,
                        ref session,
                        0) : 1;
    }


    /// <summary>
    /// An application calls this function to request the status for the specified session.
    /// </summary>
    public static int OmaDmGetInitiationInfo(
        IntPtr session,
        out OmaDmInitiationInfo initiationInfo)
    {
        initiationInfo = default;
        // Resets the caller's struct and stamps its marshalled size on every call, so stale data
        // from an earlier poll is never passed back in.
        initiationInfo.Size = (uint)(Marshal.SizeOf(initiationInfo));

        return IsOmaDmGetInitiationInfoAvailable() ?
                    omaDmGetInitiationInfoHandler!(session, ref initiationInfo) : 1;
    }

    /// <summary>
    /// An application calls this function to free the data structure and handle that are contained in the specified OMADM_INITIATION_INFO structure.
    /// </summary>
    public static int OmaDmFreeInitiationInfo(IntPtr initiationInfo)
    {
        return IsOmaDmFreeInitiationInfoAvailable() ?
                    omaDmFreeInitiationInfoHandler!(initiationInfo) : 1;
    }

    /// <summary>
    /// An application calls this function to close a management session and to free any resources that are associated with the session.
    /// It is not an error if an application calls this function to close a handle that has been invalidated or to close an 
    /// invalid handle.
    /// </summary>
    public static int OmaDmCloseSession(IntPtr session)
    {
        return IsOmaDmCloseSessionAvailable() ?
                    omaDmCloseSessionHandler!(session) : 1;
    }

    #endregion

    #region Method Availability
    /// <summary>
    /// Delegates using declarations
    /// </summary>
    delegate int OmaDmInitiateSessionExHandler([MarshalAs(UnmanagedType.LPWStr)] string lpAccountId,
                                               uint unknown1,
                                               uint unknown2,
                                               ref OmaDmAlertInfo pAlertData,
                                               uint unknown4,
                                               ref IntPtr session,
                                               uint cchSessionBufLen);
    /// <summary>
    /// Signatures must match the native exports exactly. Any mismatch corrupts the stack or the
    /// marshalled structs.
    /// </summary>
    delegate int OmaDmGetInitiationInfoHandler(IntPtr pSession,
                                               ref OmaDmInitiationInfo info);
    delegate int OmaDmFreeInitiationInfoHandler(IntPtr info);
    delegate int OmaDmCloseSessionHandler(IntPtr pSession);

    /// <summary>
    /// Resolves the export by ordinal 34, not by name. The other functions use 38, 39 and 40 in the
    /// same way.
    /// </summary>
    public static bool IsOmaDmInitiateSessionExAvailable()
    {
        if (omaDmInitiateSessionExHandler != null) return true;

        try
        {
            if (GetLibraryHandle(out var libHandle) &&
                Libraries.IsApiAvailable(libHandle!, 34, out var pOmaDmInitiateSessionEx))
            {
                omaDmInitiateSessionExHandler = (OmaDmInitiateSessionExHandler)Marshal.GetDelegateForFunctionPointer(
                                                                pOmaDmInitiateSessionEx, 
                                                                typeof(OmaDmInitiateSessionExHandler));

                if (omaDmInitiateSessionExHandler != null)
                {
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.TraceSource.Error(ex);
        }
        // Reached both when an exception was thrown and when the lookup failed. The Win32 error
        // logged here may come from an earlier, unrelated call.
        Logger.TraceSource.Error($"OmaDmInitiateSessionEx EntryPoint not resolved.  {Marshal.GetLastWin32Error()}");
        return false;
    }

    public static bool IsOmaDmGetInitiationInfoAvailable()
    {
        if (omaDmGetInitiationInfoHandler != null) return true;

        try
        {
            if (GetLibraryHandle(out var libHandle) && 
                Libraries.IsApiAvailable(libHandle!, 38, out var pOmaDmGetInitiationInfo))
            {
                omaDmGetInitiationInfoHandler = (OmaDmGetInitiationInfoHandler)Marshal.GetDelegateForFunctionPointer(pOmaDmGetInitiationInfo,
                                                                typeof(OmaDmGetInitiationInfoHandler));

                if (omaDmGetInitiationInfoHandler != null)
                {
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.TraceSource.Error(ex);
        }
        Logger.TraceSource.Error($"OmaDmGetInitiationInfo EntryPoint not resolved.  {Marshal.GetLastWin32Error()}");
        return false;
    }

    public static bool IsOmaDmFreeInitiationInfoAvailable()
    {
        if (omaDmFreeInitiationInfoHandler != null) return true;

        try
        {
            if (GetLibraryHandle(out var libHandle) &&
                Libraries.IsApiAvailable(libHandle!, 39, out var pOmaDmFreeInitiationInfo))
            {
                omaDmFreeInitiationInfoHandler = (OmaDmFreeInitiationInfoHandler)Marshal.GetDelegateForFunctionPointer(pOmaDmFreeInitiationInfo, 
                                                                typeof(OmaDmFreeInitiationInfoHandler));

                if (omaDmFreeInitiationInfoHandler != null)
                {
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.TraceSource.Error(ex);
        }
        Logger.TraceSource.Error($"OmaDmFreeInitiationInfo EntryPoint not resolved.  {Marshal.GetLastWin32Error()}");
        return false;
    }

    public static bool IsOmaDmCloseSessionAvailable()
    {
        if (omaDmCloseSessionHandler != null) return true;

        try
        {
            if (GetLibraryHandle(out var libHandle) &&
                Libraries.IsApiAvailable(libHandle!, 40, out var pOmaDmCloseSession))
            {
                omaDmCloseSessionHandler = (OmaDmCloseSessionHandler)Marshal.GetDelegateForFunctionPointer(pOmaDmCloseSession, 
                                                                typeof(OmaDmCloseSessionHandler));

                if (omaDmCloseSessionHandler != null)
                {
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.TraceSource.Error(ex);
        }

        Logger.TraceSource.Error($"OmaDmCloseSession EntryPoint not resolved. {Marshal.GetLastWin32Error()}");
        return false;
    }

    #endregion
}
