/*
 * Describes one network adapter on a device for JSON and protobuf serialization. Most members are
 * stored as received, but the current IP address is exposed twice. CurrentIpAddress gives callers
 * an IPAddress, while SerializedCurrentIpAddress holds the string that the serializers read and
 * write, and ConvertUemLogicalType translates between them on each access.
 */
namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [Alias(@"device.network_adapter", SchemaUri = @"avro://device/network_adapter")]
    [global::ProtoBuf.ProtoContractAttribute(Name = @"V1_Device_NetworkAdapter")]
    public sealed class NetworkAdapter
    {
        [Alias(@"adapter_type")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("adapter_type")]
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name = @"adapter_type")]
        public int? AdapterType
        {
            get;
            set;
        }

        [Alias(@"mac_address")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("mac_address")]
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name = @"mac_address")]
        public string MacAddress
        {
            get;
            set;
        }

        /// <summary>
        /// Neither serializer sees CurrentIpAddress: JsonIgnore hides it from JSON and it has no
        /// ProtoMember. Its only state is SerializedCurrentIpAddress.
        /// </summary>
        [global::Newtonsoft.Json.JsonIgnore]
        public global::System.Net.IPAddress CurrentIpAddress
        {
            get => ConvertUemLogicalType.FromSerializedIpAddressV4(this.SerializedCurrentIpAddress);
            // Setting CurrentIpAddress overwrites SerializedCurrentIpAddress with the converter's
            // string, while assigning the string directly bypasses that conversion.
            set => this.SerializedCurrentIpAddress = ConvertUemLogicalType.ToSerializedIpAddressV4(value);
        }
        [Alias(@"current_ip_address")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("current_ip_address")]
        [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name = @"current_ip_address")]
        public string SerializedCurrentIpAddress
        {
            get;
            set;
        }

        [Alias(@"adapter_name")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("adapter_name")]
        [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name = @"adapter_name")]
        public string AdapterName
        {
            get;
            set;
        }

        /// <summary>
        /// IpAddresses holds plain strings without the conversion used for the current address, and
        /// the list stays null until it is assigned.
        /// </summary>
        [Alias(@"ip_addresses")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("ip_addresses")]
        [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name = @"ip_addresses")]
        public global::System.Collections.Generic.List<string> IpAddresses
        {
            get;
            set;
        }

        [Alias(@"net_connection_id")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("net_connection_id")]
        [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name = @"net_connection_id")]
        public string NetConnectionId
        {
            get;
            set;
        }

        /// <summary>
        /// PhysicalAdapter is a bool?, so an absent value stays null instead of reading as false.
        /// </summary>
        [Alias(@"physical_adapter")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("physical_adapter")]
        [global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name = @"physical_adapter")]
        public bool? PhysicalAdapter
        {
            get;
            set;
        }
    }
}
