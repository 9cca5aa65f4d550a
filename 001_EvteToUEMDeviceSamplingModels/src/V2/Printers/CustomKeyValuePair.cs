/*
 * Plain string key and value pair, with no serialization attributes or logic.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers
{
    /// <summary>
    /// CustomKeyValue.
    /// </summary>
    public class CustomKeyValuePair
    {
        #region Properties
        public string Key { get; set; }
        public string Value { get; set; }
        #endregion
    }
}
