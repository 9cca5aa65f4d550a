using System;
using System.Collections.Immutable;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    /// <summary>
    /// Represents the schema 'V1.Device_System'
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [Alias("device.system", SchemaUri = "avro://device/system")]
    [ProtoBuf.ProtoContract(Name = "V1_Device_System")]
    public sealed class System
    {
        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("operating_system_name")]
        [ProtoBuf.ProtoMember(1, Name = "operating_system_name")]
        [Newtonsoft.Json.JsonProperty("operating_system_name")]
        public global::System.String OperatingSystemName { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("operating_system_platform_name")]
        [ProtoBuf.ProtoMember(2, Name = "operating_system_platform_name")]
        [Newtonsoft.Json.JsonProperty("operating_system_platform_name")]
        public global::System.String OperatingSystemPlatformName { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("os_version_major")]
        [ProtoBuf.ProtoMember(3, Name = "os_version_major")]
        [Newtonsoft.Json.JsonProperty("os_version_major")]
        public global::System.Int32? OsVersionMajor { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("os_version_minor")]
        [ProtoBuf.ProtoMember(4, Name = "os_version_minor")]
        [Newtonsoft.Json.JsonProperty("os_version_minor")]
        public global::System.Int32? OsVersionMinor { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("os_version_build")]
        [ProtoBuf.ProtoMember(5, Name = "os_version_build")]
        [Newtonsoft.Json.JsonProperty("os_version_build")]
        public global::System.Int32? OsVersionBuild { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("processor_architecture")]
        [ProtoBuf.ProtoMember(6, Name = "processor_architecture")]
        [Newtonsoft.Json.JsonProperty("processor_architecture")]
        public global::System.String ProcessorArchitecture { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("activation_lock_bypass_code")]
        [ProtoBuf.ProtoMember(7, Name = "activation_lock_bypass_code")]
        [Newtonsoft.Json.JsonProperty("activation_lock_bypass_code")]
        public global::System.String ActivationLockBypassCode { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("external_boot_level")]
        [ProtoBuf.ProtoMember(8, Name = "external_boot_level")]
        [Newtonsoft.Json.JsonProperty("external_boot_level")]
        public global::System.String ExternalBootLevel { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("computer_identifier")]
        [ProtoBuf.ProtoMember(9, Name = "computer_identifier")]
        [Newtonsoft.Json.JsonProperty("computer_identifier")]
        public global::System.String ComputerIdentifier { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("computer_name")]
        [ProtoBuf.ProtoMember(10, Name = "computer_name")]
        [Newtonsoft.Json.JsonProperty("computer_name")]
        public global::System.String ComputerName { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("processor_name")]
        [ProtoBuf.ProtoMember(11, Name = "processor_name")]
        [Newtonsoft.Json.JsonProperty("processor_name")]
        public global::System.String ProcessorName { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("boot_mode")]
        [ProtoBuf.ProtoMember(12, Name = "boot_mode")]
        [Newtonsoft.Json.JsonProperty("boot_mode")]
        public BootModeOptions? BootMode { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_cellular_radio_enabled")]
        [ProtoBuf.ProtoMember(13, Name = "is_cellular_radio_enabled")]
        [Newtonsoft.Json.JsonProperty("is_cellular_radio_enabled")]
        public global::System.Boolean? IsCellularRadioEnabled { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("first_power_on_date")]
        [ProtoBuf.ProtoMember(14, Name = "first_power_on_date")]
        [Newtonsoft.Json.JsonProperty("first_power_on_date")]
        public global::System.String SerializedFirstPowerOnDate { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("manufacture_date")]
        [ProtoBuf.ProtoMember(15, Name = "manufacture_date")]
        [Newtonsoft.Json.JsonProperty("manufacture_date")]
        public global::System.String SerializedManufactureDate { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("model")]
        [ProtoBuf.ProtoMember(16, Name = "model")]
        [Newtonsoft.Json.JsonProperty("model")]
        public global::System.String Model { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("usb_boot_support")]
        [ProtoBuf.ProtoMember(17, Name = "usb_boot_support")]
        [Newtonsoft.Json.JsonProperty("usb_boot_support")]
        public global::System.Boolean? UsbBootSupport { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("warranty_end_date")]
        [ProtoBuf.ProtoMember(18, Name = "warranty_end_date")]
        [Newtonsoft.Json.JsonProperty("warranty_end_date")]
        public global::System.String SerializedWarrantyEndDate { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("warranty_purchase_country")]
        [ProtoBuf.ProtoMember(19, Name = "warranty_purchase_country")]
        [Newtonsoft.Json.JsonProperty("warranty_purchase_country")]
        public global::System.String WarrantyPurchaseCountry { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("warranty_status")]
        [ProtoBuf.ProtoMember(20, Name = "warranty_status")]
        [Newtonsoft.Json.JsonProperty("warranty_status")]
        public global::System.String WarrantyStatus { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("capabilites")]
        [ProtoBuf.ProtoMember(21, Name = "capabilites")]
        [Newtonsoft.Json.JsonProperty("capabilites")]
        public global::System.Byte[] Capabilites { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("enterprise_api_version")]
        [ProtoBuf.ProtoMember(22, Name = "enterprise_api_version")]
        [Newtonsoft.Json.JsonProperty("enterprise_api_version")]
        public global::System.Int32? EnterpriseApiVersion { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("enterprise_version_description")]
        [ProtoBuf.ProtoMember(23, Name = "enterprise_version_description")]
        [Newtonsoft.Json.JsonProperty("enterprise_version_description")]
        public global::System.String EnterpriseVersionDescription { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("enterprise_brand_name")]
        [ProtoBuf.ProtoMember(24, Name = "enterprise_brand_name")]
        [Newtonsoft.Json.JsonProperty("enterprise_brand_name")]
        public global::System.String EnterpriseBrandName { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("enterprise_version")]
        [ProtoBuf.ProtoMember(25, Name = "enterprise_version")]
        [Newtonsoft.Json.JsonProperty("enterprise_version")]
        public global::System.String SerializedEnterpriseVersion { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("manufacturer_identifier")]
        [ProtoBuf.ProtoMember(26, Name = "manufacturer_identifier")]
        [Newtonsoft.Json.JsonProperty("manufacturer_identifier")]
        public global::System.Int32? ManufacturerIdentifier { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("manufacturer_name")]
        [ProtoBuf.ProtoMember(27, Name = "manufacturer_name")]
        [Newtonsoft.Json.JsonProperty("manufacturer_name")]
        public global::System.String ManufacturerName { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("integrity_protection_enabled")]
        [ProtoBuf.ProtoMember(28, Name = "integrity_protection_enabled")]
        [Newtonsoft.Json.JsonProperty("integrity_protection_enabled")]
        public global::System.Int32? IntegrityProtectionEnabled { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("asset_tag")]
        [ProtoBuf.ProtoMember(29, Name = "asset_tag")]
        [Newtonsoft.Json.JsonProperty("asset_tag")]
        public global::System.String AssetTag { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("cellular_technology")]
        [ProtoBuf.ProtoMember(30, Name = "cellular_technology")]
        [Newtonsoft.Json.JsonProperty("cellular_technology")]
        public CellularTechnologyOptions? CellularTechnology { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("oem_info")]
        [ProtoBuf.ProtoMember(31, Name = "oem_info")]
        [Newtonsoft.Json.JsonProperty("oem_info")]
        public global::System.String OemInfo { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("platform_type")]
        [ProtoBuf.ProtoMember(32, Name = "platform_type")]
        [Newtonsoft.Json.JsonProperty("platform_type")]
        public global::System.String PlatformType { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("device_compromised")]
        [ProtoBuf.ProtoMember(33, Name = "device_compromised")]
        [Newtonsoft.Json.JsonProperty("device_compromised")]
        public global::System.Boolean? DeviceCompromised { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("device_name")]
        [ProtoBuf.ProtoMember(34, Name = "device_name")]
        [Newtonsoft.Json.JsonProperty("device_name")]
        public global::System.String DeviceName { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("secure_boot")]
        [ProtoBuf.ProtoMember(35, Name = "secure_boot")]
        [Newtonsoft.Json.JsonProperty("secure_boot")]
        public global::System.Boolean? SecureBoot { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_security_patch_update")]
        [ProtoBuf.ProtoMember(36, Name = "is_security_patch_update")]
        [Newtonsoft.Json.JsonProperty("is_security_patch_update")]
        public global::System.Boolean? IsSecurityPatchUpdate { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_smart_reporting_enabled")]
        [ProtoBuf.ProtoMember(37, Name = "is_smart_reporting_enabled")]
        [Newtonsoft.Json.JsonProperty("is_smart_reporting_enabled")]
        public global::System.Boolean? IsSmartReportingEnabled { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("modem_firmware_version")]
        [ProtoBuf.ProtoMember(38, Name = "modem_firmware_version")]
        [Newtonsoft.Json.JsonProperty("modem_firmware_version")]
        public global::System.Boolean? ModemFirmwareVersion { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("security_patch_date")]
        [ProtoBuf.ProtoMember(39, Name = "security_patch_date")]
        [Newtonsoft.Json.JsonProperty("security_patch_date")]
        public global::System.String SerializedSecurityPatchDate { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("system_update_received_time")]
        [ProtoBuf.ProtoMember(40, Name = "system_update_received_time")]
        [Newtonsoft.Json.JsonProperty("system_update_received_time")]
        public global::System.String SerializedSystemUpdateReceivedTime { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("display_model")]
        [ProtoBuf.ProtoMember(41, Name = "display_model")]
        [Newtonsoft.Json.JsonProperty("display_model")]
        public global::System.String DisplayModel { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("battery_level")]
        [ProtoBuf.ProtoMember(42, Name = "battery_level")]
        [Newtonsoft.Json.JsonProperty("battery_level")]
        public global::System.String BatteryLevel { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("eas_device_identifier")]
        [ProtoBuf.ProtoMember(43, Name = "eas_device_identifier")]
        [Newtonsoft.Json.JsonProperty("eas_device_identifier")]
        public global::System.String EasDeviceIdentifier { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("host_name")]
        [ProtoBuf.ProtoMember(44, Name = "host_name")]
        [Newtonsoft.Json.JsonProperty("host_name")]
        public global::System.String HostName { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_activation_lock_enabled")]
        [ProtoBuf.ProtoMember(45, Name = "is_activation_lock_enabled")]
        [Newtonsoft.Json.JsonProperty("is_activation_lock_enabled")]
        public global::System.Boolean? IsActivationLockEnabled { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_cloud_backup_enabled")]
        [ProtoBuf.ProtoMember(46, Name = "is_cloud_backup_enabled")]
        [Newtonsoft.Json.JsonProperty("is_cloud_backup_enabled")]
        public global::System.Boolean? IsCloudBackupEnabled { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_device_locator_service_enabled")]
        [ProtoBuf.ProtoMember(47, Name = "is_device_locator_service_enabled")]
        [Newtonsoft.Json.JsonProperty("is_device_locator_service_enabled")]
        public global::System.Boolean? IsDeviceLocatorServiceEnabled { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_device_dnd_enabled")]
        [ProtoBuf.ProtoMember(48, Name = "is_device_dnd_enabled")]
        [Newtonsoft.Json.JsonProperty("is_device_dnd_enabled")]
        public global::System.Boolean? IsDeviceDndEnabled { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_do_not_disturb_in_effect")]
        [ProtoBuf.ProtoMember(49, Name = "is_do_not_disturb_in_effect")]
        [Newtonsoft.Json.JsonProperty("is_do_not_disturb_in_effect")]
        public global::System.Boolean? IsDoNotDisturbInEffect { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_network_tethered")]
        [ProtoBuf.ProtoMember(50, Name = "is_network_tethered")]
        [Newtonsoft.Json.JsonProperty("is_network_tethered")]
        public global::System.Boolean? IsNetworkTethered { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("network_server_mode_enabled")]
        [ProtoBuf.ProtoMember(51, Name = "network_server_mode_enabled")]
        [Newtonsoft.Json.JsonProperty("network_server_mode_enabled")]
        public global::System.Boolean? NetworkServerModeEnabled { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("last_cloud_backup_date")]
        [ProtoBuf.ProtoMember(52, Name = "last_cloud_backup_date")]
        [Newtonsoft.Json.JsonProperty("last_cloud_backup_date")]
        public global::System.String SerializedLastCloudBackupDate { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("last_reboot_time")]
        [ProtoBuf.ProtoMember(53, Name = "last_reboot_time")]
        [Newtonsoft.Json.JsonProperty("last_reboot_time")]
        public global::System.String SerializedLastRebootTime { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("local_host_name")]
        [ProtoBuf.ProtoMember(54, Name = "local_host_name")]
        [Newtonsoft.Json.JsonProperty("local_host_name")]
        public global::System.String LocalHostName { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("apple_tv_device_id")]
        [ProtoBuf.ProtoMember(55, Name = "apple_tv_device_id")]
        [Newtonsoft.Json.JsonProperty("apple_tv_device_id")]
        public global::System.Int32? AppleTvDeviceId { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("dep_admin_account_identifier")]
        [ProtoBuf.ProtoMember(56, Name = "dep_admin_account_identifier")]
        [Newtonsoft.Json.JsonProperty("dep_admin_account_identifier")]
        public global::System.String DepAdminAccountIdentifier { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_supervised")]
        [ProtoBuf.ProtoMember(57, Name = "is_supervised")]
        [Newtonsoft.Json.JsonProperty("is_supervised")]
        public global::System.Boolean? IsSupervised { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("persistence_status")]
        [ProtoBuf.ProtoMember(58, Name = "persistence_status")]
        [Newtonsoft.Json.JsonProperty("persistence_status")]
        public PersistenceStatusOptions? PersistenceStatus { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("automatic_reset_boot_option")]
        [ProtoBuf.ProtoMember(59, Name = "automatic_reset_boot_option")]
        [Newtonsoft.Json.JsonProperty("automatic_reset_boot_option")]
        public global::System.String AutomaticResetBootOption { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("automatic_reset_capability")]
        [ProtoBuf.ProtoMember(60, Name = "automatic_reset_capability")]
        [Newtonsoft.Json.JsonProperty("automatic_reset_capability")]
        public global::System.String AutomaticResetCapability { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("capacity_hash")]
        [ProtoBuf.ProtoMember(61, Name = "capacity_hash")]
        [Newtonsoft.Json.JsonProperty("capacity_hash")]
        public global::System.String CapacityHash { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("boot_option_on_limit")]
        [ProtoBuf.ProtoMember(62, Name = "boot_option_on_limit")]
        [Newtonsoft.Json.JsonProperty("boot_option_on_limit")]
        public global::System.String BootOptionOnLimit { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("boot_option_on_watch_dog")]
        [ProtoBuf.ProtoMember(63, Name = "boot_option_on_watch_dog")]
        [Newtonsoft.Json.JsonProperty("boot_option_on_watch_dog")]
        public global::System.String BootOptionOnWatchDog { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("boot_rom_supported")]
        [ProtoBuf.ProtoMember(64, Name = "boot_rom_supported")]
        [Newtonsoft.Json.JsonProperty("boot_rom_supported")]
        public global::System.String BootRomSupported { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("bootup_state")]
        [ProtoBuf.ProtoMember(65, Name = "bootup_state")]
        [Newtonsoft.Json.JsonProperty("bootup_state")]
        public global::System.String BootupState { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("caption")]
        [ProtoBuf.ProtoMember(66, Name = "caption")]
        [Newtonsoft.Json.JsonProperty("caption")]
        public global::System.String Caption { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("chassis_bootup_state")]
        [ProtoBuf.ProtoMember(67, Name = "chassis_bootup_state")]
        [Newtonsoft.Json.JsonProperty("chassis_bootup_state")]
        public global::System.String ChassisBootupState { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("creation_class_name")]
        [ProtoBuf.ProtoMember(68, Name = "creation_class_name")]
        [Newtonsoft.Json.JsonProperty("creation_class_name")]
        public global::System.String CreationClassName { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("current_time_zone")]
        [ProtoBuf.ProtoMember(69, Name = "current_time_zone")]
        [Newtonsoft.Json.JsonProperty("current_time_zone")]
        public global::System.String CurrentTimeZone { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("daylight_in_effect")]
        [ProtoBuf.ProtoMember(70, Name = "daylight_in_effect")]
        [Newtonsoft.Json.JsonProperty("daylight_in_effect")]
        public global::System.String DaylightInEffect { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("daylight_savings_enabled")]
        [ProtoBuf.ProtoMember(71, Name = "daylight_savings_enabled")]
        [Newtonsoft.Json.JsonProperty("daylight_savings_enabled")]
        public global::System.String DaylightSavingsEnabled { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("description")]
        [ProtoBuf.ProtoMember(72, Name = "description")]
        [Newtonsoft.Json.JsonProperty("description")]
        public global::System.String Description { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("dns_host_name")]
        [ProtoBuf.ProtoMember(73, Name = "dns_host_name")]
        [Newtonsoft.Json.JsonProperty("dns_host_name")]
        public global::System.String DnsHostName { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("domain")]
        [ProtoBuf.ProtoMember(74, Name = "domain")]
        [Newtonsoft.Json.JsonProperty("domain")]
        public global::System.String Domain { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("domain_role")]
        [ProtoBuf.ProtoMember(75, Name = "domain_role")]
        [Newtonsoft.Json.JsonProperty("domain_role")]
        public global::System.String DomainRole { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("front_panel_reset_status")]
        [ProtoBuf.ProtoMember(76, Name = "front_panel_reset_status")]
        [Newtonsoft.Json.JsonProperty("front_panel_reset_status")]
        public global::System.String FrontPanelResetStatus { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("infrared_support")]
        [ProtoBuf.ProtoMember(77, Name = "infrared_support")]
        [Newtonsoft.Json.JsonProperty("infrared_support")]
        public global::System.String InfraredSupport { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("initial_load_info")]
        [ProtoBuf.ProtoMember(78, Name = "initial_load_info")]
        [Newtonsoft.Json.JsonProperty("initial_load_info")]
        public global::System.String InitialLoadInfo { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("install_date")]
        [ProtoBuf.ProtoMember(79, Name = "install_date")]
        [Newtonsoft.Json.JsonProperty("install_date")]
        public global::System.String InstallDate { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("keyboard_password_status")]
        [ProtoBuf.ProtoMember(80, Name = "keyboard_password_status")]
        [Newtonsoft.Json.JsonProperty("keyboard_password_status")]
        public global::System.String KeyboardPasswordStatus { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("last_load_info")]
        [ProtoBuf.ProtoMember(81, Name = "last_load_info")]
        [Newtonsoft.Json.JsonProperty("last_load_info")]
        public global::System.String LastLoadInfo { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("name_format")]
        [ProtoBuf.ProtoMember(82, Name = "name_format")]
        [Newtonsoft.Json.JsonProperty("name_format")]
        public global::System.String NameFormat { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("oem_array")]
        [ProtoBuf.ProtoMember(83, Name = "oem_array")]
        [Newtonsoft.Json.JsonProperty("oem_array")]
        public global::System.String OemArray { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("part_of_domain")]
        [ProtoBuf.ProtoMember(84, Name = "part_of_domain")]
        [Newtonsoft.Json.JsonProperty("part_of_domain")]
        public global::System.String PartOfDomain { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("pause_after_reset")]
        [ProtoBuf.ProtoMember(85, Name = "pause_after_reset")]
        [Newtonsoft.Json.JsonProperty("pause_after_reset")]
        public global::System.String PauseAfterReset { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("pc_system_type")]
        [ProtoBuf.ProtoMember(86, Name = "pc_system_type")]
        [Newtonsoft.Json.JsonProperty("pc_system_type")]
        public global::System.String PcSystemType { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("power_management_supported")]
        [ProtoBuf.ProtoMember(87, Name = "power_management_supported")]
        [Newtonsoft.Json.JsonProperty("power_management_supported")]
        public global::System.String PowerManagementSupported { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("power_on_password_status")]
        [ProtoBuf.ProtoMember(88, Name = "power_on_password_status")]
        [Newtonsoft.Json.JsonProperty("power_on_password_status")]
        public global::System.String PowerOnPasswordStatus { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("power_state")]
        [ProtoBuf.ProtoMember(89, Name = "power_state")]
        [Newtonsoft.Json.JsonProperty("power_state")]
        public global::System.String PowerState { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("power_supply_state")]
        [ProtoBuf.ProtoMember(90, Name = "power_supply_state")]
        [Newtonsoft.Json.JsonProperty("power_supply_state")]
        public global::System.String PowerSupplyState { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("primary_owner_contact")]
        [ProtoBuf.ProtoMember(91, Name = "primary_owner_contact")]
        [Newtonsoft.Json.JsonProperty("primary_owner_contact")]
        public global::System.String PrimaryOwnerContact { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("primary_owner_name")]
        [ProtoBuf.ProtoMember(92, Name = "primary_owner_name")]
        [Newtonsoft.Json.JsonProperty("primary_owner_name")]
        public global::System.String PrimaryOwnerName { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("reset_capability")]
        [ProtoBuf.ProtoMember(93, Name = "reset_capability")]
        [Newtonsoft.Json.JsonProperty("reset_capability")]
        public global::System.String ResetCapability { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("reset_count")]
        [ProtoBuf.ProtoMember(94, Name = "reset_count")]
        [Newtonsoft.Json.JsonProperty("reset_count")]
        public global::System.String ResetCount { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("reset_limit")]
        [ProtoBuf.ProtoMember(95, Name = "reset_limit")]
        [Newtonsoft.Json.JsonProperty("reset_limit")]
        public global::System.String ResetLimit { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("roles")]
        [ProtoBuf.ProtoMember(96, Name = "roles")]
        [Newtonsoft.Json.JsonProperty("roles")]
        public global::System.String Roles { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("status")]
        [ProtoBuf.ProtoMember(97, Name = "status")]
        [Newtonsoft.Json.JsonProperty("status")]
        public global::System.String Status { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("supported_contact_description")]
        [ProtoBuf.ProtoMember(98, Name = "supported_contact_description")]
        [Newtonsoft.Json.JsonProperty("supported_contact_description")]
        public global::System.String SupportedContactDescription { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("system_startup_delay")]
        [ProtoBuf.ProtoMember(99, Name = "system_startup_delay")]
        [Newtonsoft.Json.JsonProperty("system_startup_delay")]
        public global::System.String SystemStartupDelay { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("system_startup_options")]
        [ProtoBuf.ProtoMember(100, Name = "system_startup_options")]
        [Newtonsoft.Json.JsonProperty("system_startup_options")]
        public global::System.String SystemStartupOptions { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("system_startup_setting")]
        [ProtoBuf.ProtoMember(101, Name = "system_startup_setting")]
        [Newtonsoft.Json.JsonProperty("system_startup_setting")]
        public global::System.String SystemStartupSetting { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("system_type")]
        [ProtoBuf.ProtoMember(102, Name = "system_type")]
        [Newtonsoft.Json.JsonProperty("system_type")]
        public global::System.String SystemType { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("thermal_state")]
        [ProtoBuf.ProtoMember(103, Name = "thermal_state")]
        [Newtonsoft.Json.JsonProperty("thermal_state")]
        public global::System.String ThermalState { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("wakeup_type")]
        [ProtoBuf.ProtoMember(104, Name = "wakeup_type")]
        [Newtonsoft.Json.JsonProperty("wakeup_type")]
        public global::System.String WakeupType { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("workgroup")]
        [ProtoBuf.ProtoMember(105, Name = "workgroup")]
        [Newtonsoft.Json.JsonProperty("workgroup")]
        public global::System.String Workgroup { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("processor_address_width")]
        [ProtoBuf.ProtoMember(106, Name = "processor_address_width")]
        [Newtonsoft.Json.JsonProperty("processor_address_width")]
        public global::System.String ProcessorAddressWidth { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("serial_number")]
        [ProtoBuf.ProtoMember(107, Name = "serial_number")]
        [Newtonsoft.Json.JsonProperty("serial_number")]
        public global::System.String SerialNumber { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("hardware_identifier")]
        [ProtoBuf.ProtoMember(108, Name = "hardware_identifier")]
        [Newtonsoft.Json.JsonProperty("hardware_identifier")]
        public global::System.String HardwareIdentifier { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_cpu_virtualized")]
        [ProtoBuf.ProtoMember(109, Name = "is_cpu_virtualized")]
        [Newtonsoft.Json.JsonProperty("is_cpu_virtualized")]
        public global::System.Boolean? IsCpuVirtualized { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_io_virtualized")]
        [ProtoBuf.ProtoMember(110, Name = "is_io_virtualized")]
        [Newtonsoft.Json.JsonProperty("is_io_virtualized")]
        public global::System.Boolean? IsIoVirtualized { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("supports_offline_geofencing")]
        [ProtoBuf.ProtoMember(111, Name = "supports_offline_geofencing")]
        [Newtonsoft.Json.JsonProperty("supports_offline_geofencing")]
        public global::System.Boolean? SupportsOfflineGeofencing { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_integrity_protection_enabled")]
        [ProtoBuf.ProtoMember(112, Name = "is_integrity_protection_enabled")]
        [Newtonsoft.Json.JsonProperty("is_integrity_protection_enabled")]
        public global::System.Boolean? IsIntegrityProtectionEnabled { get; set; }

        /// <summary>
        /// Represents a property in the schema 'V1.Device_System'
        /// </summary>
        [Alias("is_gps_enabled")]
        [ProtoBuf.ProtoMember(113, Name = "is_gps_enabled")]
        [Newtonsoft.Json.JsonProperty("is_gps_enabled")]
        public global::System.Boolean? IsGpsEnabled { get; set; }

        /// <summary>
        /// Ignored by Json.NET because the text form in SerializedFirstPowerOnDate is what goes on
        /// the wire as "first_power_on_date". Without this attribute the same date would also be
        /// written under a second, untyped key. It has no ProtoMember attribute, so Protocol
        /// Buffers also carries only the string field 14.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DateTimeOffset? FirstPowerOnDate
        {
            // Parses the stored text again on every read and keeps no cached value. Changes made
            // directly to SerializedFirstPowerOnDate show up here at once, and repeated reads
            // repeat the parse.
            get
            {
                return ConvertUemLogicalType.FromSerializedIso8601(this.SerializedFirstPowerOnDate);
            }
            // Replaces the stored text with the ISO 8601 form of the value. The typed property and
            // the serialized string therefore hold one value, and setting either one changes what
            // the other returns.
            set
            {
                this.SerializedFirstPowerOnDate = ConvertUemLogicalType.ToSerializedIso8601(value);
            }
        }

        /// <summary>
        /// Typed view of field 15 ("manufacture_date"). It is kept out of JSON so the date is
        /// written only once, as text, through SerializedManufactureDate.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DateTimeOffset? ManufactureDate
        {
            // Converts the stored text on each read, so this always reflects the current
            // SerializedManufactureDate.
            get
            {
                return ConvertUemLogicalType.FromSerializedIso8601(this.SerializedManufactureDate);
            }
            // Writes through to SerializedManufactureDate. No separate typed copy is kept that
            // could drift from the serialized text.
            set
            {
                this.SerializedManufactureDate = ConvertUemLogicalType.ToSerializedIso8601(value);
            }
        }

        /// <summary>
        /// Typed view of field 18 ("warranty_end_date"). It is excluded from JSON, and Protocol
        /// Buffers ignores it because it has no ProtoMember.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DateTimeOffset? WarrantyEndDate
        {
            // Parsed from SerializedWarrantyEndDate on each access.
            get
            {
                return ConvertUemLogicalType.FromSerializedIso8601(this.SerializedWarrantyEndDate);
            }
            // Stores the value as ISO 8601 text in SerializedWarrantyEndDate, which is the only
            // form that gets serialized.
            set
            {
                this.SerializedWarrantyEndDate = ConvertUemLogicalType.ToSerializedIso8601(value);
            }
        }

        /// <summary>
        /// Typed view of field 25 ("enterprise_version"). Unlike the date wrappers, this uses the
        /// version converter pair and returns a reference type. It is ignored by Json.NET so the
        /// version travels only as the text in SerializedEnterpriseVersion.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public global::System.Version EnterpriseVersion
        {
            // Builds a Version from the stored text on every read. Callers receive a new object
            // each time, and changing that object does not write back to the text.
            get
            {
                return ConvertUemLogicalType.FromSerializedVersion(this.SerializedEnterpriseVersion);
            }
            // Converts the Version to text and stores it. Later reads re-parse that text and do
            // not return the instance that was passed in.
            set
            {
                this.SerializedEnterpriseVersion = ConvertUemLogicalType.ToSerializedVersion(value);
            }
        }

        /// <summary>
        /// Typed view of field 39 ("security_patch_date"). It is ignored for JSON so only the text
        /// field is written.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DateTimeOffset? SecurityPatchDate
        {
            // Re-parsed from SerializedSecurityPatchDate on each read.
            get
            {
                return ConvertUemLogicalType.FromSerializedIso8601(this.SerializedSecurityPatchDate);
            }
            // Writes the ISO 8601 text into SerializedSecurityPatchDate, keeping both views in
            // step.
            set
            {
                this.SerializedSecurityPatchDate = ConvertUemLogicalType.ToSerializedIso8601(value);
            }
        }

        /// <summary>
        /// Typed view of field 40 ("system_update_received_time"). It is excluded from JSON and has
        /// no protobuf member of its own.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DateTimeOffset? SystemUpdateReceivedTime
        {
            // Parsed from SerializedSystemUpdateReceivedTime on every access.
            get
            {
                return ConvertUemLogicalType.FromSerializedIso8601(this.SerializedSystemUpdateReceivedTime);
            }
            // Stores the value as ISO 8601 text in SerializedSystemUpdateReceivedTime.
            set
            {
                this.SerializedSystemUpdateReceivedTime = ConvertUemLogicalType.ToSerializedIso8601(value);
            }
        }

        /// <summary>
        /// Typed view of field 52 ("last_cloud_backup_date"). It is ignored for JSON so the date is
        /// written once, as text.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DateTimeOffset? LastCloudBackupDate
        {
            // Re-parsed from SerializedLastCloudBackupDate on each read.
            get
            {
                return ConvertUemLogicalType.FromSerializedIso8601(this.SerializedLastCloudBackupDate);
            }
            // Writes through to SerializedLastCloudBackupDate.
            set
            {
                this.SerializedLastCloudBackupDate = ConvertUemLogicalType.ToSerializedIso8601(value);
            }
        }

        /// <summary>
        /// Typed view of field 53 ("last_reboot_time"). It is ignored for JSON and not a protobuf
        /// member.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DateTimeOffset? LastRebootTime
        {
            // Re-parsed from SerializedLastRebootTime on each read.
            get
            {
                return ConvertUemLogicalType.FromSerializedIso8601(this.SerializedLastRebootTime);
            }
            // Writes the ISO 8601 text into SerializedLastRebootTime.
            set
            {
                this.SerializedLastRebootTime = ConvertUemLogicalType.ToSerializedIso8601(value);
            }
        }

        /// <summary>
        /// Represents the enum 'boot_mode' in the schema 'V1.Device_System'
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [ProtoBuf.ProtoContract(Name = "V1_Device_System_BootModeOptions")]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum BootModeOptions
        {
            /// <summary>
            /// StringEnumConverter writes these member names to JSON, while Protocol Buffers writes
            /// the numbers. Renaming a member breaks existing JSON, and renumbering one breaks
            /// existing binary data. BIOS is the zero value, so it is also what
            /// default(BootModeOptions) gives.
            /// </summary>
            BIOS = 0,
            /// <summary>
            /// The name "UEFI" and the number 1 are both part of the wire contract.
            /// </summary>
            UEFI = 1,
        }

        /// <summary>
        /// Represents the enum 'cellular_technology' in the schema 'V1.Device_System'
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [ProtoBuf.ProtoContract(Name = "V1_Device_System_CellularTechnologyOptions")]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum CellularTechnologyOptions
        {
            /// <summary>
            /// NONE is the zero value, so an enum left at default reads as NONE. Because BootMode
            /// and the other enum properties are nullable, null is still distinct from NONE.
            /// </summary>
            NONE = 0,
            /// <summary>
            /// Names are the JSON form and numbers are the Protocol Buffers form, so keep both
            /// stable.
            /// </summary>
            GSM = 1,
            /// <summary>
            /// Same rule as above: the name and the value 2 are fixed by the contract.
            /// </summary>
            CDMA = 2,
            /// <summary>
            /// BOTH is a separate value, 3, and not a bitwise combination. GSM | CDMA also equals
            /// 3, but this enum is not marked as flags, so JSON writes the single name "BOTH".
            /// </summary>
            BOTH = 3,
            /// <summary>
            /// New technologies must take a fresh number after 4. Reusing a number would make older
            /// binary data read as the wrong technology.
            /// </summary>
            LTE = 4,
        }

        /// <summary>
        /// Represents the enum 'persistence_status' in the schema 'V1.Device_System'
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [ProtoBuf.ProtoContract(Name = "V1_Device_System_PersistenceStatusOptions")]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum PersistenceStatusOptions
        {
            /// <summary>
            /// Zero value and default for this enum. Names go to JSON through StringEnumConverter
            /// and numbers go to protobuf, so neither may change.
            /// </summary>
            PERSISTENCE_DEACTIVATED = 0,
            /// <summary>
            /// Values run 0 to 10 with no gaps. Add new ones after 10 rather than inserting them in
            /// the middle.
            /// </summary>
            PERSISTENCE_DEACTIVATION_PENDING = 1,
            /// <summary>
            /// The number 2 is fixed by the contract, and reordering these lines would change it.
            /// </summary>
            PERSISTENCE_DEACTIVATION_PENDING_READY_FOR_REBOOT = 2,
            /// <summary>
            /// The number 3 is part of the contract.
            /// </summary>
            PERSISTENCE_DEACTIVATION_ERROR = 3,
            /// <summary>
            /// The number 4 is part of the contract.
            /// </summary>
            PERSISTENCE_ACTIVATION_PENDING_READY_FOR_REBOOT = 4,
            /// <summary>
            /// The number 5 is part of the contract.
            /// </summary>
            PERSISTENCE_ACTIVATED = 5,
            /// <summary>
            /// The number 6 is part of the contract.
            /// </summary>
            PERSISTENCE_ACTIVATION_ERROR = 6,
            /// <summary>
            /// The values from 7 on sit in the same enum as the persistence states, so a single
            /// field carries both the state and the reason no state could be read.
            /// </summary>
            FEATURE_NOT_AVAILABLE = 7,
            /// <summary>
            /// The number 8 is part of the contract.
            /// </summary>
            NOT_FOUND = 8,
            /// <summary>
            /// The number 9 is part of the contract.
            /// </summary>
            INVALID_FORMAT = 9,
            /// <summary>
            /// This is the highest current value, so the next new member should use 11.
            /// </summary>
            READ_ERROR = 10,
        }
    }
}
