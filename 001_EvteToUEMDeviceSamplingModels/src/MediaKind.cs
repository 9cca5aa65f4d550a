/*
 * Names the media file formats, serialized by name, with Unknown as the default 0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MediaKind
    {
        Unknown = 0,
        Epub = 1,
        Ibooks = 2,
        Pdf = 3,
    }
}
