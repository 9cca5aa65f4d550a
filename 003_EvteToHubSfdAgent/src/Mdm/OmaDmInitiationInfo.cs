/*
 * Has no StructLayout attribute, but C# structs are sequential by default, and the nuint fields
 * change size with process bitness.
 */
using System;

namespace EvteTo.Hub.SfdAgent.Mdm
{
    public struct OmaDmInitiationInfo
    {
        public uint Size;

        public nuint field_4;

        public uint UIMode;

        public uint SessionState;

        public nuint field_18;

        public uint AlertCount;

        public uint AccountType;

        public uint MsgOrigin;
    }
}
