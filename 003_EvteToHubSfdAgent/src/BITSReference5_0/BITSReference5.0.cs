using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BITSReference5_0
{
    #region Interfaces and Structs

    /// <summary>
    /// Shares its interface id with the 4.0 declaration but lists only SetRemoteName, relying on
    /// the base interface for the earlier slots.
    /// </summary>
    [ComImport, Guid("83E81B93-0873-474D-8A8C-F2018B1A939C"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBackgroundCopyFile2 : IBackgroundCopyFile
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetRemoteName([MarshalAs(UnmanagedType.LPWStr), In] string Val);
    }


    /// <summary>
    /// SetPriority is redeclared so the member exists on this interface type; SetProperty follows
    /// it in slot order.
    /// </summary>
    [ComImport, Guid("E847030C-BBBA-4657-AF6D-484AA42BF1FE"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBackgroundCopyJob5 : IBackgroundCopyJob4
    {
        #region Inherited Interface Methods

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPriority([In] BG_JOB_PRIORITY Val);

        #endregion
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetProperty([In] BITS_JOB_PROPERTY_ID PropertyId, [In] BITS_JOB_PROPERTY_VALUE PropertyValue);
    }
    #endregion
    #region Enums


    [TypeIdentifier("D548BC1B-6C12-432E-B176-A96E10681A31", "BITSReference5_0.BG_AUTH_TARGET")]
    public enum BG_AUTH_TARGET
    {
        BG_AUTH_TARGET_SERVER = 1,
        BG_AUTH_TARGET_PROXY = 2
    }


    [TypeIdentifier("D548BC1B-6C12-432E-B176-A96E10681A31", "BITSReference5_0.BG_JOB_PRIORITY")]
    public enum BG_JOB_PRIORITY
    {
        BG_JOB_PRIORITY_FOREGROUND = 0,
        BG_JOB_PRIORITY_HIGH = 1,
        BG_JOB_PRIORITY_NORMAL = 2,
        BG_JOB_PRIORITY_LOW = 3
    }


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
    /// Explicit layout puts every field at offset 0, copying the native union; the size is fixed at
    /// 16 bytes whichever field is set.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 16, Pack = 8)]
    [TypeIdentifier("D548BC1B-6C12-432E-B176-A96E10681A31", "BITSReference5_0.BITS_JOB_PROPERTY_VALUE")]
    public struct BITS_JOB_PROPERTY_VALUE
    {
        [FieldOffset(0)]
        public uint Dword;
        [FieldOffset(0)]
        public int Enable;
        /// <summary>
        /// Writing Uint64 overwrites the same bytes as Dword, Enable and Target; read back only the
        /// field that was written.
        /// </summary>
        [FieldOffset(0)]
        public ulong Uint64;
        [FieldOffset(0)]
        public BG_AUTH_TARGET Target;
    }


    #endregion
}
