using System;
using System.Globalization;
using EvteTo.Hub.SfdAgent.Common;

namespace EvteTo.Hub.SfdAgent.Converters
{
    public static class ByteConverter
    {
        /// <summary>
        /// Leaves bytes unchanged and returns false when the text is not Base64.
        /// </summary>
        public static bool FromBase64(string text, ref byte[] bytes)
        {
            try
            {
                bytes = Convert.FromBase64String(text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Two hex digits per byte, either case; false for null, odd lengths or other characters.
        /// </summary>
        public static bool FromHexString(string text, out byte[] bytes)
        {
            bytes = null;
            if (text == null || text.Length % 2 != 0)
            {
                return false;
            }

            var result = new byte[text.Length / 2];
            for (var i = 0; i < result.Length; i++)
            {
                if (!byte.TryParse(text.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out result[i]))
                {
                    return false;
                }
            }

            bytes = result;
            return true;
        }

        public static string ToHexString(byte[] bytes) => bytes.ToHexString();
    }
}
