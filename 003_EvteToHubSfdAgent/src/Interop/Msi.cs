using System.Runtime.InteropServices;
using System.Text;

namespace EvteTo.Hub.SfdAgent.Interop.Windows
{
    /// <summary>
    /// msi.dll: installed product queries.
    /// </summary>
    public static class Msi
    {
        public const uint ERROR_SUCCESS = 0;
        public const uint ERROR_NO_MORE_ITEMS = 259;
        public const uint ERROR_UNKNOWN_PRODUCT = 1605;

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern uint MsiEnumRelatedProducts(string upgradeCode, int reserved, int productIndex, StringBuilder productBuffer);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern uint MsiGetProductInfo(string product, string property, StringBuilder valueBuffer, ref int valueLength);
    }
}
