using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using BITSReference1_5;

namespace BITSReference4_0
{
    #region Interfaces and Structs

    /// <summary>
    /// Redeclares the inherited methods first, and GetFileRanges, so that SetRemoteName lands in its
    /// native vtable slot after them.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("83E81B93-0873-474D-8A8C-F2018B1A939C"), TypeIdentifier]
    public interface IBackgroundCopyFile2 : IBackgroundCopyFile
    {
        #region Inherited Interface Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetRemoteName([MarshalAs(UnmanagedType.LPWStr), Out] out string pVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLocalName([MarshalAs(UnmanagedType.LPWStr), Out] out string pVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetProgress([In] IntPtr pVal);

        #endregion
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFileRanges(out uint RangeCount, out IntPtr Ranges);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetRemoteName([MarshalAs(UnmanagedType.LPWStr), In] string Val);
    }


    /// <summary>
    /// Only the members listed here are callable through this declaration; the inherited slots
    /// before them are declared so that they land in their native vtable slots.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier, Guid("EF7E0655-7888-4960-B0E5-730846E03492")]
    public interface IBackgroundCopyFile4 : IBackgroundCopyFile3
    {
        #region Inherited Interface Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetRemoteName([MarshalAs(UnmanagedType.LPWStr), Out] out string pVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLocalName([MarshalAs(UnmanagedType.LPWStr), Out] out string pVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetProgress([In] IntPtr pVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFileRanges(out uint RangeCount, out IntPtr Ranges);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetRemoteName([MarshalAs(UnmanagedType.LPWStr), In] string Val);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTemporaryName([MarshalAs(UnmanagedType.LPWStr), Out] out string pFilename);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetValidationState([In] int state);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetValidationState(out int pState);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsDownloadedFromPeer(out int pVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeerDownloadStats(out ulong pFromOrigin, out ulong pFromPeers);

        #endregion
    }

    /// <summary>
    /// Declared for the inheritance chain of IBackgroundCopyFile4; no member of it is called.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier, Guid("659CDEAA-489E-11D9-A9CD-000D56965251")]
    public interface IBackgroundCopyFile3 : IBackgroundCopyFile2
    {
    }

    #endregion
    #region Enums

    #endregion
}
