using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem
{
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("uem.application", SchemaUri = "avro://uem/application")]
	[ProtoContract(Name = "V1_Uem_Application")]
	public sealed class Application
	{
		[JsonIgnore]
		public Guid? DeviceUuid
		{
			get
			{
				return ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid);
			}
			set
			{
				this.SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(value);
			}
		}

		[JsonIgnore]
		public Guid? ChannelUuid
		{
			get
			{
				return ConvertUemLogicalType.FromSerializedUuid(this.SerializedChannelUuid);
			}
			set
			{
				this.SerializedChannelUuid = ConvertUemLogicalType.ToSerializedUuid(value);
			}
		}

		[JsonIgnore]
		public Guid? TenantUuid
		{
			get
			{
				return ConvertUemLogicalType.FromSerializedUuid(this.SerializedTenantUuid);
			}
			set
			{
				this.SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value);
			}
		}

		[JsonIgnore]
		public Version Version
		{
			get
			{
				return ConvertUemLogicalType.FromSerializedVersion(this.SerializedVersion);
			}
			set
			{
				this.SerializedVersion = ConvertUemLogicalType.ToSerializedVersion(value);
			}
		}

		[Alias("device_uuid")]
		[JsonProperty("device_uuid")]
		[ProtoMember(1, Name = "device_uuid")]
		public string SerializedDeviceUuid { get; set; }

		[Alias("channel_uuid")]
		[JsonProperty("channel_uuid")]
		[ProtoMember(2, Name = "channel_uuid")]
		public string SerializedChannelUuid { get; set; }

		[Alias("tenant_uuid")]
		[JsonProperty("tenant_uuid")]
		[ProtoMember(3, Name = "tenant_uuid")]
		public string SerializedTenantUuid { get; set; }

		[Alias("app_size")]
		[JsonProperty("app_size")]
		[ProtoMember(4, Name = "app_size")]
		public long? AppSize { get; set; } = 0;

		[Alias("dynamic_size")]
		[JsonProperty("dynamic_size")]
		[ProtoMember(5, Name = "dynamic_size")]
		public long? DynamicSize { get; set; } = 0;

		[Alias("bundle_identifier")]
		[JsonProperty("bundle_identifier")]
		[ProtoMember(6, Name = "bundle_identifier")]
		public string BundleIdentifier { get; set; } = DefaultValue.For<string>();

		[Alias("is_system_app")]
		[JsonProperty("is_system_app")]
		[ProtoMember(7, Name = "is_system_app")]
		public bool? IsSystemApp { get; set; }

		[Alias("name")]
		[JsonProperty("name")]
		[ProtoMember(8, Name = "name")]
		public string Name { get; set; } = DefaultValue.For<string>();

		[Alias("version")]
		[JsonProperty("version")]
		[ProtoMember(9, Name = "version")]
		public string SerializedVersion { get; set; }

		[Alias("app_hash")]
		[JsonProperty("app_hash")]
		[ProtoMember(10, Name = "app_hash")]
		public string AppHash { get; set; }

		[Alias("version_code")]
		[JsonProperty("version_code")]
		[ProtoMember(11, Name = "version_code")]
		public int? VersionCode { get; set; }

		[Alias("apple_application_source")]
		[JsonProperty("apple_application_source")]
		[ProtoMember(12, Name = "apple_application_source")]
		public int? AppleApplicationSource { get; set; }

		[Alias("has_update_available")]
		[JsonProperty("has_update_available")]
		[ProtoMember(13, Name = "has_update_available")]
		public bool? HasUpdateAvailable { get; set; }

		[Alias("build_version")]
		[JsonProperty("build_version")]
		[ProtoMember(14, Name = "build_version")]
		public string BuildVersion { get; set; }

		[Alias("application_deployment_status")]
		[JsonProperty("application_deployment_status")]
		[ProtoMember(15, Name = "application_deployment_status")]
		public List<Application.ApplicationDeploymentStatusData> ApplicationDeploymentStatus { get; set; }

		[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[ProtoContract(Name = "V1_Uem_Application_ApplicationDeploymentStatusData")]
		public sealed class ApplicationDeploymentStatusData
		{
			[Alias("application_action")]
			[JsonProperty("application_action")]
			[ProtoMember(1, Name = "application_action")]
			public string ApplicationAction { get; set; }

			[Alias("last_action_time")]
			[JsonProperty("last_action_time")]
			[ProtoMember(2, Name = "last_action_time")]
			public string LastActionTime { get; set; }

			[Alias("type")]
			[JsonProperty("type")]
			[ProtoMember(3, Name = "type")]
			public string Type { get; set; }
		}
	}
}
