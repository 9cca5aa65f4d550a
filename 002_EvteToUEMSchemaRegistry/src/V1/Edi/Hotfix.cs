namespace EvteTo.UEM.SchemaRegistry.V1.Edi
{
    using Avro;
    using global::System;
    using global::System.CodeDom.Compiler;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::Newtonsoft.Json;

    /// <summary>
    /// Gathered metadata on installed hotfixes.
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoBuf.ProtoContract(Name = @"V1_Edi_Hotfix")]
    [Alias("edi.hotfix", SchemaUri = "avro://edi/hotfix")]
    public sealed class Hotfix 
    {
        [Newtonsoft.Json.JsonIgnore]
        public global::System.Guid DeviceUuid
        {
            get => ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid)
                ?? DefaultValue.For<global::System.Guid>();

            set => this.SerializedDeviceUuid = 
                ConvertUemLogicalType.ToSerializedUuid(value)
                    ?? DefaultValue.For<string>();
        }

        [Newtonsoft.Json.JsonIgnore]
        public global::System.DateTimeOffset InstalledOn
        {
            get => ConvertUemLogicalType.FromSerializedIso8601(this.SerializedInstalledOn)
                ?? DefaultValue.For<global::System.DateTimeOffset>();

            set => this.SerializedInstalledOn = 
                ConvertUemLogicalType.ToSerializedIso8601(value)
                    ?? DefaultValue.For<string>();
        }

        /// <summary>
        /// Device UUID
        /// </summary>
        [Alias("device_uuid")]
        [global::ProtoBuf.ProtoMember(1, Name = @"device_uuid")]
        [Newtonsoft.Json.JsonProperty("device_uuid")]
        public string SerializedDeviceUuid { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Hotfix ID
        /// </summary>
        [Alias("hotfix_id")]
        [global::ProtoBuf.ProtoMember(2, Name = @"hotfix_id")]
        [Newtonsoft.Json.JsonProperty("hotfix_id")]
        public string HotfixId { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Caption
        /// </summary>
        [Alias("caption")]
        [global::ProtoBuf.ProtoMember(3, Name = @"caption")]
        [Newtonsoft.Json.JsonProperty("caption")]
        public string Caption { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Description
        /// </summary>
        [Alias("description")]
        [global::ProtoBuf.ProtoMember(4, Name = @"description")]
        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Who/what installed the hotfix
        /// </summary>
        [Alias("installed_by")]
        [global::ProtoBuf.ProtoMember(5, Name = @"installed_by")]
        [Newtonsoft.Json.JsonProperty("installed_by")]
        public string InstalledBy { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Installed timestamp
        /// </summary>
        [Alias("installed_on")]
        [global::ProtoBuf.ProtoMember(6, Name = @"installed_on")]
        [Newtonsoft.Json.JsonProperty("installed_on")]
        public string SerializedInstalledOn { get; set; } =
            DefaultValue.For<string>();

    }
}
