/*
 * Reports a device's memory and storage figures as optional numbers for JSON and protobuf
 * serialization. Most amounts come with a separate *_unit integer, so a figure means something
 * only together with its unit. This class stores both exactly as received and never converts or
 * scales them. The page file, virtual memory and load values have no unit member of their own.
 */
namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [Alias(@"device.memory", SchemaUri = @"avro://device/memory")]
    [global::ProtoBuf.ProtoContractAttribute(Name = @"V1_Device_Memory")]
    public sealed class Memory
    {
        /// <summary>
        /// AvailableExternalStorage is an int? while TotalExternalStorage is a long?, so the
        /// available figure can hold only values up to 2,147,483,647 in its unit.
        /// </summary>
        [Alias(@"available_external_storage")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("available_external_storage")]
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name = @"available_external_storage")]
        public int? AvailableExternalStorage
        {
            get;
            set;
        }

        /// <summary>
        /// The unit is an int? code with no mapping in this class, so an amount whose unit is null
        /// has no stated scale.
        /// </summary>
        [Alias(@"available_external_storage_unit")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("available_external_storage_unit")]
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name = @"available_external_storage_unit")]
        public int? AvailableExternalStorageUnit
        {
            get;
            set;
        }

        /// <summary>
        /// AvailableInternalStorage is a long? and pairs with AvailableInternalStorageUnit, which
        /// is field 4.
        /// </summary>
        [Alias(@"available_internal_storage")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("available_internal_storage")]
        [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name = @"available_internal_storage")]
        public long? AvailableInternalStorage
        {
            get;
            set;
        }

        [Alias(@"available_internal_storage_unit")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("available_internal_storage_unit")]
        [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name = @"available_internal_storage_unit")]
        public int? AvailableInternalStorageUnit
        {
            get;
            set;
        }

        /// <summary>
        /// AvailablePageFile and TotalPageFile (fields 5 and 11) have no unit field.
        /// </summary>
        [Alias(@"available_page_file")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("available_page_file")]
        [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name = @"available_page_file")]
        public long? AvailablePageFile
        {
            get;
            set;
        }

        [Alias(@"available_physical_memory")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("available_physical_memory")]
        [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name = @"available_physical_memory")]
        public long? AvailablePhysicalMemory
        {
            get;
            set;
        }

        [Alias(@"available_physical_memory_unit")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("available_physical_memory_unit")]
        [global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name = @"available_physical_memory_unit")]
        public int? AvailablePhysicalMemoryUnit
        {
            get;
            set;
        }

        /// <summary>
        /// Load is a long? with no unit member and no range check, so any value, including a
        /// negative one, passes through.
        /// </summary>
        [Alias(@"load")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("load")]
        [global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name = @"load")]
        public long? Load
        {
            get;
            set;
        }

        /// <summary>
        /// An available figure can be compared with its total only when the two unit codes match;
        /// this class makes no such comparison.
        /// </summary>
        [Alias(@"total_external_storage")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("total_external_storage")]
        [global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name = @"total_external_storage")]
        public long? TotalExternalStorage
        {
            get;
            set;
        }

        [Alias(@"total_external_storage_unit")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("total_external_storage_unit")]
        [global::ProtoBuf.ProtoMemberAttribute(10, IsRequired = false, Name = @"total_external_storage_unit")]
        public int? TotalExternalStorageUnit
        {
            get;
            set;
        }

        [Alias(@"total_page_file")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("total_page_file")]
        [global::ProtoBuf.ProtoMemberAttribute(11, IsRequired = false, Name = @"total_page_file")]
        public long? TotalPageFile
        {
            get;
            set;
        }

        /// <summary>
        /// TotalPhysicalMemory and TotalPhysicalMemoryUnit are fields 12 and 13; changing either
        /// number breaks decoding of earlier payloads.
        /// </summary>
        [Alias(@"total_physical_memory")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("total_physical_memory")]
        [global::ProtoBuf.ProtoMemberAttribute(12, IsRequired = false, Name = @"total_physical_memory")]
        public long? TotalPhysicalMemory
        {
            get;
            set;
        }

        [Alias(@"total_physical_memory_unit")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("total_physical_memory_unit")]
        [global::ProtoBuf.ProtoMemberAttribute(13, IsRequired = false, Name = @"total_physical_memory_unit")]
        public int? TotalPhysicalMemoryUnit
        {
            get;
            set;
        }

        /// <summary>
        /// TotalVirtualMemory (field 14) is the last member and has no available counterpart and no
        /// unit.
        /// </summary>
        [Alias(@"total_virtual_memory")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("total_virtual_memory")]
        [global::ProtoBuf.ProtoMemberAttribute(14, IsRequired = false, Name = @"total_virtual_memory")]
        public long? TotalVirtualMemory
        {
            get;
            set;
        }
    }
}
