/*
 * Declares the Background Intelligent Transfer Service COM types through which managed code
 * creates and drives transfer jobs. The manager creates a job or reopens one by GUID. The job
 * takes files, is resumed, completed or cancelled, and reports its state, its progress and an
 * error object that names the context, code and file. Each interface derives from IUnknown, so its
 * methods map by declaration order onto vtable slots after QueryInterface, AddRef and Release.
 * TypeIdentifier makes these types equivalent at runtime to other declarations of the same
 * identity.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BITSReference1_5
{
    #region Interfaces and Structs

    /// <summary>
    /// Every method here returns void, so a failing HRESULT from the call itself is raised as a
    /// COMException, while the transfer failure being described comes back as ordinary out data.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("19C613A0-FCB8-4F28-81AE-897C3D078F81"), TypeIdentifier]
    public interface IBackgroundCopyError
    {
        /// <summary>
        /// The Error marshaling carries the HRESULT as a plain int, so a failure code with the high
        /// bit set reads as a negative number; the context narrows where it arose, such as the
        /// remote or the local file.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetError(out BG_ERROR_CONTEXT pContext, [MarshalAs(UnmanagedType.Error)] out int pCode);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFile([MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyFile pVal);
        /// <summary>
        /// LanguageId picks the language of the text; the marshaler copies the returned native
        /// string into a managed one and frees the native buffer, so the caller releases nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetErrorDescription([In] uint LanguageId, [MarshalAs(UnmanagedType.LPWStr)] out string pErrorDescription);
    }


    /// <summary>
    /// Only the first two native slots are declared, so nothing past the two names is reachable
    /// through this type; IBackgroundCopyFile2 repeats them before its own members.
    /// </summary>
    [ComImport, Guid("01B7BD23-FB88-4A77-8490-5891D3E4653A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IBackgroundCopyFile
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetRemoteName([MarshalAs(UnmanagedType.LPWStr)] out string pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLocalName([MarshalAs(UnmanagedType.LPWStr)] out string pVal);
    }


    /// <summary>
    /// Slot order here mirrors the native job interface, up to the last slot called; a slot that is
    /// not called is still declared, with pointers as IntPtr, as leaving one out shifts every later
    /// call onto a different native entry.
    /// </summary>
    [ComImport, Guid("37668D37-507E-4160-9316-26306D150B12"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IBackgroundCopyJob
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddFileSet([In] uint cFileCount, [In] IntPtr pFileSet);
        /// <summary>
        /// Both strings pass as null-terminated UTF-16 pointers; a new job starts suspended, so
        /// files added here move only after Resume.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddFile([In, MarshalAs(UnmanagedType.LPWStr)] string RemoteUrl, [In, MarshalAs(UnmanagedType.LPWStr)] string LocalName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnumFiles([MarshalAs(UnmanagedType.Interface)] out IEnumBackgroundCopyFiles pEnum);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Suspend();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Resume();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Cancel();
        /// <summary>
        /// Complete moves a job from TRANSFERRED to ACKNOWLEDGED and makes its downloaded files
        /// usable; Cancel ends the job and discards the transfer instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Complete();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetId(out GUID pVal);
        /// <summary>
        /// A call without arguments still binds to object.GetType; only the out overload reaches
        /// this native slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetType(out BG_JOB_TYPE pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetProgress(out _BG_JOB_PROGRESS pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTimes([In] IntPtr pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetState(out BG_JOB_STATE pVal);
        /// <summary>
        /// Read after GetState reports BG_JOB_STATE_ERROR or BG_JOB_STATE_TRANSIENT_ERROR; the
        /// returned object carries the context, code and file.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetError([MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyError ppError);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetOwner([MarshalAs(UnmanagedType.LPWStr)] out string pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDisplayName([In, MarshalAs(UnmanagedType.LPWStr)] string Val);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDisplayName([MarshalAs(UnmanagedType.LPWStr)] out string pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDescription([In, MarshalAs(UnmanagedType.LPWStr)] string Val);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDescription([MarshalAs(UnmanagedType.LPWStr)] out string pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPriority([In] BG_JOB_PRIORITY Val);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPriority(out BG_JOB_PRIORITY pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNotifyFlags([In] uint Val);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetNotifyFlags(out uint pVal);
        /// <summary>
        /// The callback object passes as its IUnknown pointer, leaving the native side to query it
        /// for the interface it needs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNotifyInterface([In, MarshalAs(UnmanagedType.IUnknown)] object Val);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetNotifyInterface([MarshalAs(UnmanagedType.IUnknown)] out object pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetMinimumRetryDelay([In] uint Seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetMinimumRetryDelay(out uint Seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNoProgressTimeout([In] uint Seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetNoProgressTimeout(out uint Seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetErrorCount(out uint Errors);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetProxySettings([In] BG_JOB_PROXY_USAGE ProxyUsage, [In, MarshalAs(UnmanagedType.LPWStr)] string ProxyList, [In, MarshalAs(UnmanagedType.LPWStr)] string ProxyBypassList);
    }


    /// <summary>
    /// CreateJob returns both the new job's GUID and its interface; GetJob reopens that job later
    /// from the GUID, which passes by reference because the native method takes a pointer to it.
    /// </summary>
    [ComImport, Guid("5CE34C0D-0DC9-4C1F-897C-DAA1B78CEE7C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IBackgroundCopyManager
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CreateJob([In, MarshalAs(UnmanagedType.LPWStr)] string DisplayName, [In] BG_JOB_TYPE Type, out GUID pJobId, [MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyJob ppJob);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetJob([In] ref GUID jobID, [MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyJob ppJob);
    }


    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("CA51E165-C365-424C-8D41-24AAA4FF3C40"), TypeIdentifier]
    public interface IEnumBackgroundCopyFiles
    {
        /// <summary>
        /// pceltFetched goes in and comes back holding the count actually fetched, so 0 after a
        /// call marks the end of the list.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Next([In] uint celt, [MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyFile rgelt, [In, Out] ref uint pceltFetched);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Skip([In] uint celt);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumBackgroundCopyFiles ppenum);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetCount(out uint puCount);
    }


    /// <summary>
    /// Sequential with Pack = 8 places BytesTotal at offset 0, BytesTransferred at 8, FilesTotal at
    /// 16 and FilesTransferred at 20, 24 bytes in all, the shape GetProgress writes into; field
    /// order must not change.
    /// </summary>
    [TypeIdentifier("EA9319EA-C628-480F-8331-768FAC397E4E", "BITSReference1_5._BG_JOB_PROGRESS"), StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct _BG_JOB_PROGRESS
    {
        public ulong BytesTotal;
        public ulong BytesTransferred;
        public uint FilesTotal;
        public uint FilesTransferred;
    }

    #endregion
    #region Enums


    /// <summary>
    /// Values arrive from GetError as raw integers, so each member must keep its number; one
    /// outside this list still converts, since a C# enum holds any int.
    /// </summary>
    [TypeIdentifier("EA9319EA-C628-480F-8331-768FAC397E4E", "BITSReference1_5.BG_ERROR_CONTEXT")]
    public enum BG_ERROR_CONTEXT
    {
        BG_ERROR_CONTEXT_NONE = 0,
        BG_ERROR_CONTEXT_UNKNOWN = 1,
        BG_ERROR_CONTEXT_GENERAL_QUEUE_MANAGER = 2,
        BG_ERROR_CONTEXT_QUEUE_MANAGER_NOTIFICATION = 3,
        BG_ERROR_CONTEXT_LOCAL_FILE = 4,
        BG_ERROR_CONTEXT_REMOTE_FILE = 5,
        BG_ERROR_CONTEXT_GENERAL_TRANSPORT = 6,
        BG_ERROR_CONTEXT_REMOTE_APPLICATION = 7,
        BG_ERROR_CONTEXT_SERVER_CERTIFICATE_CALLBACK = 8
    }


    /// <summary>
    /// Lower numbers win: FOREGROUND (0) is served ahead of HIGH (1), NORMAL (2) and LOW (3).
    /// </summary>
    [TypeIdentifier("EA9319EA-C628-480F-8331-768FAC397E4E", "BITSReference1_5.BG_JOB_PRIORITY")]
    public enum BG_JOB_PRIORITY
    {
        BG_JOB_PRIORITY_FOREGROUND = 0,
        BG_JOB_PRIORITY_HIGH = 1,
        BG_JOB_PRIORITY_NORMAL = 2,
        BG_JOB_PRIORITY_LOW = 3
    }


    [TypeIdentifier("EA9319EA-C628-480F-8331-768FAC397E4E", "BITSReference1_5.BG_JOB_PROXY_USAGE")]
    public enum BG_JOB_PROXY_USAGE
    {
        BG_JOB_PROXY_USAGE_PRECONFIG = 0,
        BG_JOB_PROXY_USAGE_NO_PROXY = 1,
        BG_JOB_PROXY_USAGE_OVERRIDE = 2,
        BG_JOB_PROXY_USAGE_AUTODETECT = 3
    }


    /// <summary>
    /// A download reaching TRANSFERRED (6) still needs Complete to become ACKNOWLEDGED (7), while
    /// Cancel leads to CANCELLED (8).
    /// </summary>
    [TypeIdentifier("EA9319EA-C628-480F-8331-768FAC397E4E", "BITSReference1_5.BG_JOB_STATE")]
    public enum BG_JOB_STATE
    {
        BG_JOB_STATE_QUEUED = 0,
        BG_JOB_STATE_CONNECTING = 1,
        BG_JOB_STATE_TRANSFERRING = 2,
        BG_JOB_STATE_SUSPENDED = 3,
        BG_JOB_STATE_ERROR = 4,
        BG_JOB_STATE_TRANSIENT_ERROR = 5,
        BG_JOB_STATE_TRANSFERRED = 6,
        BG_JOB_STATE_ACKNOWLEDGED = 7,
        BG_JOB_STATE_CANCELLED = 8
    }


    [TypeIdentifier("EA9319EA-C628-480F-8331-768FAC397E4E", "BITSReference1_5.BG_JOB_TYPE")]
    public enum BG_JOB_TYPE
    {
        BG_JOB_TYPE_DOWNLOAD = 0,
        BG_JOB_TYPE_UPLOAD = 1,
        BG_JOB_TYPE_UPLOAD_REPLY = 2
    }


    /// <summary>
    /// Pack = 4 puts Data1 at 0, Data2 at 4, Data3 at 6 and Data4 at 8, giving the 16-byte native
    /// GUID layout.
    /// </summary>
    [TypeIdentifier("EA9319EA-C628-480F-8331-768FAC397E4E", "BITSReference1_5.GUID"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct GUID
    {
        public uint Data1;
        public ushort Data2;
        public ushort Data3;
        /// <summary>
        /// ByValArray with SizeConst 8 embeds the eight bytes inline instead of passing a pointer
        /// to an array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Data4;
    }


    #endregion
}
