/*
 * Holds one GPS reading from a device as a plain data object that Newtonsoft.Json and protobuf-net
 * both map through attributes. Every property carries the same snake_case name in its Alias, JSON
 * and protobuf attributes, together with a protobuf field number. Optional scalars are nullable,
 * so a missing value stays null instead of reading as zero. A reading may also carry LocationArea
 * entries, each describing one area change with an enum that JSON writes by name and protobuf
 * writes by number.
 */
namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    /// <summary>
    /// The Alias name, SchemaUri and protobuf contract name are fixed strings, so renaming the
    /// class changes none of them.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [Alias(@"device.gps", SchemaUri = @"avro://device/gps")]
    [global::ProtoBuf.ProtoContractAttribute(Name = @"V1_Device_Gps")]
    public sealed class Gps
    {
        /// <summary>
        /// Protobuf field numbers 1 to 10 identify these members on the wire. A number must not be
        /// changed or reused once data has been written, or old payloads decode into the wrong
        /// property.
        /// </summary>
        [Alias(@"latitude")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("latitude")]
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name = @"latitude")]
        public double? Latitude
        {
            get;
            set;
        }

        [Alias(@"longitude")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("longitude")]
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name = @"longitude")]
        public double? Longitude
        {
            get;
            set;
        }

        /// <summary>
        /// Altitude is a float, not a double like the coordinates, so it keeps only about seven
        /// significant digits.
        /// </summary>
        [Alias(@"altitude")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("altitude")]
        [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name = @"altitude")]
        public float? Altitude
        {
            get;
            set;
        }

        /// <summary>
        /// EventCode is a long? and Facility an int?; no value is checked or mapped here, so any
        /// number passes through unchanged.
        /// </summary>
        [Alias(@"event_code")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("event_code")]
        [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name = @"event_code")]
        public long? EventCode
        {
            get;
            set;
        }

        [Alias(@"facility")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("facility")]
        [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name = @"facility")]
        public int? Facility
        {
            get;
            set;
        }

        [Alias(@"heading")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("heading")]
        [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name = @"heading")]
        public float? Heading
        {
            get;
            set;
        }

        [Alias(@"magnetic_variation")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("magnetic_variation")]
        [global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name = @"magnetic_variation")]
        public double? MagneticVariation
        {
            get;
            set;
        }

        [Alias(@"note")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("note")]
        [global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name = @"note")]
        public string Note
        {
            get;
            set;
        }

        [Alias(@"speed")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("speed")]
        [global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name = @"speed")]
        public float? Speed
        {
            get;
            set;
        }

        /// <summary>
        /// With no initializer the list is null on a new Gps, so readers must handle null as well
        /// as an empty list.
        /// </summary>
        [Alias(@"location_areas")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("location_areas")]
        [global::ProtoBuf.ProtoMemberAttribute(10, IsRequired = false, Name = @"location_areas")]
        public global::System.Collections.Generic.List<LocationArea> LocationAreas
        {
            get;
            set;
        }

        [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [global::ProtoBuf.ProtoContractAttribute(Name = @"V1_Device_Gps_LocationArea")]
        public sealed class LocationArea
        {
            /// <summary>
            /// StringEnumConverter makes JSON carry member names such as "ENTERED_AREA", while
            /// protobuf carries the numbers 0, 1 and 2. Renaming a member therefore breaks JSON,
            /// and renumbering it breaks protobuf.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
            [global::ProtoBuf.ProtoContractAttribute(Name = @"V1_Device_Gps_LocationArea_DeviceAreaChangeTypeOptions")]
            [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
            public enum DeviceAreaChangeTypeOptions
            {
                /// <summary>
                /// UNKNOWN is 0, which is default(T) for this enum.
                /// </summary>
                @UNKNOWN = 0,
            
                @ENTERED_AREA = 1,
            
                @MOVED_OUT_OF_AREA = 2,
            }

            /// <summary>
            /// AreaChangeType and AreaUid start from DefaultValue.For, so their initial value comes
            /// from that helper rather than from the language default.
            /// </summary>
            [Alias(@"area_change_type")]
            [global::Newtonsoft.Json.JsonPropertyAttribute("area_change_type")]
            [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name = @"area_change_type")]
            public DeviceAreaChangeTypeOptions AreaChangeType { get; set; } = DefaultValue.For<DeviceAreaChangeTypeOptions>();

            [Alias(@"area_uid")]
            [global::Newtonsoft.Json.JsonPropertyAttribute("area_uid")]
            [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name = @"area_uid")]
            public string AreaUid { get; set; } = DefaultValue.For<string>();

            /// <summary>
            /// Major and Minor have no initializer, so they start as null.
            /// </summary>
            [Alias(@"major")]
            [global::Newtonsoft.Json.JsonPropertyAttribute("major")]
            [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name = @"major")]
            public int? Major
            {
                get;
                set;
            }

            [Alias(@"minor")]
            [global::Newtonsoft.Json.JsonPropertyAttribute("minor")]
            [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name = @"minor")]
            public int? Minor
            {
                get;
                set;
            }
        }
    }
}
