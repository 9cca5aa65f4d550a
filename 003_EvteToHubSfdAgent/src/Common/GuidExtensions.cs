using System;

namespace EvteTo.Hub.SfdAgent.Common
{
    public static class GuidExtensions
    {
        /// <summary>
        /// A null or empty string gives Guid.Empty; any other text must be a GUID, with or without
        /// braces, or FormatException is thrown.
        /// </summary>
        public static Guid FromString(this string value)
        {
            return string.IsNullOrEmpty(value) ? Guid.Empty : Guid.Parse(value);
        }

        /// <summary>
        /// Leaves guid unchanged and returns false when the text is not a GUID.
        /// </summary>
        public static bool FromString(this string value, ref Guid guid)
        {
            if (!Guid.TryParse(value, out var parsed))
            {
                return false;
            }

            guid = parsed;
            return true;
        }

        /// <summary>
        /// "{XXXXXXXX-...}" with braces, "XXXXXXXX-..." without, in upper case as Windows writes a GUID.
        /// </summary>
        public static string AsString(this Guid guid, bool braces = true)
        {
            return guid.ToString(braces ? "B" : "D").ToUpperInvariant();
        }

        public static bool IsEmpty(this Guid guid) => guid == Guid.Empty;

        public static void GetData(this Guid guid, out uint data1, out ushort data2, out ushort data3, out byte[] data4)
        {
            var bytes = guid.ToByteArray();
            data1 = BitConverter.ToUInt32(bytes, 0);
            data2 = BitConverter.ToUInt16(bytes, 4);
            data3 = BitConverter.ToUInt16(bytes, 6);
            data4 = new byte[8];
            Array.Copy(bytes, 8, data4, 0, 8);
        }

        /// <summary>
        /// A hash in [0, modulo) that depends only on the GUID's bytes (FNV-1a), so it is the same
        /// in every process and on every device.
        /// </summary>
        public static int ToPredictableHashCode(this Guid guid, int modulo)
        {
            uint hash = 2166136261;
            foreach (var b in guid.ToByteArray())
            {
                hash = unchecked((hash ^ b) * 16777619);
            }

            return (int)(hash % (uint)modulo);
        }
    }
}
