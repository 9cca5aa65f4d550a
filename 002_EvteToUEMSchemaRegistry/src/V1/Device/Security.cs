using Avro;
using Avro.Generic;
using Avro.Specific;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.CodeDom.Compiler;
using EvteTo.UEM.SchemaRegistry.V1;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
	[Alias("device.security", SchemaUri="avro://device/security")]
	[ProtoContract(Name = @"V1_Device_Security")]
	public sealed class Security
	{
		[Alias("system")]
		[ProtoMember(1, Name = @"system")]
		[JsonProperty("system")]
		public V1.Device.Security.SystemData System { get; set; }

		[Alias("passcode")]
		[ProtoMember(2, Name = @"passcode")]
		[JsonProperty("passcode")]
		public V1.Device.Security.PasscodeData Passcode { get; set; }

		[Alias("disk_encryption")]
		[ProtoMember(3, Name = @"disk_encryption")]
		[JsonProperty("disk_encryption")]
		public V1.Device.Security.DiskEncryptionData DiskEncryption { get; set; }

		[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
		[ProtoContract(Name = @"V1_Device_Security_SystemData")]
		public sealed class SystemData
		{
			[Alias("is_firewall_enabled")]
			[ProtoMember(1, Name = @"is_firewall_enabled")]
			[JsonProperty("is_firewall_enabled")]
			public bool? IsFirewallEnabled { get; set; }

			[Alias("firewall_status")]
			[ProtoMember(2, Name = @"firewall_status")]
			[JsonProperty("firewall_status")]
			public V1.Device.Security.SystemData.SecurityComponentStateOptions? FirewallStatus { get; set; }

			[Alias("antivirus_status")]
			[ProtoMember(3, Name = @"antivirus_status")]
			[JsonProperty("antivirus_status")]
			public V1.Device.Security.SystemData.AntivirusStateOptions? AntivirusStatus { get; set; }

			[Alias("auto_update_status")]
			[ProtoMember(4, Name = @"auto_update_status")]
			[JsonProperty("auto_update_status")]
			public V1.Device.Security.SystemData.SecurityUpdateStateOptions? AutoUpdateStatus { get; set; }

			[Alias("is_enrolled_via_dep")]
			[ProtoMember(5, Name = @"is_enrolled_via_dep")]
			[JsonProperty("is_enrolled_via_dep")]
			public bool? IsEnrolledViaDep { get; set; }

			[Alias("tpm_chip")]
			[ProtoMember(6, Name = @"tpm_chip")]
			[JsonProperty("tpm_chip")]
			public bool? TpmChip { get; set; }

			[Alias("is_bootstrap_token_required_for_software_update")]
			[ProtoMember(7, Name = @"is_bootstrap_token_required_for_software_update")]
			[JsonProperty("is_bootstrap_token_required_for_software_update")]
			public bool? IsBootstrapTokenRequiredForSoftwareUpdate { get; set; }

			[Alias("is_bootstrap_token_required_for_kernel_extension_approval")]
			[ProtoMember(8, Name = @"is_bootstrap_token_required_for_kernel_extension_approval")]
			[JsonProperty("is_bootstrap_token_required_for_kernel_extension_approval")]
			public bool? IsBootstrapTokenRequiredForKernelExtensionApproval { get; set; }

			[Alias("bootstrap_token_allowed_for_authentication")]
			[ProtoMember(9, Name = @"bootstrap_token_allowed_for_authentication")]
			[JsonProperty("bootstrap_token_allowed_for_authentication")]
			public string BootstrapTokenAllowedForAuthentication { get; set; }

			[Alias("is_authenticated_root_volume_enabled")]
			[ProtoMember(10, Name = @"is_authenticated_root_volume_enabled")]
			[JsonProperty("is_authenticated_root_volume_enabled")]
			public bool? IsAuthenticatedRootVolumeEnabled { get; set; }

			[Alias("external_boot_level")]
			[ProtoMember(11, Name = @"external_boot_level")]
			[JsonProperty("external_boot_level")]
			public string ExternalBootLevel { get; set; }

			[Alias("is_activation_lock_manageable")]
			[ProtoMember(12, Name = @"is_activation_lock_manageable")]
			[JsonProperty("is_activation_lock_manageable")]
			public bool? IsActivationLockManageable { get; set; }

			[Alias("secure_boot_level")]
			[ProtoMember(13, Name = @"secure_boot_level")]
			[JsonProperty("secure_boot_level")]
			public string SecureBootLevel { get; set; }

			[Alias("is_user_approved_enrollment")]
			[ProtoMember(14, Name = @"is_user_approved_enrollment")]
			[JsonProperty("is_user_approved_enrollment")]
			public bool? IsUserApprovedEnrollment { get; set; }

			[Alias("admin_password_status")]
			[ProtoMember(15, Name = @"admin_password_status")]
			[JsonProperty("admin_password_status")]
			public string AdminPasswordStatus { get; set; }

			[Alias("keyboard_password_status")]
			[ProtoMember(16, Name = @"keyboard_password_status")]
			[JsonProperty("keyboard_password_status")]
			public string KeyboardPasswordStatus { get; set; }

			[Alias("power_on_password_status")]
			[ProtoMember(17, Name = @"power_on_password_status")]
			[JsonProperty("power_on_password_status")]
			public string PowerOnPasswordStatus { get; set; }

			[Alias("device_guard_status")]
			[ProtoMember(18, Name = @"device_guard_status")]
			[JsonProperty("device_guard_status")]
			public bool? DeviceGuardStatus { get; set; }

			[Alias("windows_security_information_sample_type")]
			[ProtoMember(19, Name = @"windows_security_information_sample_type")]
			[JsonProperty("windows_security_information_sample_type")]
			public V1.Device.Security.SystemData.WindowsSecurityInformationSampleTypeOptions? WindowsSecurityInformationSampleType { get; set; }

			[Alias("bios_attestation_status")]
			[ProtoMember(20, Name = @"bios_attestation_status")]
			[JsonProperty("bios_attestation_status")]
			public V1.Device.Security.SystemData.BiosAttestationStatusOptions? BiosAttestationStatus { get; set; }

			[Alias("time_machine_backup_status")]
			[ProtoMember(21, Name = @"time_machine_backup_status")]
			[JsonProperty("time_machine_backup_status")]
			public string TimeMachineBackupStatus { get; set; }

			[Alias("time_machine_backup_on")]
			[ProtoMember(22, Name = @"time_machine_backup_on")]
			[JsonProperty("time_machine_backup_on")]
			public string TimeMachineBackupOn { get; set; }

			[Alias("security_patch_date")]
			[ProtoMember(23, Name = @"security_patch_date")]
			[JsonProperty("security_patch_date")]
			public string SerializedSecurityPatchDate { get; set; }

			[Alias("is_security_patch_updated")]
			[ProtoMember(24, Name = @"is_security_patch_updated")]
			[JsonProperty("is_security_patch_updated")]
			public bool? IsSecurityPatchUpdated { get; set; }

			[JsonIgnoreAttribute]
			public DateTimeOffset? SecurityPatchDate
			{
				get
				{
					return ConvertUemLogicalType.FromSerializedIso8601(SerializedSecurityPatchDate);
				}
				set
				{
					SerializedSecurityPatchDate = ConvertUemLogicalType.ToSerializedIso8601(value);
				}
			}

			[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
			[ProtoContract(Name = @"V1_Device_Security_SystemData_AntivirusStateOptions")]
			[JsonConverter(typeof(StringEnumConverter))]
			public enum AntivirusStateOptions
			{
				GOOD,
				NOT_MONITORED,
				POOR,
				SNOOZE,
			}

			[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
			[ProtoContract(Name = @"V1_Device_Security_SystemData_BiosAttestationStatusOptions")]
			[JsonConverter(typeof(StringEnumConverter))]
			public enum BiosAttestationStatusOptions
			{
				VERIFICATION_UTILITY_NOT_INSTALLED,
				PASS,
				FAIL,
				NO_NETWORK_PRESENT,
				UTILITY_TAMPERED,
				TAMPERED,
				UNKNOWN_ERROR,
				INVALID_COMMAND_LINE_ARG,
				INSUFFICIENT_PRIVILEGES,
				INTERNAL_ERROR,
				SERVER_RESPONSE_ERROR,
				DRIVER_ERROR,
				INVALID_BIOS_DATA_ERROR,
				PRINT_HELP_SUCCESS,
				PLATFORM_NOT_SUPPORTED,
				SIGNED_RESPONSE_PROCESSING_ERROR,
				NONCE_VERIFICATION_FAILED,
				SIGNED_RESPONSE_FILE_NOT_FOUND,
				INVALID_PAYLOAD_SIGNATURE,
				EXITCODE_AND_PAYLOAD_MISMATCH,
				SIGNED_RESPONSE_PARSER_ERROR,
				SIGNED_RESPONSE_CERTIFICATE_ERROR,
				UNKNOWN,
				SIGNED_RESPONSE_CERTIFICATE_CHAIN_SERVICE_ERROR,
				SIGNED_RESPONSE_INVALID_CERTIFICATE_CHAIN,
				FAKE_BIOS_VERIFICATION_UTILITY_NOT_INSTALLED,
				FAKE_PASS,
				FAKE_FAIL,
				FAKE_NO_NETWORK_PRESENT,
				FAKE_UTILITY_TAMPERED,
				FAKE_TAMPERED,
				FAKE_UNKNOWN_ERROR,
				FAKE_INVALID_COMMAND_LINE_ARG,
				FAKE_INSUFFICIENT_PRIVILEGES,
				FAKE_INTERNAL_ERROR,
				FAKE_SERVER_RESPONSE_ERROR,
				FAKE_DRIVER_ERROR,
				FAKE_INVALID_BIOS_DATA_ERROR,
				FAKE_PRINT_HELP_SUCCESS,
				FAKE_PLATFORM_NOT_SUPPORTED,
				FAKE_SIGNED_RESPONSE_PROCESSING_ERROR,
				FAKE_NONCE_VERIFICATION_FAILED,
				FAKE_SIGNED_RESPONSE_FILE_NOT_FOUND,
				FAKE_INVALID_PAYLOAD__SIGNATURE,
				FAKE_EXIT_CODE_AND_PAYLOAD_MISMATCH,
				FAKE_SIGNED_RESPONSE_PARSE_ERROR,
				FAKE_SIGNED_RESPONSE_CERTIFICATE_ERROR,
				FAKE_UNKNOWN,
				FAKE_SIGNED_RESPONSE_CERTIFICATE_CHAIN_SERVICE_ERROR,
				FAKE_SIGNED_RESPONSE_INVALID_CERTIFICATE_CHAIN,
			}

			[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
			[ProtoContract(Name = @"V1_Device_Security_SystemData_SecurityComponentStateOptions")]
			[JsonConverter(typeof(StringEnumConverter))]
			public enum SecurityComponentStateOptions
			{
				GOOD,
				NOT_MONITORED,
				POOR,
				SNOOZE,
			}

			[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
			[ProtoContract(Name = @"V1_Device_Security_SystemData_SecurityUpdateStateOptions")]
			[JsonConverter(typeof(StringEnumConverter))]
			public enum SecurityUpdateStateOptions
			{
				GOOD,
				NOT_MONITORED,
				POOR,
				SNOOZE,
			}

			[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
			[ProtoContract(Name = @"V1_Device_Security_SystemData_WindowsSecurityInformationSampleTypeOptions")]
			[JsonConverter(typeof(StringEnumConverter))]
			public enum WindowsSecurityInformationSampleTypeOptions
			{
				FULL,
				BIOS_VERIFICATION_PARTIAL,
			}
		}

		[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
		[ProtoContract(Name = @"V1_Device_Security_PasscodeData")]
		public sealed class PasscodeData
		{
			[Alias("is_passcode_compliant")]
			[ProtoMember(1, Name = @"is_passcode_compliant")]
			[JsonProperty("is_passcode_compliant")]
			public bool? IsPasscodeCompliant { get; set; }

			[Alias("is_passcode_compliant_with_profiles")]
			[ProtoMember(2, Name = @"is_passcode_compliant_with_profiles")]
			[JsonProperty("is_passcode_compliant_with_profiles")]
			public bool? IsPasscodeCompliantWithProfiles { get; set; }

			[Alias("is_passcode_present")]
			[ProtoMember(3, Name = @"is_passcode_present")]
			[JsonProperty("is_passcode_present")]
			public bool? IsPasscodePresent { get; set; }

			[Alias("user_preferred_passcode_lock_grace_period")]
			[ProtoMember(4, Name = @"user_preferred_passcode_lock_grace_period")]
			[JsonProperty("user_preferred_passcode_lock_grace_period")]
			public int? UserPreferredPasscodeLockGracePeriod { get; set; }

			[Alias("enforced_passcode_lock_grace_period")]
			[ProtoMember(5, Name = @"enforced_passcode_lock_grace_period")]
			[JsonProperty("enforced_passcode_lock_grace_period")]
			public int? EnforcedPasscodeLockGracePeriod { get; set; }
		}

		[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
		[ProtoContract(Name = @"V1_Device_Security_DiskEncryptionData")]
		public sealed class DiskEncryptionData
		{
			[Alias("is_encrypted")]
			[ProtoMember(1, Name = @"is_encrypted")]
			[JsonProperty("is_encrypted")]
			public bool? IsEncrypted { get; set; }

			[Alias("enabled_users")]
			[ProtoMember(2, Name = @"enabled_users")]
			[JsonProperty("enabled_users")]
			public string EnabledUsers { get; set; }

			[Alias("status")]
			[ProtoMember(3, Name = @"status")]
			[JsonProperty("status")]
			public int? Status { get; set; }

			[Alias("percent_complete")]
			[ProtoMember(4, Name = @"percent_complete")]
			[JsonProperty("percent_complete")]
			public int? PercentComplete { get; set; }

			[Alias("recovery_key")]
			[ProtoMember(5, Name = @"recovery_key")]
			[JsonProperty("recovery_key")]
			public int? RecoveryKey { get; set; }

			[Alias("dell_ddpe_status")]
			[ProtoMember(6, Name = @"dell_ddpe_status")]
			[JsonProperty("dell_ddpe_status")]
			public V1.Device.Security.DiskEncryptionData.DellDdpeStatusOptions? DellDdpeStatus { get; set; }

			[Alias("system_drive_encrypted")]
			[ProtoMember(7, Name = @"system_drive_encrypted")]
			[JsonProperty("system_drive_encrypted")]
			public bool? SystemDriveEncrypted { get; set; }

			[Alias("encryption_status")]
			[ProtoMember(8, Name = @"encryption_status")]
			[JsonProperty("encryption_status")]
			public V1.Device.Security.DiskEncryptionData.BitlockerStatusOptions? EncryptionStatus { get; set; }

			[Alias("encryption_method")]
			[ProtoMember(9, Name = @"encryption_method")]
			[JsonProperty("encryption_method")]
			public V1.Device.Security.DiskEncryptionData.EncryptionMethodOptions? EncryptionMethod { get; set; }

			[Alias("any_drive_not_encrypted")]
			[ProtoMember(10, Name = @"any_drive_not_encrypted")]
			[JsonProperty("any_drive_not_encrypted")]
			public bool? AnyDriveNotEncrypted { get; set; }

			[Alias("recovery_key_present")]
			[ProtoMember(11, Name = @"recovery_key_present")]
			[JsonProperty("recovery_key_present")]
			public bool? RecoveryKeyPresent { get; set; }

			[Alias("bitlocker_drive_details")]
			[ProtoMember(12, Name = @"bitlocker_drive_details")]
			[JsonProperty("bitlocker_drive_details")]
			public List<V1.Device.Security.DiskEncryptionData.BitlockerDriveDetailData> BitlockerDriveDetails { get; set; }

			[Alias("hardware_encryption_capabilites")]
			[ProtoMember(13, Name = @"hardware_encryption_capabilites")]
			[JsonProperty("hardware_encryption_capabilites")]
			public int? HardwareEncryptionCapabilites { get; set; }

			[Alias("has_fde_institutional_recovery_key")]
			[ProtoMember(14, Name = @"has_fde_institutional_recovery_key")]
			[JsonProperty("has_fde_institutional_recovery_key")]
			public bool? HasFdeInstitutionalRecoveryKey { get; set; }

			[Alias("has_fde_personal_recovery_key")]
			[ProtoMember(15, Name = @"has_fde_personal_recovery_key")]
			[JsonProperty("has_fde_personal_recovery_key")]
			public int? HasFdePersonalRecoveryKey { get; set; }

			[Alias("personal_recovery_key_device_key")]
			[ProtoMember(16, Name = @"personal_recovery_key_device_key")]
			[JsonProperty("personal_recovery_key_device_key")]
			public string PersonalRecoveryKeyDeviceKey { get; set; }

			[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
			[ProtoContract(Name = @"V1_Device_Security_DiskEncryptionData_BitlockerDriveDetailData")]
			public sealed class BitlockerDriveDetailData
			{
				[Alias("volume_identifier")]
				[ProtoMember(1, Name = @"volume_identifier")]
				[JsonProperty("volume_identifier")]
				public string VolumeIdentifier { get; set; }

				[Alias("drive_letter")]
				[ProtoMember(2, Name = @"drive_letter")]
				[JsonProperty("drive_letter")]
				public string DriveLetter { get; set; }

				[Alias("volume_name")]
				[ProtoMember(3, Name = @"volume_name")]
				[JsonProperty("volume_name")]
				public string VolumeName { get; set; }

				[Alias("volume_type")]
				[ProtoMember(4, Name = @"volume_type")]
				[JsonProperty("volume_type")]
				public V1.Device.Security.DiskEncryptionData.BitlockerDriveDetailData.VolumeTypeOptions? VolumeType { get; set; }

				[Alias("size_in_bytes")]
				[ProtoMember(5, Name = @"size_in_bytes")]
				[JsonProperty("size_in_bytes")]
				public long? SizeInBytes { get; set; }

				[Alias("bitlocker_version")]
				[ProtoMember(6, Name = @"bitlocker_version")]
				[JsonProperty("bitlocker_version")]
				public long? BitlockerVersion { get; set; }

				[Alias("profile_uuid")]
				[ProtoMember(7, Name = @"profile_uuid")]
				[JsonProperty("profile_uuid")]
				public string SerializedProfileUuid { get; set; } = DefaultValue.For<string>();


				[JsonIgnoreAttribute]
				public Guid ProfileUuid
				{
					get
					{
						return ConvertUemLogicalType.FromSerializedUuid(SerializedProfileUuid) ?? DefaultValue.For<Guid>();
					}
					set
					{
						SerializedProfileUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
					}
				}

				[Alias("bitlocker_dell_ddpe_status")]
				[ProtoMember(8, Name = @"bitlocker_dell_ddpe_status")]
				[JsonProperty("bitlocker_dell_ddpe_status")]
				public V1.Device.Security.DiskEncryptionData.BitlockerDriveDetailData.BitlockerDellDdpeStatusOptions? BitlockerDellDdpeStatus { get; set; }

				[Alias("identification_field")]
				[ProtoMember(9, Name = @"identification_field")]
				[JsonProperty("identification_field")]
				public string IdentificationField { get; set; }

				[Alias("is_active")]
				[ProtoMember(10, Name = @"is_active")]
				[JsonProperty("is_active")]
				public bool? IsActive { get; set; }

				[Alias("lock_status")]
				[ProtoMember(11, Name = @"lock_status")]
				[JsonProperty("lock_status")]
				public bool? LockStatus { get; set; }

				[Alias("reboots_remaining")]
				[ProtoMember(12, Name = @"reboots_remaining")]
				[JsonProperty("reboots_remaining")]
				public int? RebootsRemaining { get; set; }

				[Alias("percentage_encrypted")]
				[ProtoMember(13, Name = @"percentage_encrypted")]
				[JsonProperty("percentage_encrypted")]
				public byte[] PercentageEncrypted { get; set; }

				[Alias("profile_unique_key")]
				[ProtoMember(14, Name = @"profile_unique_key")]
				[JsonProperty("profile_unique_key")]
				public string ProfileUniqueKey { get; set; }

				[Alias("protection_status")]
				[ProtoMember(15, Name = @"protection_status")]
				[JsonProperty("protection_status")]
				public bool? ProtectionStatus { get; set; }

				[Alias("suspended_status")]
				[ProtoMember(16, Name = @"suspended_status")]
				[JsonProperty("suspended_status")]
				public V1.Device.Security.DiskEncryptionData.BitlockerDriveDetailData.SuspendedStatusOptions? SuspendedStatus { get; set; }

				[Alias("key_protectors")]
				[ProtoMember(17, Name = @"key_protectors")]
				[JsonProperty("key_protectors")]
				public List<V1.Device.Security.DiskEncryptionData.BitlockerDriveDetailData.KeyProtectorsData> KeyProtectors { get; set; }

				[Alias("bitlocker_encryption_method")]
				[ProtoMember(18, Name = @"bitlocker_encryption_method")]
				[JsonProperty("bitlocker_encryption_method")]
				public V1.Device.Security.DiskEncryptionData.BitlockerDriveDetailData.BitlockerEncryptionMethodOptions? BitlockerEncryptionMethod { get; set; }

				[Alias("conversion_status")]
				[ProtoMember(19, Name = @"conversion_status")]
				[JsonProperty("conversion_status")]
				public V1.Device.Security.DiskEncryptionData.BitlockerDriveDetailData.ConversionStatusOptions? ConversionStatus { get; set; }

				[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
				[ProtoContract(Name = @"V1_Device_Security_DiskEncryptionData_BitlockerDriveDetailData_KeyProtectorsData")]
				public sealed class KeyProtectorsData
				{
					[Alias("key_protector_id")]
					[ProtoMember(1, Name = @"key_protector_id")]
					[JsonProperty("key_protector_id")]
					public string KeyProtectorId { get; set; }

					[Alias("key_protector_type")]
					[ProtoMember(2, Name = @"key_protector_type")]
					[JsonProperty("key_protector_type")]
					public V1.Device.Security.DiskEncryptionData.BitlockerDriveDetailData.KeyProtectorsData.KeyProtectorTypeOptions? KeyProtectorType { get; set; }

					[Alias("recovery_key")]
					[ProtoMember(3, Name = @"recovery_key")]
					[JsonProperty("recovery_key")]
					public string RecoveryKey { get; set; }

					[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
					[ProtoContract(Name = @"V1_Device_Security_DiskEncryptionData_BitlockerDriveDetailData_KeyProtectorsData_KeyProtectorTypeOptions")]
					[JsonConverter(typeof(StringEnumConverter))]
					public enum KeyProtectorTypeOptions
					{
						NUMERICAL_PASSWORD,
						TPM,
					}
				}

				[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
				[ProtoContract(Name = @"V1_Device_Security_DiskEncryptionData_BitlockerDriveDetailData_BitlockerDellDdpeStatusOptions")]
				[JsonConverter(typeof(StringEnumConverter))]
				public enum BitlockerDellDdpeStatusOptions
				{
					UNKNOWN,
					ENABLED,
					DISABLED,
				}

				[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
				[ProtoContract(Name = @"V1_Device_Security_DiskEncryptionData_BitlockerDriveDetailData_BitlockerEncryptionMethodOptions")]
				[JsonConverter(typeof(StringEnumConverter))]
				public enum BitlockerEncryptionMethodOptions
				{
					UNKNOWN,
					AES_CBC128_BIT,
					AES_CBC256_BIT,
					XTS_AES128_BIT,
					XTS_AES256_BIT,
				}

				[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
				[ProtoContract(Name = @"V1_Device_Security_DiskEncryptionData_BitlockerDriveDetailData_ConversionStatusOptions")]
				[JsonConverter(typeof(StringEnumConverter))]
				public enum ConversionStatusOptions
				{
					ENCRYPTION_IN_PROGRESS,
					USED_SPACE_ONLY_ENCRYPTED,
					FULLY_ENCRYPTED,
					FULLY_DECRYPTED,
					DECRYPTION_IN_PROGRESS,
				}

				[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
				[ProtoContract(Name = @"V1_Device_Security_DiskEncryptionData_BitlockerDriveDetailData_SuspendedStatusOptions")]
				[JsonConverter(typeof(StringEnumConverter))]
				public enum SuspendedStatusOptions
				{
					NOT_SUSPENDED,
					SUSPENDED,
					SUSPENDED_SCHEDULED,
				}

				[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
				[ProtoContract(Name = @"V1_Device_Security_DiskEncryptionData_BitlockerDriveDetailData_VolumeTypeOptions")]
				[JsonConverter(typeof(StringEnumConverter))]
				public enum VolumeTypeOptions
				{
					OPERATING_SYSTEM,
					DATA,
				}
			}

			[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
			[ProtoContract(Name = @"V1_Device_Security_DiskEncryptionData_BitlockerStatusOptions")]
			[JsonConverter(typeof(StringEnumConverter))]
			public enum BitlockerStatusOptions
			{
				UNKNOWN,
				NOT_ENCRYPTED,
				ENCRYPTION_IN_PROGRESS,
				ENCRYPTED,
				ENCRYPTED_PARTIALLY_PROTECTED,
				SUSPENDED,
				SUSPENDED_SCHEDULED,
				DECRYPTION_IN_PROGRESS,
			}

			[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
			[ProtoContract(Name = @"V1_Device_Security_DiskEncryptionData_DellDdpeStatusOptions")]
			[JsonConverter(typeof(StringEnumConverter))]
			public enum DellDdpeStatusOptions
			{
				UNKNOWN,
				ENABLED,
				DISABLED,
			}

			[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator","1.0.8012.24")]
			[ProtoContract(Name = @"V1_Device_Security_DiskEncryptionData_EncryptionMethodOptions")]
			[JsonConverter(typeof(StringEnumConverter))]
			public enum EncryptionMethodOptions
			{
				UNKNOWN,
				AES_CBC128_BIT,
				AES_CBC256_BIT,
				XTS_AES128_BIT,
				XTS_AES256_BIT,
			}
		}
	}
}
