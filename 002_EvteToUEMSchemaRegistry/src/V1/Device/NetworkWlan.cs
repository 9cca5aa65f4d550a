/*
 * Records a device's wireless LAN state, two optional flags and a MAC address string, for JSON and
 * protobuf serialization under fields 1 to 3.
 */
namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [Alias(@"device.network_wlan", SchemaUri = @"avro://device/network_wlan")]
    [global::ProtoBuf.ProtoContractAttribute(Name = @"V1_Device_NetworkWlan")]
    public sealed class NetworkWlan
    {
        /// <summary>
        /// IsConnected and IsWirelessLanEnabled are separate bool? values that stay null when
        /// absent, and the class does not require a connected adapter to also be enabled.
        /// </summary>
        [Alias(@"is_connected")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("is_connected")]
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name = @"is_connected")]
        public bool? IsConnected
        {
            get;
            set;
        }

        [Alias(@"is_wireless_lan_enabled")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("is_wireless_lan_enabled")]
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name = @"is_wireless_lan_enabled")]
        public bool? IsWirelessLanEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// The MAC address is a string with no format check.
        /// </summary>
        [Alias(@"mac_address")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("mac_address")]
        [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name = @"mac_address")]
        public string MacAddress
        {
            get;
            set;
        }
    }
}
