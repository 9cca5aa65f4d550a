/*
 * Extends the 1.5 job declarations up to IBackgroundCopyJob5 and adds the types its later methods
 * take. IBackgroundCopyJob2 to 4 only carry the inheritance chain. IBackgroundCopyJob5 lists the
 * whole native method order, so calls made through a reference of that type, SetProperty above
 * all, reach the right vtable entry. SetProperty pairs a BITS_JOB_PROPERTY_ID with a
 * BITS_JOB_PROPERTY_VALUE union, and BG_AUTH_TARGET serves both RemoveCredentials and the union's
 * Target field. As in the 1.5 declarations, TypeIdentifier marks each type for runtime type
 * equivalence.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using BITSReference1_5;

namespace BITSReference5_0
{
    #region Interfaces and Structs

    /// <summary>
    /// IBackgroundCopyJob2 to 4 are declared for the inheritance chain of IBackgroundCopyJob5; no
    /// member of them is called.
    /// </summary>
    [ComImport, Guid("54B50739-686F-45EB-9DFF-D6A9A0FAA9AF"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBackgroundCopyJob2 : IBackgroundCopyJob
    {
    }


    /// <summary>
    /// A cast of a COM object to any of these interfaces issues QueryInterface with the GUID in its
    /// attribute, so the GUID rather than the C# base list decides whether the object supports it.
    /// </summary>
    [ComImport, Guid("443C8934-90FF-48ED-BCDE-26F5C7450042"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBackgroundCopyJob3 : IBackgroundCopyJob2
    {
    }


    [ComImport, Guid("659CDEAE-489E-11D9-A9CD-000D56965251"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBackgroundCopyJob4 : IBackgroundCopyJob3
    {
    }


    /// <summary>
    /// Every inherited method is redeclared in native slot order (a pointer that nothing reads
    /// passes as IntPtr), so that SetPriority and SetProperty land in their vtable slots.
    /// </summary>
    [ComImport, Guid("E847030C-BBBA-4657-AF6D-484AA42BF1FE"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBackgroundCopyJob5 : IBackgroundCopyJob4
    {
        #region Inherited Interface Methods

        /// <summary>
        /// A ComImport interface gets only the slots it declares itself, so the thirty methods from
        /// AddFileSet to SetProxySettings repeat IBackgroundCopyJob in order; they hide the
        /// inherited members, so a call on an IBackgroundCopyJob5 variable binds here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddFileSet([In] uint cFileCount, [In] IntPtr pFileSet);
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
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Complete();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetId(out GUID pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetType(out BG_JOB_TYPE pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetProgress(out _BG_JOB_PROGRESS pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTimes([In] IntPtr pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetState(out BG_JOB_STATE pVal);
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
        /// <summary>
        /// After the three IUnknown entries, AddFileSet sits at vtable index 3, so SetPriority,
        /// nineteenth in this list, lands at index 21; removing or reordering any earlier
        /// declaration sends the call elsewhere.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPriority([In] BG_JOB_PRIORITY Val);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPriority(out BG_JOB_PRIORITY pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNotifyFlags([In] uint Val);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetNotifyFlags(out uint pVal);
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
        /// <summary>
        /// Both strings are copied to managed strings, and the marshaler frees their native
        /// buffers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetProxySettings(out BG_JOB_PROXY_USAGE pProxyUsage, [MarshalAs(UnmanagedType.LPWStr)] out string pProxyList, [MarshalAs(UnmanagedType.LPWStr)] out string pProxyBypassList);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TakeOwnership();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNotifyCmdLine([In, MarshalAs(UnmanagedType.LPWStr)] string Program, [In, MarshalAs(UnmanagedType.LPWStr)] string Parameters);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetNotifyCmdLine([MarshalAs(UnmanagedType.LPWStr)] out string pProgram, [MarshalAs(UnmanagedType.LPWStr)] out string pParameters);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetReplyProgress([In] IntPtr pProgress);
        /// <summary>
        /// Only the raw pointer and its byte length come back; the marshaler copies and frees
        /// nothing behind an IntPtr, so reading the data and releasing it are the caller's work.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetReplyData(out IntPtr ppBuffer, out ulong pLength);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetReplyFileName([In, MarshalAs(UnmanagedType.LPWStr)] string ReplyFileName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetReplyFileName([MarshalAs(UnmanagedType.LPWStr)] out string pReplyFileName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCredentials([In] IntPtr credentials);
        /// <summary>
        /// The target passes as the BG_AUTH_TARGET enum, while the scheme passes as a raw uint with
        /// no enum declared here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveCredentials([In] BG_AUTH_TARGET Target, [In] uint Scheme);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ReplaceRemotePrefix([In, MarshalAs(UnmanagedType.LPWStr)] string OldPrefix, [In, MarshalAs(UnmanagedType.LPWStr)] string NewPrefix);
        /// <summary>
        /// RangeCount gives how many range entries Ranges points to; the pointer is passed through
        /// untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddFileWithRanges([In, MarshalAs(UnmanagedType.LPWStr)] string RemoteUrl, [In, MarshalAs(UnmanagedType.LPWStr)] string LocalName, [In] uint RangeCount, [In] IntPtr Ranges);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileACLFlags([In] uint Flags);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFileACLFlags(out uint Flags);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPeerCachingFlags([In] uint Flags);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeerCachingFlags(out uint pFlags);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetOwnerIntegrityLevel(out uint pLevel);
        /// <summary>
        /// The int holds a native BOOL: 0 is false and any other value is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetOwnerElevationState(out int pElevated);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetMaximumDownloadTime([In] uint Timeout);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetMaximumDownloadTime(out uint pTimeout);

        #endregion
        /// <summary>
        /// Counting on, SetProperty is the fifty-first method and so sits at vtable index 53; the
        /// 16-byte value struct is copied by value into the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetProperty([In] BITS_JOB_PROPERTY_ID PropertyId, [In] BITS_JOB_PROPERTY_VALUE PropertyValue);
    }
    #endregion
    #region Enums


    /// <summary>
    /// Numbering starts at 1, so default(BG_AUTH_TARGET), which is 0, matches no member; Target or
    /// the RemoveCredentials argument has to be set explicitly.
    /// </summary>
    [TypeIdentifier("D548BC1B-6C12-432E-B176-A96E10681A31", "BITSReference5_0.BG_AUTH_TARGET")]
    public enum BG_AUTH_TARGET
    {
        BG_AUTH_TARGET_SERVER = 1,
        BG_AUTH_TARGET_PROXY = 2
    }


    /// <summary>
    /// Each id is passed to SetProperty as its raw number, so these values must stay as declared;
    /// the id decides which field of BITS_JOB_PROPERTY_VALUE the service reads.
    /// </summary>
    [TypeIdentifier("D548BC1B-6C12-432E-B176-A96E10681A31", "BITSReference5_0.BITS_JOB_PROPERTY_ID")]
    public enum BITS_JOB_PROPERTY_ID
    {
        BITS_JOB_PROPERTY_ID_COST_FLAGS = 0x1,
        BITS_JOB_PROPERTY_NOTIFICATION_CLSID = 0x2,
        BITS_JOB_PROPERTY_DYNAMIC_CONTENT = 0x3,
        BITS_JOB_PROPERTY_HIGH_PERFORMANCE = 0x4,
        BITS_JOB_PROPERTY_MAX_DOWNLOAD_SIZE = 0x5,
        BITS_JOB_PROPERTY_USE_STORED_CREDENTIALS = 0x7,
        BITS_JOB_PROPERTY_MINIMUM_NOTIFICATION_INTERVAL_MS = 0x9,
        BITS_JOB_PROPERTY_ON_DEMAND_MODE = 0xa
    }


    /// <summary>
    /// Explicit layout with every field at offset 0 makes a union in which the fields overlap; Size
    /// = 16 keeps the struct at sixteen bytes though the widest field spans eight, and the rest
    /// stays zero in a new value.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 16, Pack = 8)]
    [TypeIdentifier("D548BC1B-6C12-432E-B176-A96E10681A31", "BITSReference5_0.BITS_JOB_PROPERTY_VALUE")]
    public struct BITS_JOB_PROPERTY_VALUE
    {
        /// <summary>
        /// On little-endian Windows the low bytes come first, so writing Uint64 = 5 and reading
        /// Dword or Enable also gives 5, while Uint64 = 0x1_0000_0005 reads back as Dword 5.
        /// </summary>
        [FieldOffset(0)]
        public uint Dword;
        /// <summary>
        /// Enable is a native BOOL: any nonzero value turns a switch-like property on.
        /// </summary>
        [FieldOffset(0)]
        public int Enable;
        [FieldOffset(0)]
        public ulong Uint64;
        [FieldOffset(0)]
        public BG_AUTH_TARGET Target;
    }


    #endregion
}
