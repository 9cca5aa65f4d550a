using Avro;
using Avro.Specific;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    /// <summary>
    /// ScheduledOsUpdate
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoContract(Name = "V1_Device_ScheduledOsUpdate")]
    [Alias("device.scheduled_os_update", SchemaUri = "avro://device/scheduled_os_update")]
    public sealed class ScheduledOsUpdate
    {
        [Alias("device_update_deployment_id")]
        [ProtoMember(1, Name = "device_update_deployment_id")]
        [JsonProperty("device_update_deployment_id")]
        public int? DeviceUpdateDeploymentId { get; set; }
        
        
        [Alias("device_update_uuid")]
        [ProtoMember(2, Name = "device_update_uuid")]
        [JsonProperty("device_update_uuid")]
        public string SerializedDeviceUpdateUuid { get; set; }
        
        [JsonIgnore]
        public global::System.Guid? DeviceUpdateUuid { get => ConvertUemLogicalType.FromSerializedUuid(SerializedDeviceUpdateUuid); set => SerializedDeviceUpdateUuid = ConvertUemLogicalType.ToSerializedUuid(value); }
        
        [Alias("scheduled_os_update_results")]
        [ProtoMember(3, Name = "scheduled_os_update_results")]
        [JsonProperty("scheduled_os_update_results")]
        public global::System.Collections.Generic.List<ScheduledOsUpdate.ScheduledOsUpdateReult> ScheduledOsUpdateResults { get; set; } = new global::System.Collections.Generic.List<ScheduledOsUpdate.ScheduledOsUpdateReult>();
        
        
        /// <summary>
        /// ScheduledOsUpdateReult
        /// </summary>
        [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [ProtoContract(Name = "V1_Device_ScheduledOsUpdate_ScheduledOsUpdateReult")]
        public sealed class ScheduledOsUpdateReult
        {
            [Alias("product_key")]
            [ProtoMember(1, Name = "product_key")]
            [JsonProperty("product_key")]
            public string ProductKey { get; set; }
            
            
            [Alias("install_action")]
            [ProtoMember(2, Name = "install_action")]
            [JsonProperty("install_action")]
            public string InstallAction { get; set; }
            
            
            [Alias("status")]
            [ProtoMember(3, Name = "status")]
            [JsonProperty("status")]
            public string Status { get; set; }
            
            
            [Alias("install_status")]
            [ProtoMember(4, Name = "install_status")]
            [JsonProperty("install_status")]
            public string InstallStatus { get; set; }
            
            
            [Alias("error_chain")]
            [ProtoMember(5, Name = "error_chain")]
            [JsonProperty("error_chain")]
            public string ErrorChain { get; set; }
            
            
            [Alias("os_update_installation_status")]
            [ProtoMember(6, Name = "os_update_installation_status")]
            [JsonProperty("os_update_installation_status")]
            public ScheduledOsUpdate.ScheduledOsUpdateReult.OsUpdateInstallationStatusOptions? OsUpdateInstallationStatus { get; set; }
            
            
            /// <summary>
            /// OsUpdateInstallationStatusOptions
            /// </summary>
            [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
            [ProtoContract(Name = "V1_Device_ScheduledOsUpdate_ScheduledOsUpdateReult_OsUpdateInstallationStatusOptions")]
            [JsonConverter(typeof(StringEnumConverter))]
            public enum OsUpdateInstallationStatusOptions
            {
                UNKNOWN,
                IDLE,
                DOWNLOADING,
                DOWNLOAD_FAILED,
                DOWNLOAD_REQUIRES_COMPUTER,
                DOWNLOAD_INSUFFICIENT_SPACE,
                DOWNLOAD_INSUFFICIENT_POWER,
                DOWNLOAD_INSUFFICIENT_NETWORK,
                INSTALLING,
                INSTALL_INSUFFICIENT_SPACE,
                INSTALL_INSUFFICIENT_POWER,
                INSTALL_PHONE_CALL_IN_PROGRESS,
                INSTALL_FAILED,
                DOWNLOAD_COMPLETE,
                INSTALL_COMPLETE,
                NOT_STARTED
            }
        }
    }
}
