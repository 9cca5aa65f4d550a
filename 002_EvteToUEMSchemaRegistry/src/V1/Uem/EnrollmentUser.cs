using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Resources;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Avro;
using Avro.Specific;

using ProtoBuf;

using EvteTo.UEM.SchemaRegistry;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem
{
	[ProtoContract(Name = "V1_Uem_EnrollmentUser")]
	[Alias("uem.enrollment_user", SchemaUri = "avro://uem/enrollment_user")]
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	public sealed class EnrollmentUser
	{
		#region Serialized properties

		[Alias("uuid")]
		[JsonProperty("uuid")]
		[ProtoMember(1, Name = "uuid")]
		public string SerializedUuid { get; set; } = DefaultValue.For<string>();

		[Alias("tenant_uuid")]
		[JsonProperty("tenant_uuid")]
		[ProtoMember(2, Name = "tenant_uuid")]
		public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

		[Alias("organization_group_uuid")]
		[JsonProperty("organization_group_uuid")]
		[ProtoMember(3, Name = "organization_group_uuid")]
		public string SerializedOrganizationGroupUuid { get; set; } = DefaultValue.For<string>();

		[Alias("parent_organization_group_uuids")]
		[JsonProperty("parent_organization_group_uuids")]
		[ProtoMember(4, Name = "parent_organization_group_uuids")]
		public List<string> ParentOrganizationGroupUuids { get; set; } = new List<string>();

		[Alias("enrollment_organization_group_uuid")]
		[JsonProperty("enrollment_organization_group_uuid")]
		[ProtoMember(5, Name = "enrollment_organization_group_uuid")]
		public string SerializedEnrollmentOrganizationGroupUuid { get; set; } = DefaultValue.For<string>();

		[Alias("user_name")]
		[JsonProperty("user_name")]
		[ProtoMember(6, Name = "user_name")]
		public string UserName { get; set; } = DefaultValue.For<string>();

		[Alias("source_type")]
		[JsonProperty("source_type")]
		[ProtoMember(7, Name = "source_type")]
		public SourceTypeOptions SourceType { get; set; } = DefaultValue.For<SourceTypeOptions>();

		[Alias("custom_attributes")]
		[JsonProperty("custom_attributes")]
		[ProtoMember(8, Name = "custom_attributes")]
		public Dictionary<string, string> CustomAttributes { get; set; } = new Dictionary<string, string>();

		[Alias("data_protection_status")]
		[JsonProperty("data_protection_status")]
		[ProtoMember(9, Name = "data_protection_status")]
		public DataProtectionStatusDetails DataProtectionStatus { get; set; } = DefaultValue.For<DataProtectionStatusDetails>();

		[Alias("user_group_uuids")]
		[JsonProperty("user_group_uuids")]
		[ProtoMember(10, Name = "user_group_uuids")]
		public List<string> UserGroupUuids { get; set; }

		[Alias("last_login")]
		[JsonProperty("last_login")]
		[ProtoMember(11, Name = "last_login")]
		public string SerializedLastLogin { get; set; }

		[Alias("expiration_date")]
		[JsonProperty("expiration_date")]
		[ProtoMember(12, Name = "expiration_date")]
		public string SerializedExpirationDate { get; set; }

		[Alias("is_active")]
		[JsonProperty("is_active")]
		[ProtoMember(13, Name = "is_active")]
		public bool? IsActive { get; set; }

		[Alias("email_user_name")]
		[JsonProperty("email_user_name")]
		[ProtoMember(14, Name = "email_user_name")]
		public string EmailUserName { get; set; }

		[Alias("email_address")]
		[JsonProperty("email_address")]
		[ProtoMember(15, Name = "email_address")]
		public string EmailAddress { get; set; }

		[Alias("first_name")]
		[JsonProperty("first_name")]
		[ProtoMember(16, Name = "first_name")]
		public string FirstName { get; set; }

		[Alias("middle_name")]
		[JsonProperty("middle_name")]
		[ProtoMember(17, Name = "middle_name")]
		public string MiddleName { get; set; }

		[Alias("last_name")]
		[JsonProperty("last_name")]
		[ProtoMember(18, Name = "last_name")]
		public string LastName { get; set; }

		[Alias("phone_number")]
		[JsonProperty("phone_number")]
		[ProtoMember(19, Name = "phone_number")]
		public string PhoneNumber { get; set; }

		[Alias("full_name")]
		[JsonProperty("full_name")]
		[ProtoMember(20, Name = "full_name")]
		public string FullName { get; set; }

		[Alias("employee_identifier")]
		[JsonProperty("employee_identifier")]
		[ProtoMember(21, Name = "employee_identifier")]
		public string EmployeeIdentifier { get; set; }

		[Alias("cost_center")]
		[JsonProperty("cost_center")]
		[ProtoMember(22, Name = "cost_center")]
		public string CostCenter { get; set; }

		[Alias("require_password_change")]
		[JsonProperty("require_password_change")]
		[ProtoMember(23, Name = "require_password_change")]
		public bool? RequirePasswordChange { get; set; }

		[Alias("domain")]
		[JsonProperty("domain")]
		[ProtoMember(24, Name = "domain")]
		public string Domain { get; set; }

		[Alias("user_principal_name")]
		[JsonProperty("user_principal_name")]
		[ProtoMember(25, Name = "user_principal_name")]
		public string UserPrincipalName { get; set; }

		[Alias("display_name")]
		[JsonProperty("display_name")]
		[ProtoMember(26, Name = "display_name")]
		public string DisplayName { get; set; }

		[Alias("department")]
		[JsonProperty("department")]
		[ProtoMember(27, Name = "department")]
		public string Department { get; set; }

		[Alias("mobile_number")]
		[JsonProperty("mobile_number")]
		[ProtoMember(28, Name = "mobile_number")]
		public string MobileNumber { get; set; }

		[Alias("distinguished_name")]
		[JsonProperty("distinguished_name")]
		[ProtoMember(29, Name = "distinguished_name")]
		public string DistinguishedName { get; set; }

		[Alias("manager_distinguished_name")]
		[JsonProperty("manager_distinguished_name")]
		[ProtoMember(30, Name = "manager_distinguished_name")]
		public string ManagerDistinguishedName { get; set; }

		[Alias("managed_apple_id")]
		[JsonProperty("managed_apple_id")]
		[ProtoMember(31, Name = "managed_apple_id")]
		public string ManagedAppleId { get; set; }

		[Alias("external_id")]
		[JsonProperty("external_id")]
		[ProtoMember(32, Name = "external_id")]
		public string ExternalId { get; set; }

		[Alias("last_message_sent")]
		[JsonProperty("last_message_sent")]
		[ProtoMember(33, Name = "last_message_sent")]
		public string SerializedLastMessageSent { get; set; }

		#endregion

		#region Public members

		[JsonIgnore]
		public Guid Uuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedUuid) ?? DefaultValue.For<Guid>();
			set => SerializedUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}

		[JsonIgnore]
		public Guid TenantUuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedTenantUuid) ?? DefaultValue.For<Guid>();
			set => SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}

		[JsonIgnore]
		public Guid OrganizationGroupUuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedOrganizationGroupUuid) ?? DefaultValue.For<Guid>();
			set => SerializedOrganizationGroupUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}

		[JsonIgnore]
		public Guid EnrollmentOrganizationGroupUuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedEnrollmentOrganizationGroupUuid) ?? DefaultValue.For<Guid>();
			set => SerializedEnrollmentOrganizationGroupUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}

		[JsonIgnore]
		public DateTimeOffset? LastLogin
		{
			get => ConvertUemLogicalType.FromSerializedIso8601(SerializedLastLogin);
			set => SerializedLastLogin = ConvertUemLogicalType.ToSerializedIso8601(value);
		}

		[JsonIgnore]
		public DateTimeOffset? ExpirationDate
		{
			get => ConvertUemLogicalType.FromSerializedIso8601(SerializedExpirationDate);
			set => SerializedExpirationDate = ConvertUemLogicalType.ToSerializedIso8601(value);
		}

		[JsonIgnore]
		public DateTimeOffset? LastMessageSent
		{
			get => ConvertUemLogicalType.FromSerializedIso8601(SerializedLastMessageSent);
			set => SerializedLastMessageSent = ConvertUemLogicalType.ToSerializedIso8601(value);
		}

		#endregion

		#region ProtoContract EnrollmentUser.DataProtectionStatusDetails

		[ProtoContract(Name = "V1_Uem_EnrollmentUser_DataProtectionStatusDetails")]
		[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		public sealed class DataProtectionStatusDetails
		{
			#region Serialized properties

			[Alias("is_first_name_private")]
			[JsonProperty("is_first_name_private")]
			[ProtoMember(1, Name = "is_first_name_private")]
			public bool IsFirstNamePrivate { get; set; }

			[Alias("is_last_name_private")]
			[JsonProperty("is_last_name_private")]
			[ProtoMember(2, Name = "is_last_name_private")]
			public bool IsLastNamePrivate { get; set; }

			[Alias("is_phone_number_private")]
			[JsonProperty("is_phone_number_private")]
			[ProtoMember(3, Name = "is_phone_number_private")]
			public bool IsPhoneNumberPrivate { get; set; }

			[Alias("is_email_accounts_private")]
			[JsonProperty("is_email_accounts_private")]
			[ProtoMember(4, Name = "is_email_accounts_private")]
			public bool IsEmailAccountsPrivate { get; set; }

			[Alias("is_username_private")]
			[JsonProperty("is_username_private")]
			[ProtoMember(5, Name = "is_username_private")]
			public bool IsUsernamePrivate { get; set; }

			[Alias("is_display_name_private")]
			[JsonProperty("is_display_name_private")]
			[ProtoMember(6, Name = "is_display_name_private")]
			public bool IsDisplayNamePrivate { get; set; }

			[Alias("is_full_name_private")]
			[JsonProperty("is_full_name_private")]
			[ProtoMember(7, Name = "is_full_name_private")]
			public bool IsFullNamePrivate { get; set; }

			[Alias("is_first_name_encrypted")]
			[JsonProperty("is_first_name_encrypted")]
			[ProtoMember(8, Name = "is_first_name_encrypted")]
			public bool IsFirstNameEncrypted { get; set; }

			[Alias("is_last_name_encrypted")]
			[JsonProperty("is_last_name_encrypted")]
			[ProtoMember(9, Name = "is_last_name_encrypted")]
			public bool IsLastNameEncrypted { get; set; }

			[Alias("is_phone_number_encrypted")]
			[JsonProperty("is_phone_number_encrypted")]
			[ProtoMember(10, Name = "is_phone_number_encrypted")]
			public bool IsPhoneNumberEncrypted { get; set; }

			[Alias("is_email_accounts_encrypted")]
			[JsonProperty("is_email_accounts_encrypted")]
			[ProtoMember(11, Name = "is_email_accounts_encrypted")]
			public bool IsEmailAccountsEncrypted { get; set; }

			[Alias("is_username_encrypted")]
			[JsonProperty("is_username_encrypted")]
			[ProtoMember(12, Name = "is_username_encrypted")]
			public bool IsUsernameEncrypted { get; set; }

			[Alias("is_display_name_encrypted")]
			[JsonProperty("is_display_name_encrypted")]
			[ProtoMember(13, Name = "is_display_name_encrypted")]
			public bool IsDisplayNameEncrypted { get; set; }

			[Alias("is_full_name_encrypted")]
			[JsonProperty("is_full_name_encrypted")]
			[ProtoMember(14, Name = "is_full_name_encrypted")]
			public bool IsFullNameEncrypted { get; set; }

			#endregion
		}

		#endregion

		#region ProtoContract EnrollmentUser.SourceTypeOptions

		[ProtoContract(Name = "V1_Uem_EnrollmentUser_SourceTypeOptions")]
		[JsonConverter(typeof(StringEnumConverter))]
		[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		public enum SourceTypeOptions
		{
			UNINITIALIZED,

			DIRECTORY,

			BASIC,

			AUTHENTICATION_PROXY,

			TOKEN_ONLY,

			SAML,

			EXTERNAL,

			VIDM,
		}

		#endregion
	}
}
