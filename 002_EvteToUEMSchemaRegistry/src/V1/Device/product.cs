using Avro;
using Avro.Specific;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.CodeDom.Compiler;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    /// <summary>
    /// Product
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoContract(Name = "V1_Device_Product")]
    [Alias("device.product", SchemaUri = "avro://device/product")]
    public sealed class Product
    {
        [JsonIgnore]
        public global::System.Guid ProductUuid { get => ConvertUemLogicalType.FromSerializedUuid(SerializedProductUuid) ?? DefaultValue.For<global::System.Guid>(); set => SerializedProductUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<global::System.String>(); }

        [Alias("product_uuid")]
        [ProtoMember(1, Name = "product_uuid")]
        [JsonProperty("product_uuid")]
        public string SerializedProductUuid { get; set; } = DefaultValue.For<global::System.String>();
        
        
        [Alias("product_version")]
        [ProtoMember(2, Name = "product_version")]
        [JsonProperty("product_version")]
        public int ProductVersion { get; set; } = DefaultValue.For<global::System.Int32>();
        
        
        [Alias("compliance_status")]
        [ProtoMember(3, Name = "compliance_status")]
        [JsonProperty("compliance_status")]
        public Product.ProductComplianceStatus ComplianceStatus { get; set; } = DefaultValue.For<Product.ProductComplianceStatus>();
        
        
        [Alias("job")]
        [ProtoMember(4, Name = "job")]
        [JsonProperty("job")]
        public Product.JobData Job { get; set; } = DefaultValue.For<Product.JobData>();
        
        
        /// <summary>
        /// ProductComplianceStatus
        /// </summary>
        [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [ProtoContract(Name = "V1_Device_Product_ProductComplianceStatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ProductComplianceStatus
        {
            COMPLIANT,
            NON_COMPLIANT_IN_PROGRESS,
            NON_COMPLIANT_FAILED,
            NON_COMPLIANT_MUST_PUSH,
            NON_COMPLIANT_DEPENDENT
        }
        
        /// <summary>
        /// JobData
        /// </summary>
        [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [ProtoContract(Name = "V1_Device_Product_JobData")]
        public sealed class JobData
        {
            [JsonIgnore]
            public global::System.Guid Uuid { get => ConvertUemLogicalType.FromSerializedUuid(SerializedUuid) ?? DefaultValue.For<global::System.Guid>(); set => SerializedUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<global::System.String>(); }

            [Alias("uuid")]
            [ProtoMember(1, Name = "uuid")]
            [JsonProperty("uuid")]
            public string SerializedUuid { get; set; } = DefaultValue.For<global::System.String>();
            
            
            [Alias("execution_logs")]
            [ProtoMember(2, Name = "execution_logs")]
            [JsonProperty("execution_logs")]
            public string ExecutionLogs { get; set; }
            
            
            [Alias("retry_count")]
            [ProtoMember(3, Name = "retry_count")]
            [JsonProperty("retry_count")]
            public int RetryCount { get; set; } = DefaultValue.For<global::System.Int32>();
            
            
            [Alias("updated_at")]
            [ProtoMember(4, Name = "updated_at")]
            [JsonProperty("updated_at")]
            public string UpdatedAt { get; set; }
            
            
            [Alias("job_status")]
            [ProtoMember(5, Name = "job_status")]
            [JsonProperty("job_status")]
            public Product.JobData.ProductJobStatus JobStatus { get; set; } = DefaultValue.For<Product.JobData.ProductJobStatus>();
            
            
            /// <summary>
            /// ProductJobStatus
            /// </summary>
            [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
            [ProtoContract(Name = "V1_Device_Product_JobData_ProductJobStatus")]
            [JsonConverter(typeof(StringEnumConverter))]
            public enum ProductJobStatus
            {
                COMPLETED,
                DELIVERED,
                FAILED,
                DETACHED,
                QUEUED,
                DEFERRED,
                STARTED,
                DELETED,
                WAITING,
                CANCELLED
            }
        }
    }
}
