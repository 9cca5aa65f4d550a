using System;
using System.CodeDom.Compiler;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("device.windows", SchemaUri = "avro://device/windows")]
	[ProtoContract(Name = "V1_Device_Windows")]
	public sealed class Windows
	{
		[Alias("admin_password_status")]
		[JsonProperty("admin_password_status")]
		[ProtoMember(1, Name = "admin_password_status")]
		public int? AdminPasswordStatus { get; set; }

		[Alias("current_time_zone")]
		[JsonProperty("current_time_zone")]
		[ProtoMember(2, Name = "current_time_zone")]
		public string CurrentTimeZone { get; set; }

		[Alias("daylight_in_effect")]
		[JsonProperty("daylight_in_effect")]
		[ProtoMember(3, Name = "daylight_in_effect")]
		public bool? DaylightInEffect { get; set; }

		[Alias("domain")]
		[JsonProperty("domain")]
		[ProtoMember(4, Name = "domain")]
		public string Domain { get; set; }

		[Alias("install_date")]
		[JsonProperty("install_date")]
		[ProtoMember(5, Name = "install_date")]
		public string SerializedInstallDate { get; set; }

		[Alias("oem_array")]
		[JsonProperty("oem_array")]
		[ProtoMember(6, Name = "oem_array")]
		public string OemArray { get; set; }

		[Alias("part_of_domain")]
		[JsonProperty("part_of_domain")]
		[ProtoMember(7, Name = "part_of_domain")]
		public bool? PartOfDomain { get; set; }

		[Alias("power_state")]
		[JsonProperty("power_state")]
		[ProtoMember(8, Name = "power_state")]
		public int? PowerState { get; set; }

		[Alias("power_supply_state")]
		[JsonProperty("power_supply_state")]
		[ProtoMember(9, Name = "power_supply_state")]
		public int? PowerSupplyState { get; set; }

		[JsonIgnore]
		public DateTimeOffset? InstallDate
		{
			get
			{
				return ConvertUemLogicalType.FromSerializedIso8601(this.SerializedInstallDate);
			}
			set
			{
				this.SerializedInstallDate = ConvertUemLogicalType.ToSerializedIso8601(value);
			}
		}
	}
}
