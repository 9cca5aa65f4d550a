/*
 * Holds a sensor reading as a UUID, a name and a value, which Newtonsoft.Json and protobuf-net
 * both serialize under the snake_case keys and member numbers set in the attributes. The UUID is
 * stored as text in SerializedUuid. Uuid is a typed view that converts on every get and set and is
 * left out of JSON.
 */
namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    using global::Avro;
    using global::Avro.Specific;
    using global::Avro.Reflect;
    using global::Newtonsoft.Json;

    using global::ProtoBuf;

    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [Alias("device.sensor", SchemaUri = "avro://device/sensor")]
    [ProtoContract(Name = "V1_Device_Sensor")]
    public sealed class Sensor
        
    {
        [JsonIgnore]
        public global::System.Guid Uuid { get {
         // A null conversion result is replaced by DefaultValue.For<Guid>(), so reading Uuid
         // yields a value rather than failing on the null.
         return ConvertUemLogicalType.FromSerializedUuid(SerializedUuid) ?? DefaultValue.For<global::System.Guid>();
        } set {
         SerializedUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        } }

        [Alias(@"uuid")]
        [ProtoMember(1, Name=@"uuid")]
        [JsonProperty("uuid")]
        public string SerializedUuid { get; set; } = DefaultValue.For<string>();

        [Alias(@"name")]
        [ProtoMember(2, Name=@"name")]
        [JsonProperty("name")]
        public string Name { get; set; } = DefaultValue.For<string>();

        [Alias(@"value")]
        [ProtoMember(3, Name=@"value")]
        [JsonProperty("value")]
        public string Value { get; set; } = DefaultValue.For<string>();
    }
}
