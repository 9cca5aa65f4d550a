/*
 * Converts between the BITS interop GUID struct and System.Guid, and parses text into the interop
 * form, so job ids can move between BITS calls and the agent's Guid helpers.
 */
using BITSReference1_5;
using EvteTo.Hub.SfdAgent.Common;

using NativeGuid = System.Guid;

namespace EvteTo.Hub.SfdAgent.Downloader.BITS
{
    public static class GUIDConverter
    {
        public static string AsString(this GUID nativeGuid)
        {
            return nativeGuid.ToGuid().AsString(false);
        }

        public static NativeGuid ToGuid(this GUID nativeGuid)
        {
            // The unsigned fields are cast unchecked, so their bits are kept: a Data2 of 0xFFFF
            // becomes short -1, which Guid stores as the same bytes.
            return new NativeGuid(
                (int)nativeGuid.Data1,
                (short)nativeGuid.Data2,
                (short)nativeGuid.Data3,
                nativeGuid.Data4);
        }

        public static GUID FromString(string value)
        {
            // The parse result is discarded, so text that cannot be parsed yields a
            // default-constructed GUID instead of an error.
            FromString(value, out var guid);
            return guid;
        }

        public static bool FromString(string value, out GUID nativeGuid)
        {
            nativeGuid = new GUID();

            var guid = default(NativeGuid);
            if (!GuidExtensions.FromString(value, ref guid))
            {
                return false;
            }

            nativeGuid = new GUID();

            guid.GetData(
                out uint data1,
                out ushort data2,
                out ushort data3,
                out byte[] data4);

            nativeGuid.Data1 = data1;
            nativeGuid.Data2 = data2;
            nativeGuid.Data3 = data3;
            nativeGuid.Data4 = data4;

            return true;
        }

    }
}
