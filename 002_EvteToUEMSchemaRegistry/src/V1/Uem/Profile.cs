#pragma warning disable 1591

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
	using global::System;
	using global::System.Collections.Generic;
	using Newtonsoft.Json;
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("uem.profile", SchemaUri="avro://uem/profile")]
	[global::ProtoBuf.ProtoContractAttribute(Name="V1_Uem_Profile")]
	public sealed class Profile {
		[JsonIgnore]
		public global::System.Guid? TenantUuid {
			get {
				return ConvertUemLogicalType.FromSerializedUuid(this.SerializedTenantUuid);
			}
			set {
				this.SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value);
			}
		}
		
		[JsonIgnore]
		public global::System.Guid? DeviceUuid {
			get {
				return ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid);
			}
			set {
				this.SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(value);
			}
		}
		
		[JsonIgnore]
		public global::System.Guid ProfileUuid {
			get {
				return ( ConvertUemLogicalType.FromSerializedUuid(this.SerializedProfileUuid) ?? DefaultValue.For<global::System.Guid>());
			}
			set {
				this.SerializedProfileUuid = ( ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>());
			}
		}
		
		[JsonIgnore]
		public global::System.Guid? ChannelUuid {
			get {
				return ConvertUemLogicalType.FromSerializedUuid(this.SerializedChannelUuid);
			}
			set {
				this.SerializedChannelUuid = ConvertUemLogicalType.ToSerializedUuid(value);
			}
		}
		
		[Alias("tenant_uuid")]
		[ProtoBuf.ProtoMemberAttribute(1, Name="tenant_uuid")]
		[JsonProperty("tenant_uuid")]
		public string SerializedTenantUuid { get; set; }
		
		[Alias("device_uuid")]
		[ProtoBuf.ProtoMemberAttribute(2, Name="device_uuid")]
		[JsonProperty("device_uuid")]
		public string SerializedDeviceUuid { get; set; }
		
		[Alias("channel_uuid")]
		[ProtoBuf.ProtoMemberAttribute(3, Name="channel_uuid")]
		[JsonProperty("channel_uuid")]
		public string SerializedChannelUuid { get; set; }
		
		[Alias("profile_uuid")]
		[ProtoBuf.ProtoMemberAttribute(4, Name="profile_uuid")]
		[JsonProperty("profile_uuid")]
		public string SerializedProfileUuid { get; set; } = DefaultValue.For<string>();
		
		[Alias("display_name")]
		[ProtoBuf.ProtoMemberAttribute(5, Name="display_name")]
		[JsonProperty("display_name")]
		public string DisplayName { get; set; } = DefaultValue.For<string>();
		
		[Alias("profile_version")]
		[ProtoBuf.ProtoMemberAttribute(6, Name="profile_version")]
		[JsonProperty("profile_version")]
		public int? ProfileVersion { get; set; }
		
		[Alias("application_bundle_identifier")]
		[ProtoBuf.ProtoMemberAttribute(7, Name="application_bundle_identifier")]
		[JsonProperty("application_bundle_identifier")]
		public string ApplicationBundleIdentifier { get; set; }
		
		[Alias("has_removal_passcode")]
		[ProtoBuf.ProtoMemberAttribute(8, Name="has_removal_passcode")]
		[JsonProperty("has_removal_passcode")]
		public bool? HasRemovalPasscode { get; set; }
		
		[Alias("is_encrypted")]
		[ProtoBuf.ProtoMemberAttribute(9, Name="is_encrypted")]
		[JsonProperty("is_encrypted")]
		public bool? IsEncrypted { get; set; }
		
		[Alias("is_managed")]
		[ProtoBuf.ProtoMemberAttribute(10, Name="is_managed")]
		[JsonProperty("is_managed")]
		public bool? IsManaged { get; set; }
		
		[Alias("description")]
		[ProtoBuf.ProtoMemberAttribute(11, Name="description")]
		[JsonProperty("description")]
		public string Description { get; set; }
		
		[Alias("identifier")]
		[ProtoBuf.ProtoMemberAttribute(12, Name="identifier")]
		[JsonProperty("identifier")]
		public string Identifier { get; set; } = DefaultValue.For<string>();
		
		[Alias("organization")]
		[ProtoBuf.ProtoMemberAttribute(13, Name="organization")]
		[JsonProperty("organization")]
		public string Organization { get; set; }
		
		[Alias("is_payload_removal_disallowed")]
		[ProtoBuf.ProtoMemberAttribute(14, Name="is_payload_removal_disallowed")]
		[JsonProperty("is_payload_removal_disallowed")]
		public bool? IsPayloadRemovalDisallowed { get; set; }
		
		[Alias("payload_version")]
		[ProtoBuf.ProtoMemberAttribute(15, Name="payload_version")]
		[JsonProperty("payload_version")]
		public string PayloadVersion { get; set; }
		
		[Alias("signer_certificates")]
		[ProtoBuf.ProtoMemberAttribute(16, Name="signer_certificates")]
		[JsonProperty("signer_certificates")]
		public List<Profile.SignerCertificateData> SignerCertificates { get; set; }
		
		[Alias("provisioning_profiles")]
		[ProtoBuf.ProtoMemberAttribute(17, Name="provisioning_profiles")]
		[JsonProperty("provisioning_profiles")]
		public List<Profile.ProvisioningProfileData> ProvisioningProfiles { get; set; }
		
		[Alias("profile_deployment_status")]
		[ProtoBuf.ProtoMemberAttribute(18, Name="profile_deployment_status")]
		[JsonProperty("profile_deployment_status")]
		public List<Profile.ProfileDeploymentStatusData> ProfileDeploymentStatus { get; set; }
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[global::ProtoBuf.ProtoContractAttribute(Name="V1_Uem_Profile_SignerCertificateData")]
		public sealed class SignerCertificateData {
			[Alias("common_name")]
			[ProtoBuf.ProtoMemberAttribute(1, Name="common_name")]
			[JsonProperty("common_name")]
			public string CommonName { get; set; } = DefaultValue.For<string>();
			
			[Alias("thumbprint")]
			[ProtoBuf.ProtoMemberAttribute(2, Name="thumbprint")]
			[JsonProperty("thumbprint")]
			public string Thumbprint { get; set; } = DefaultValue.For<string>();
		}
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[global::ProtoBuf.ProtoContractAttribute(Name="V1_Uem_Profile_ProvisioningProfileData")]
		public sealed class ProvisioningProfileData {
			[JsonIgnore]
			public global::System.DateTimeOffset? ExpiryDate {
				get {
					return ConvertUemLogicalType.FromSerializedIso8601(this.SerializedExpiryDate);
				}
				set {
					this.SerializedExpiryDate = ConvertUemLogicalType.ToSerializedIso8601(value);
				}
			}
			
			[JsonIgnore]
			public global::System.Guid ProfileUuid {
				get {
					return ( ConvertUemLogicalType.FromSerializedUuid(this.SerializedProfileUuid) ?? DefaultValue.For<global::System.Guid>());
				}
				set {
					this.SerializedProfileUuid = ( ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>());
				}
			}
			
			[Alias("display_name")]
			[ProtoBuf.ProtoMemberAttribute(1, Name="display_name")]
			[JsonProperty("display_name")]
			public string DisplayName { get; set; }
			
			[Alias("expiry_date")]
			[ProtoBuf.ProtoMemberAttribute(2, Name="expiry_date")]
			[JsonProperty("expiry_date")]
			public string SerializedExpiryDate { get; set; }
			
			[Alias("profile_uuid")]
			[ProtoBuf.ProtoMemberAttribute(3, Name="profile_uuid")]
			[JsonProperty("profile_uuid")]
			public string SerializedProfileUuid { get; set; } = DefaultValue.For<string>();
		}
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[global::ProtoBuf.ProtoContractAttribute(Name="V1_Uem_Profile_ProfileDeploymentStatusData")]
		public sealed class ProfileDeploymentStatusData {
			[Alias("status")]
			[ProtoBuf.ProtoMemberAttribute(1, Name="status")]
			[JsonProperty("status")]
			public string Status { get; set; }
			
			[Alias("version")]
			[ProtoBuf.ProtoMemberAttribute(2, Name="version")]
			[JsonProperty("version")]
			public string Version { get; set; }
			
			[Alias("last_modified_on")]
			[ProtoBuf.ProtoMemberAttribute(3, Name="last_modified_on")]
			[JsonProperty("last_modified_on")]
			public string LastModifiedOn { get; set; }
		}
	}
}
#pragma warning restore 1591
