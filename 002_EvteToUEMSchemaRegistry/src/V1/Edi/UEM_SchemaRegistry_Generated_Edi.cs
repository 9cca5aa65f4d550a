#pragma warning disable CS0169, CS0649

namespace EvteTo.UEM.SchemaRegistry.V1.Edi
{
    using global::System;
    using global::System.CodeDom.Compiler;
    using global::System.Collections.Immutable;
    using global::System.ComponentModel;
    using global::System.IO;
    using global::System.Net;
    using global::Avro;
    using global::Avro.Generic;
    using global::Avro.Specific;
    using global::Newtonsoft.Json;
    using global::ProtoBuf;
    using static global::System.String;

    ///     <summary>Logical drives contained in a computer system</summary>
    [Alias("edi.logical_drives", SchemaUri="avro://edi/logical_drives")]
    [ProtoContract(Name = "V1_Edi_LogicalDrives")]
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    public sealed class LogicalDrives
    {
        [JsonProperty("device_uuid")]
        [ProtoMember(1, Name = "device_uuid")]
        [Alias("device_uuid")]
        public string SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid DeviceUuid
        {
            get
            {
                var this_SerializedDeviceUuid = ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid);
                return this_SerializedDeviceUuid ?? DefaultValue.For<Guid>();
            }

            set
            {
                var serializedDeviceUuid = value;
                this.SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(serializedDeviceUuid) ?? DefaultValue.For<string>();
            }
        }

        [JsonProperty("name")]
        [ProtoMember(2, Name = "name")]
        [Alias("name")]
        public string Name { get; set; } = DefaultValue.For<string>();

        [JsonProperty("type")]
        [ProtoMember(3, Name = "type")]
        [Alias("type")]
        public string Type { get; set; } = DefaultValue.For<string>();

        [JsonProperty("file_system")]
        [ProtoMember(4, Name = "file_system")]
        [Alias("file_system")]
        public string FileSystem { get; set; } = DefaultValue.For<string>();

        [JsonProperty("free_space")]
        [ProtoMember(5, Name = "free_space")]
        [Alias("free_space")]
        public string FreeSpace { get; set; } = DefaultValue.For<string>();

        [JsonProperty("size")]
        [ProtoMember(6, Name = "size")]
        [Alias("size")]
        public long Size { get; set; } = DefaultValue.For<long>();

        [JsonProperty("is_bootable")]
        [ProtoMember(7, Name = "is_bootable")]
        [Alias("is_bootable")]
        public bool SerializedIsBootable { get; set; } = DefaultValue.For<bool>();

        [JsonIgnore]
        public int IsBootable
        {
            get
            {
                var this_SerializedIsBootable = ConvertUemLogicalType.FromSerializedIntBoolean(this.SerializedIsBootable);
                return this_SerializedIsBootable ?? DefaultValue.For<int>();
            }

            set
            {
                var serializedIsBootable = value;
                this.SerializedIsBootable = ConvertUemLogicalType.ToSerializedIntBoolean(serializedIsBootable) ?? DefaultValue.For<bool>();
            }
        }

        [JsonProperty("description")]
        [ProtoMember(8, Name = "description")]
        [Alias("description")]
        public string Description { get; set; } = DefaultValue.For<string>();
    }

    ///     <summary>System memory</summary>
    [Alias("edi.memory", SchemaUri="avro://edi/memory")]
    [ProtoContract(Name = "V1_Edi_Memory")]
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    public sealed class Memory
    {
        [JsonProperty("device_uuid")]
        [ProtoMember(1, Name = "device_uuid")]
        [Alias("device_uuid")]
        public string SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid DeviceUuid
        {
            get
            {
                var this_SerializedDeviceUuid = ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid);
                return this_SerializedDeviceUuid ?? DefaultValue.For<Guid>();
            }

            set
            {
                var serializedDeviceUuid = value;
                this.SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(serializedDeviceUuid) ?? DefaultValue.For<string>();
            }
        }

        [JsonProperty("data_width")]
        [ProtoMember(2, Name = "data_width")]
        [Alias("data_width")]
        public long DataWidth { get; set; }

        [JsonProperty("capacity")]
        [ProtoMember(3, Name = "capacity")]
        [Alias("capacity")]
        public long Capacity { get; set; }

        [JsonProperty("device_locator")]
        [ProtoMember(4, Name = "device_locator")]
        [Alias("device_locator")]
        public string DeviceLocator { get; set; } = DefaultValue.For<string>();

        [JsonProperty("bank_locator")]
        [ProtoMember(5, Name = "bank_locator")]
        [Alias("bank_locator")]
        public string BankLocator { get; set; } = DefaultValue.For<string>();

        [JsonProperty("memory_type")]
        [ProtoMember(6, Name = "memory_type")]
        [Alias("memory_type")]
        public string MemoryType { get; set; } = DefaultValue.For<string>();

        [JsonProperty("manufacturer")]
        [ProtoMember(7, Name = "manufacturer")]
        [Alias("manufacturer")]
        public string Manufacturer { get; set; } = DefaultValue.For<string>();

        [JsonProperty("part_number")]
        [ProtoMember(8, Name = "part_number")]
        [Alias("part_number")]
        public string PartNumber { get; set; } = DefaultValue.For<string>();

        [JsonProperty("serial")]
        [ProtoMember(9, Name = "serial")]
        [Alias("serial")]
        public string Serial { get; set; } = DefaultValue.For<string>();

        [JsonProperty("speed")]
        [ProtoMember(10, Name = "speed")]
        [Alias("speed")]
        public long Speed { get; set; }
    }

    ///     <summary>Network adapter information</summary>
    [Alias("edi.network_adapter", SchemaUri="avro://edi/network_adapter")]
    [ProtoContract(Name = "V1_Edi_NetworkAdapter")]
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    public sealed class NetworkAdapter
    {
        [JsonProperty("device_uuid")]
        [ProtoMember(1, Name = "device_uuid")]
        [Alias("device_uuid")]
        public string SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid DeviceUuid
        {
            get
            {
                var this_SerializedDeviceUuid = ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid);
                return this_SerializedDeviceUuid ?? DefaultValue.For<Guid>();
            }

            set
            {
                var serializedDeviceUuid = value;
                this.SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(serializedDeviceUuid) ?? DefaultValue.For<string>();
            }
        }

        [JsonProperty("name")]
        [ProtoMember(2, Name = "name")]
        [Alias("name")]
        public string Name { get; set; } = DefaultValue.For<string>();

        [JsonProperty("connection_id")]
        [ProtoMember(3, Name = "connection_id")]
        [Alias("connection_id")]
        public string ConnectionId { get; set; } = DefaultValue.For<string>();

        [JsonProperty("type")]
        [ProtoMember(4, Name = "type")]
        [Alias("type")]
        public string Type { get; set; } = DefaultValue.For<string>();

        [JsonProperty("description")]
        [ProtoMember(5, Name = "description")]
        [Alias("description")]
        public string Description { get; set; } = DefaultValue.For<string>();

        [JsonProperty("mac")]
        [ProtoMember(6, Name = "mac")]
        [Alias("mac")]
        public string Mac { get; set; } = DefaultValue.For<string>();

        [JsonProperty("manufacturer")]
        [ProtoMember(7, Name = "manufacturer")]
        [Alias("manufacturer")]
        public string Manufacturer { get; set; } = DefaultValue.For<string>();

        [JsonProperty("service")]
        [ProtoMember(8, Name = "service")]
        [Alias("service")]
        public string Service { get; set; } = DefaultValue.For<string>();

        [JsonProperty("dhcp_enabled")]
        [ProtoMember(9, Name = "dhcp_enabled")]
        [Alias("dhcp_enabled")]
        public string DhcpEnabled { get; set; } = DefaultValue.For<string>();

        [JsonProperty("dhcp_server")]
        [ProtoMember(10, Name = "dhcp_server")]
        [Alias("dhcp_server")]
        public string SerializedDhcpServer { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public IPAddress DhcpServer
        {
            get
            {
                var this_SerializedDhcpServer = ConvertUemLogicalType.FromSerializedIpAddressV4(this.SerializedDhcpServer);
                return this_SerializedDhcpServer ?? DefaultValue.For<IPAddress>();
            }

            set
            {
                var serializedDhcpServer = value;
                this.SerializedDhcpServer = ConvertUemLogicalType.ToSerializedIpAddressV4(serializedDhcpServer) ?? DefaultValue.For<string>();
            }
        }

        [JsonProperty("dns_domain")]
        [ProtoMember(11, Name = "dns_domain")]
        [Alias("dns_domain")]
        public string DnsDomain { get; set; } = DefaultValue.For<string>();

        [JsonProperty("dns_server_search_order")]
        [ProtoMember(12, Name = "dns_server_search_order")]
        [Alias("dns_server_search_order")]
        public string DnsServerSearchOrder { get; set; } = DefaultValue.For<string>();
    }

    ///     <summary>Operating System Variant</summary>
    [Alias("edi.operating_system", SchemaUri="avro://edi/operating_system")]
    [ProtoContract(Name = "V1_Edi_OperatingSystem")]
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    public sealed class OperatingSystem
    {
        [JsonProperty("device_uuid")]
        [ProtoMember(1, Name = "device_uuid")]
        [Alias("device_uuid")]
        public string SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid DeviceUuid
        {
            get
            {
                var this_SerializedDeviceUuid = ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid);
                return this_SerializedDeviceUuid ?? DefaultValue.For<Guid>();
            }

            set
            {
                var serializedDeviceUuid = value;
                this.SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(serializedDeviceUuid) ?? DefaultValue.For<string>();
            }
        }

        [JsonProperty("name")]
        [ProtoMember(2, Name = "name")]
        [Alias("name")]
        public string Name { get; set; } = DefaultValue.For<string>();

        [JsonProperty("version")]
        [ProtoMember(3, Name = "version")]
        [Alias("version")]
        public string SerializedVersion { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Version Version
        {
            get
            {
                var this_SerializedVersion = ConvertUemLogicalType.FromSerializedVersion(this.SerializedVersion);
                return this_SerializedVersion ?? DefaultValue.For<Version>();
            }

            set
            {
                var serializedVersion = value;
                this.SerializedVersion = ConvertUemLogicalType.ToSerializedVersion(serializedVersion) ?? DefaultValue.For<string>();
            }
        }

        [JsonProperty("build")]
        [ProtoMember(4, Name = "build")]
        [Alias("build")]
        public string Build { get; set; } = DefaultValue.For<string>();

        [JsonProperty("platform")]
        [ProtoMember(5, Name = "platform")]
        [Alias("platform")]
        public string Platform { get; set; } = DefaultValue.For<string>();

        [JsonProperty("install_date")]
        [ProtoMember(6, Name = "install_date")]
        [Alias("install_date")]
        public long SerializedInstallDate { get; set; } = DefaultValue.For<long>();

        [JsonIgnore]
        public DateTimeOffset InstallDate
        {
            get
            {
                DateTimeOffset? this_SerializedInstallDate = ConvertUemLogicalType.FromSerializedUnixEpoch(this.SerializedInstallDate);
                return this_SerializedInstallDate ?? DefaultValue.For<DateTimeOffset>();
            }

            set
            {
                DateTimeOffset? installDate = value;
                this.SerializedInstallDate = ConvertUemLogicalType.ToSerializedUnixEpoch(installDate) ?? DefaultValue.For<long>();
            }
        }

        [JsonProperty("codename")]
        [ProtoMember(7, Name = "codename")]
        [Alias("codename")]
        public string Codename { get; set; } = DefaultValue.For<string>();
    }

    ///     <summary>Represents an optional feature</summary>
    [Alias("edi.optional_feature", SchemaUri="avro://edi/optional_feature")]
    [ProtoContract(Name = "V1_Edi_OptionalFeature")]
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    public sealed class OptionalFeature
    {
        [JsonProperty("device_uuid")]
        [ProtoMember(1, Name = "device_uuid")]
        [Alias("device_uuid")]
        public string SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid DeviceUuid
        {
            get
            {
                var this_SerializedDeviceUuid = ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid);
                return this_SerializedDeviceUuid ?? DefaultValue.For<Guid>();
            }

            set
            {
                var serializedDeviceUuid = value;
                this.SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(serializedDeviceUuid) ?? DefaultValue.For<string>();
            }
        }

        [JsonProperty("name")]
        [ProtoMember(2, Name = "name")]
        [Alias("name")]
        public string Name { get; set; } = DefaultValue.For<string>();

        [JsonProperty("caption")]
        [ProtoMember(3, Name = "caption")]
        [Alias("caption")]
        public string Caption { get; set; } = DefaultValue.For<string>();

        [JsonProperty("state")]
        [ProtoMember(4, Name = "state")]
        [Alias("state")]
        public int State { get; set; } = DefaultValue.For<int>();

        [JsonProperty("install_state")]
        [ProtoMember(5, Name = "install_state")]
        [Alias("install_state")]
        public string InstallState { get; set; } = DefaultValue.For<string>();
    }

    ///     <summary>Software installed onto the Operating System</summary>
    [Alias("edi.program", SchemaUri="avro://edi/program")]
    [ProtoContract(Name = "V1_Edi_Program")]
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    public sealed class Program
    {
        [JsonProperty("device_uuid")]
        [ProtoMember(1, Name = "device_uuid")]
        [Alias("device_uuid")]
        public string SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid DeviceUuid
        {
            get
            {
                var this_SerializedDeviceUuid = ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid);
                return this_SerializedDeviceUuid ?? DefaultValue.For<Guid>();
            }

            set
            {
                var serializedDeviceUuid = value;
                this.SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(serializedDeviceUuid) ?? DefaultValue.For<string>();
            }
        }

        [JsonProperty("name")]
        [ProtoMember(2, Name = "name")]
        [Alias("name")]
        public string Name { get; set; } = DefaultValue.For<string>();

        [JsonProperty("id")]
        [ProtoMember(3, Name = "id")]
        [Alias("id")]
        public string Id { get; set; } = DefaultValue.For<string>();

        [JsonProperty("publisher")]
        [ProtoMember(4, Name = "publisher")]
        [Alias("publisher")]
        public string Publisher { get; set; } = DefaultValue.For<string>();

        [JsonProperty("version")]
        [ProtoMember(5, Name = "version")]
        [Alias("version")]
        public string SerializedVersion { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Version Version
        {
            get
            {
                var this_SerializedVersion = ConvertUemLogicalType.FromSerializedVersion(this.SerializedVersion);
                return this_SerializedVersion ?? DefaultValue.For<Version>();
            }

            set
            {
                var serializedVersion = value;
                this.SerializedVersion = ConvertUemLogicalType.ToSerializedVersion(serializedVersion) ?? DefaultValue.For<string>();
            }
        }

        [JsonProperty("location")]
        [ProtoMember(6, Name = "location")]
        [Alias("location")]
        public string Location { get; set; } = DefaultValue.For<string>();

        [JsonProperty("install_source")]
        [ProtoMember(7, Name = "install_source")]
        [Alias("install_source")]
        public string InstallSource { get; set; } = DefaultValue.For<string>();

        [JsonProperty("language")]
        [ProtoMember(8, Name = "language")]
        [Alias("language")]
        public string Language { get; set; } = DefaultValue.For<string>();

        [JsonProperty("uninstall_string")]
        [ProtoMember(9, Name = "uninstall_string")]
        [Alias("uninstall_string")]
        public string UninstallString { get; set; } = DefaultValue.For<string>();

        [JsonProperty("install_date")]
        [ProtoMember(10, Name = "install_date")]
        [Alias("install_date")]
        public string SerializedInstallDate { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public DateTimeOffset InstallDate
        {
            get
            {
                var this_SerializedInstallDate = ConvertUemLogicalType.FromSerializedIso8601(this.SerializedInstallDate);
                return this_SerializedInstallDate ?? DefaultValue.For<DateTimeOffset>();
            }

            set
            {
                var serializedInstallDate = value;
                this.SerializedInstallDate = ConvertUemLogicalType.ToSerializedIso8601(serializedInstallDate) ?? DefaultValue.For<string>();
            }
        }
    }

    ///     <summary>A platform service</summary>
    [Alias("edi.service", SchemaUri="avro://edi/service")]
    [ProtoContract(Name = "V1_Edi_Service")]
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    public sealed class Service
    {
        [JsonProperty("device_uuid")]
        [ProtoMember(1, Name = "device_uuid")]
        [Alias("device_uuid")]
        public string SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid DeviceUuid
        {
            get
            {
                var this_SerializedDeviceUuid = ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid);
                return this_SerializedDeviceUuid ?? DefaultValue.For<Guid>();
            }

            set
            {
                var serializedDeviceUuid = value;
                this.SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(serializedDeviceUuid) ?? DefaultValue.For<string>();
            }
        }

        [JsonProperty("name")]
        [ProtoMember(2, Name = "name")]
        [Alias("name")]
        public string Name { get; set; } = DefaultValue.For<string>();

        [JsonProperty("display_name")]
        [ProtoMember(3, Name = "display_name")]
        [Alias("display_name")]
        public string DisplayName { get; set; } = DefaultValue.For<string>();

        [JsonProperty("service_type")]
        [ProtoMember(4, Name = "service_type")]
        [Alias("service_type")]
        public string ServiceType { get; set; } = DefaultValue.For<string>();

        [JsonProperty("path")]
        [ProtoMember(5, Name = "path")]
        [Alias("path")]
        public string Path { get; set; } = DefaultValue.For<string>();

        [JsonProperty("description")]
        [ProtoMember(6, Name = "description")]
        [Alias("description")]
        public string Description { get; set; } = DefaultValue.For<string>();

        [JsonProperty("start_type")]
        [ProtoMember(7, Name = "start_type")]
        [Alias("start_type")]
        public string StartType { get; set; } = DefaultValue.For<string>();

        [JsonProperty("status")]
        [ProtoMember(8, Name = "status")]
        [Alias("status")]
        public string Status { get; set; } = DefaultValue.For<string>();

        [JsonProperty("account")]
        [ProtoMember(9, Name = "account")]
        [Alias("account")]
        public string Account { get; set; } = DefaultValue.For<string>();
    }

    ///     <summary>Network file and print shares</summary>
    [Alias("edi.shares", SchemaUri="avro://edi/shares")]
    [ProtoContract(Name = "V1_Edi_Shares")]
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    public sealed class Shares
    {
        [JsonProperty("device_uuid")]
        [ProtoMember(1, Name = "device_uuid")]
        [Alias("device_uuid")]
        public string SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid DeviceUuid
        {
            get
            {
                var this_SerializedDeviceUuid = ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid);
                return this_SerializedDeviceUuid ?? DefaultValue.For<Guid>();
            }

            set
            {
                var serializedDeviceUuid = value;
                this.SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(serializedDeviceUuid) ?? DefaultValue.For<string>();
            }
        }

        [JsonProperty("name")]
        [ProtoMember(2, Name = "name")]
        [Alias("name")]
        public string Name { get; set; } = DefaultValue.For<string>();

        [JsonProperty("description")]
        [ProtoMember(3, Name = "description")]
        [Alias("description")]
        public string Description { get; set; } = DefaultValue.For<string>();

        [JsonProperty("path")]
        [ProtoMember(4, Name = "path")]
        [Alias("path")]
        public string Path { get; set; } = DefaultValue.For<string>();

        [JsonProperty("status")]
        [ProtoMember(5, Name = "status")]
        [Alias("status")]
        public string Status { get; set; } = DefaultValue.For<string>();
    }

    ///     <summary>System enclosure properties. Describes the physical proportions and characteristics of a physical device.</summary>
    [Alias("edi.system_enclosure", SchemaUri="avro://edi/system_enclosure")]
    [ProtoContract(Name = "V1_Edi_SystemEnclosure")]
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    public sealed class SystemEnclosure
    {
        [JsonProperty("device_uuid")]
        [ProtoMember(1, Name = "device_uuid")]
        [Alias("device_uuid")]
        public string SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid DeviceUuid
        {
            get
            {
                var this_SerializedDeviceUuid = ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid);
                return this_SerializedDeviceUuid ?? DefaultValue.For<Guid>();
            }

            set
            {
                var serializedDeviceUuid = value;
                this.SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(serializedDeviceUuid) ?? DefaultValue.For<string>();
            }
        }

        [JsonProperty("chassis_types")]
        [ProtoMember(2, Name = "chassis_types")]
        [Alias("chassis_types")]
        public string ChassisTypes { get; set; } = DefaultValue.For<string>();

        [JsonProperty("model")]
        [ProtoMember(3, Name = "model")]
        [Alias("model")]
        public string Model { get; set; } = DefaultValue.For<string>();

        [JsonProperty("serial")]
        [ProtoMember(4, Name = "serial")]
        [Alias("serial")]
        public string Serial { get; set; } = DefaultValue.For<string>();

        [JsonProperty("description")]
        [ProtoMember(5, Name = "description")]
        [Alias("description")]
        public string Description { get; set; } = DefaultValue.For<string>();

        [JsonProperty("manufacturer")]
        [ProtoMember(6, Name = "manufacturer")]
        [Alias("manufacturer")]
        public string Manufacturer { get; set; } = DefaultValue.For<string>();

        [JsonProperty("status")]
        [ProtoMember(7, Name = "status")]
        [Alias("status")]
        public string Status { get; set; } = DefaultValue.For<string>();
    }
}

#pragma warning restore CS0169, CS0649
