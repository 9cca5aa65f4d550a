/*
 * An alert record in native layout. CharSet.Unicode and LPWStr make each string field a pointer to
 * a UTF-16 string, and the trailing nuint padding follows the process pointer width.
 */
using System;
using System.Runtime.InteropServices;

namespace EvteTo.Hub.SfdAgent.Mdm
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct OmaDmAlertInfo
    {
        public uint Size;

        public uint EventType;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string AlertType;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string AlertSource;
        
        [MarshalAs(UnmanagedType.LPWStr)]
        public string AlertData;

        public uint AlertDataFormat;

        public uint Mark;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Correlator;

        public uint StatusCode;

        public nuint padding;
    }
}
