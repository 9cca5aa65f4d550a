/*
 * Describes one device's cellular state as a data contract that Newtonsoft JSON and protobuf-net
 * both read and write. Each property carries a snake_case JSON name, a matching protobuf field tag
 * and an Alias with that same name. The outer class holds per-device values, an optional list of
 * ServiceSubscription entries and an ApnOptions value. There is no logic here, only attributes, so
 * a field's wire identity is its tag number and JSON name, not its C# name or its position in the
 * file.
 */
#pragma warning disable CS1591, CS0612

using Avro.Specific;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;
using System.Collections.Generic;
using System.Collections.Immutable;
using static EvteTo.UEM.SchemaRegistry.V1.Device.Certificate;
using static EvteTo.UEM.SchemaRegistry.V1.Device.CustomAttribute;
using static EvteTo.UEM.SchemaRegistry.V1.Device.EventAction;
using static EvteTo.UEM.SchemaRegistry.V1.Device.FileAction;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
	[global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("device.cell_information", SchemaUri = "avro://device/cell_information")]
	[ProtoContract(Name = @"V1_Device_CellInformation")]
	public sealed partial class CellInformation
	{
		/// <summary>
		/// Tag 2 rather than 1 because Apn, declared at the bottom, owns tag 1. protobuf-net
		/// matches fields by tag, so declaration order does not matter, but renumbering any tag
		/// breaks reading of data written before.
		/// </summary>
		[Alias("card_identifier")]
		[ProtoMember(2, Name = @"card_identifier")]
		[JsonProperty("card_identifier", Required = Required.Default)]
		public string? CardIdentifier { get; set; } = default;

		[Alias("carrier_settings_version")]
		[ProtoMember(3, Name = @"carrier_settings_version")]
		[JsonProperty("carrier_settings_version", Required = Required.Default)]
		public string? CarrierSettingsVersion { get; set; } = default;

		[Alias("current_carrier")]
		[ProtoMember(4, Name = @"current_carrier")]
		[JsonProperty("current_carrier", Required = Required.Default)]
		public string? CurrentCarrier { get; set; } = default;

		/// <summary>
		/// Held as int? here while ServiceSubscription.CurrentMcc is a string, so copying between
		/// the two needs parsing. A null value is left out of the protobuf stream and reads back as
		/// null.
		/// </summary>
		[Alias("current_mcc")]
		[ProtoMember(5, Name = @"current_mcc")]
		[JsonProperty("current_mcc", Required = Required.Default)]
		public int? CurrentMcc { get; set; } = default;

		/// <summary>
		/// As an int, a code written as "05" is stored as 5, so its leading zero does not survive
		/// here, unlike in ServiceSubscription.
		/// </summary>
		[Alias("current_mnc")]
		[ProtoMember(6, Name = @"current_mnc")]
		[JsonProperty("current_mnc", Required = Required.Default)]
		public int? CurrentMnc { get; set; } = default;

		/// <summary>
		/// Nullable so that three states travel: true, false and unreported, which JSON shows as
		/// null or no property and protobuf as an absent field.
		/// </summary>
		[Alias("is_data_roaming_enabled")]
		[ProtoMember(7, Name = @"is_data_roaming_enabled")]
		[JsonProperty("is_data_roaming_enabled", Required = Required.Default)]
		public bool? IsDataRoamingEnabled { get; set; } = default;

		[Alias("home_mcc")]
		[ProtoMember(8, Name = @"home_mcc")]
		[JsonProperty("home_mcc", Required = Required.Default)]
		public int? HomeMcc { get; set; } = default;

		[Alias("home_mnc")]
		[ProtoMember(9, Name = @"home_mnc")]
		[JsonProperty("home_mnc", Required = Required.Default)]
		public int? HomeMnc { get; set; } = default;

		[Alias("is_data_preferred")]
		[ProtoMember(10, Name = @"is_data_preferred")]
		[JsonProperty("is_data_preferred", Required = Required.Default)]
		public bool? IsDataPreferred { get; set; } = default;

		[Alias("is_voice_preferred")]
		[ProtoMember(11, Name = @"is_voice_preferred")]
		[JsonProperty("is_voice_preferred", Required = Required.Default)]
		public bool? IsVoicePreferred { get; set; } = default;

		[Alias("label")]
		[ProtoMember(12, Name = @"label")]
		[JsonProperty("label", Required = Required.Default)]
		public string? Label { get; set; } = default;

		[Alias("label_identifier")]
		[ProtoMember(13, Name = @"label_identifier")]
		[JsonProperty("label_identifier", Required = Required.Default)]
		public string? LabelIdentifier { get; set; } = default;

		[Alias("meid")]
		[ProtoMember(14, Name = @"meid")]
		[JsonProperty("meid", Required = Required.Default)]
		public string? Meid { get; set; } = default;

		/// <summary>
		/// Tag 15 is the last one whose protobuf key fits in one byte. Tags from 16 up, such as the
		/// fields below, need a two-byte key.
		/// </summary>
		[Alias("is_personal_hotspot_enabled")]
		[ProtoMember(15, Name = @"is_personal_hotspot_enabled")]
		[JsonProperty("is_personal_hotspot_enabled", Required = Required.Default)]
		public bool? IsPersonalHotspotEnabled { get; set; } = default;

		/// <summary>
		/// A string, as ServiceSubscription.PhoneNumber is; changing either type alters the JSON and
		/// protobuf wire shape for that field.
		/// </summary>
		[Alias("phone_number")]
		[ProtoMember(16, Name = @"phone_number")]
		[JsonProperty("phone_number", Required = Required.Default)]
		public string? PhoneNumber { get; set; } = default;

		/// <summary>
		/// With length-delimited wire type 2, tag 17 gives key (17 &lt;&lt; 3) | 2 = 138, above
		/// 127, so it is written as the two varint bytes 0x8A 0x01.
		/// </summary>
		[Alias("slot")]
		[ProtoMember(17, Name = @"slot")]
		[JsonProperty("slot", Required = Required.Default)]
		public string? Slot { get; set; } = default;

		/// <summary>
		/// Starts as null, not an empty list, so readers must check for null. In JSON, both null
		/// and a missing property leave it null.
		/// </summary>
		[Alias("service_subscripts")]
		[ProtoMember(18, Name = @"service_subscripts")]
		[JsonProperty("service_subscripts", Required = Required.Default)]
		public List<ServiceSubscription>? ServiceSubscripts { get; set; } = default;

		/// <summary>
		/// StringEnumConverter writes this to JSON by member name, while protobuf writes the
		/// numeric value. Renaming a member therefore changes the JSON, and renumbering one changes
		/// the protobuf data.
		/// </summary>
		[Alias("apn")]
		[ProtoMember(1, Name = @"apn")]
		[JsonProperty("apn", Required = Required.Default)]
		public ApnOptions Apn { get; set; } = DefaultValue.For<ApnOptions>();

		[global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[ProtoContract(Name = @"V1_Device_CellInformation_ServiceSubscription")]
		public sealed partial class ServiceSubscription
		{
			/// <summary>
			/// ServiceSubscription numbers its tags from 1, independently of the outer class, so
			/// card_identifier is tag 1 here but tag 2 on CellInformation.
			/// </summary>
			[Alias("card_identifier")]
			[ProtoMember(1, Name = @"card_identifier")]
			[JsonProperty("card_identifier", Required = Required.Default)]
			public string? CardIdentifier { get; set; } = default;

			[Alias("carrier_settings_version")]
			[ProtoMember(2, Name = @"carrier_settings_version")]
			[JsonProperty("carrier_settings_version", Required = Required.Default)]
			public string? CarrierSettingsVersion { get; set; } = default;

			[Alias("current_carrier")]
			[ProtoMember(3, Name = @"current_carrier")]
			[JsonProperty("current_carrier", Required = Required.Default)]
			public string? CurrentCarrier { get; set; } = default;

			[Alias("current_mcc")]
			[ProtoMember(4, Name = @"current_mcc")]
			[JsonProperty("current_mcc", Required = Required.Default)]
			public string? CurrentMcc { get; set; } = default;

			[Alias("current_mnc")]
			[ProtoMember(5, Name = @"current_mnc")]
			[JsonProperty("current_mnc", Required = Required.Default)]
			public string? CurrentMnc { get; set; } = default;

			[Alias("imei")]
			[ProtoMember(6, Name = @"imei")]
			[JsonProperty("imei", Required = Required.Default)]
			public string? Imei { get; set; } = default;

			[Alias("is_data_preferred")]
			[ProtoMember(7, Name = @"is_data_preferred")]
			[JsonProperty("is_data_preferred", Required = Required.Default)]
			public bool? IsDataPreferred { get; set; } = default;

			[Alias("is_voice_preferred")]
			[ProtoMember(8, Name = @"is_voice_preferred")]
			[JsonProperty("is_voice_preferred", Required = Required.Default)]
			public bool? IsVoicePreferred { get; set; } = default;

			[Alias("label")]
			[ProtoMember(9, Name = @"label")]
			[JsonProperty("label", Required = Required.Default)]
			public string? Label { get; set; } = default;

			[Alias("label_identifier")]
			[ProtoMember(10, Name = @"label_identifier")]
			[JsonProperty("label_identifier", Required = Required.Default)]
			public string? LabelIdentifier { get; set; } = default;

			[Alias("meid")]
			[ProtoMember(11, Name = @"meid")]
			[JsonProperty("meid", Required = Required.Default)]
			public string? Meid { get; set; } = default;

			[Alias("phone_number")]
			[ProtoMember(12, Name = @"phone_number")]
			[JsonProperty("phone_number", Required = Required.Default)]
			public string? PhoneNumber { get; set; } = default;

			[Alias("slot")]
			[ProtoMember(13, Name = @"slot")]
			[JsonProperty("slot", Required = Required.Default)]
			public string? Slot { get; set; } = default;
		}

		/// <summary>
		/// Members have explicit numbers 0 to 2 because protobuf carries the number and JSON the
		/// name. A new member needs a new number, not a reused one.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[ProtoContract(Name = @"V1_Device_CellInformation_ApnOptions")]
		[JsonConverter(typeof(StringEnumConverter))]
		public enum ApnOptions
		{
			MISSED = 0,
			ANSWERED = 1,
			UNKNOWN = 2

		}
	}
}
#pragma warning restore CS1591, CS0612
