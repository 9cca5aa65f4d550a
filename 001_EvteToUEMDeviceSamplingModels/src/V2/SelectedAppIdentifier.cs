/*
 * Wraps one application identifier, and JSON output omits it when it is null.
 */
using System;

using Newtonsoft.Json;
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class SelectedAppIdentifier
    {
        public string ApplicationIdentifier { get; set; }
    }
}
