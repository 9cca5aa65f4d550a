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


    [ComImport, Guid("443C8934-90FF-48ED-BCDE-26F5C7450042"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBackgroundCopyJob3 : IBackgroundCopyJob2
    {
    }


    [ComImport, Guid("659CDEAE-489E-11D9-A9CD-000D56965251"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBackgroundCopyJob4 : IBackgroundCopyJob3
    {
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
