/*
 * Contract shared by all validators: check a JSON token against an Avro type.
 */
using Avro;
using Newtonsoft.Json.Linq;

namespace EvteTo.UEM.SchemaRegistry.JSON
{
    internal interface IAvroTypeValidator
    {
        JTokenType Type { get; }
        Schema Schema { get; }
        bool IsValid(JToken jToken);
    }
}
