using System;
using System.CodeDom.Compiler;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Igel
{
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[ProtoContract(Name = "V1_Igel_SystemInformation")]
	[Alias("igel.system_information", SchemaUri = "avro://igel/system_information")]
	public sealed class SystemInformation
	{
		[Alias("firmware_description")]
		[ProtoMember(1, Name = "firmware_description")]
		[JsonProperty("firmware_description")]
		public string? FirmwareDescription { get; set; }

		[Alias("igel_cloud_gateway")]
		[ProtoMember(2, Name = "igel_cloud_gateway")]
		[JsonProperty("igel_cloud_gateway")]
		public string? IgelCloudGateway { get; set; }

		[Alias("last_boot_time")]
		[ProtoMember(3, Name = "last_boot_time")]
		[JsonProperty("last_boot_time")]
		public string? SerializedLastBootTime { get; set; }

		[Alias("network_name")]
		[ProtoMember(4, Name = "network_name")]
		[JsonProperty("network_name")]
		public string? NetworkName { get; set; }

		[Alias("runtime_since_last_boot")]
		[ProtoMember(5, Name = "runtime_since_last_boot")]
		[JsonProperty("runtime_since_last_boot")]
		public long? RuntimeSinceLastBoot { get; set; } = 0L;

		[Alias("total_operating_time")]
		[ProtoMember(6, Name = "total_operating_time")]
		[JsonProperty("total_operating_time")]
		public long? TotalOperatingTime { get; set; } = 0L;

		[Alias("battery_level")]
		[ProtoMember(7, Name = "battery_level")]
		[JsonProperty("battery_level")]
		public long? BatteryLevel { get; set; } = 0L;

		[Alias("cpu_speed")]
		[ProtoMember(8, Name = "cpu_speed")]
		[JsonProperty("cpu_speed")]
		public long? CpuSpeed { get; set; }

		[Alias("cpu_type")]
		[ProtoMember(9, Name = "cpu_type")]
		[JsonProperty("cpu_type")]
		public string? CpuType { get; set; }

		[Alias("flash_size")]
		[ProtoMember(10, Name = "flash_size")]
		[JsonProperty("flash_size")]
		public long? FlashSize { get; set; }

		[Alias("network_speed")]
		[ProtoMember(11, Name = "network_speed")]
		[JsonProperty("network_speed")]
		public long? NetworkSpeed { get; set; }

		[Alias("duplex_mode")]
		[ProtoMember(12, Name = "duplex_mode")]
		[JsonProperty("duplex_mode")]
		public string? DuplexMode { get; set; }

		[Alias("graphics_chipset_1")]
		[ProtoMember(13, Name = "graphics_chipset_1")]
		[JsonProperty("graphics_chipset_1")]
		public string? GraphicsChipset1 { get; set; }

		[Alias("graphics_memory_1")]
		[ProtoMember(14, Name = "graphics_memory_1")]
		[JsonProperty("graphics_memory_1")]
		public string? GraphicsMemory1 { get; set; }

		[Alias("graphics_chipset_2")]
		[ProtoMember(15, Name = "graphics_chipset_2")]
		[JsonProperty("graphics_chipset_2")]
		public string? GraphicsChipset2 { get; set; }

		[Alias("graphics_memory_2")]
		[ProtoMember(16, Name = "graphics_memory_2")]
		[JsonProperty("graphics_memory_2")]
		public string? GraphicsMemory2 { get; set; }

		[Alias("os_type")]
		[ProtoMember(17, Name = "os_type")]
		[JsonProperty("os_type")]
		public string? OsType { get; set; }

		[JsonIgnore]
		public DateTimeOffset? LastBootTime
		{
			get => ConvertUemLogicalType.FromSerializedIso8601(SerializedLastBootTime);
			set => SerializedLastBootTime = ConvertUemLogicalType.ToSerializedIso8601(value);
		}
	}
}
