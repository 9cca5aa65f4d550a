using Avro;
using Avro.Specific;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.CodeDom.Compiler;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    /// <summary>
    /// Rugged system metrics
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoContract(Name = "V1_Device_RuggedSystemMetrics")]
    [Alias("device.rugged_system_metrics", SchemaUri = "avro://device/rugged_system_metrics")]
    public sealed class RuggedSystemMetrics
    {
        [Alias("acc_charge_time")]
        [ProtoMember(1, Name = "acc_charge_time")]
        [JsonProperty("acc_charge_time")]
        public long? AccChargeTime { get; set; }
        
        
        [Alias("acc_cycles")]
        [ProtoMember(2, Name = "acc_cycles")]
        [JsonProperty("acc_cycles")]
        public long? AccCycles { get; set; }
        
        
        [Alias("backlight_on_time")]
        [ProtoMember(3, Name = "backlight_on_time")]
        [JsonProperty("backlight_on_time")]
        public long? BacklightOnTime { get; set; }
        
        
        [Alias("boot_count")]
        [ProtoMember(4, Name = "boot_count")]
        [JsonProperty("boot_count")]
        public long? BootCount { get; set; }
        
        
        [Alias("cpu_time")]
        [ProtoMember(5, Name = "cpu_time")]
        [JsonProperty("cpu_time")]
        public long? CpuTime { get; set; }
        
        
        [Alias("key_light_on_time")]
        [ProtoMember(6, Name = "key_light_on_time")]
        [JsonProperty("key_light_on_time")]
        public long? KeyLightOnTime { get; set; }
        
        
        [Alias("on_time")]
        [ProtoMember(7, Name = "on_time")]
        [JsonProperty("on_time")]
        public long? OnTime { get; set; }
        
        
        [Alias("scan_beam_on_time")]
        [ProtoMember(8, Name = "scan_beam_on_time")]
        [JsonProperty("scan_beam_on_time")]
        public long? ScanBeamOnTime { get; set; }
        
        
        [Alias("scan_completions")]
        [ProtoMember(9, Name = "scan_completions")]
        [JsonProperty("scan_completions")]
        public long? ScanCompletions { get; set; }
    }
}
