using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.CodeDom.Compiler;
using System.Linq;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem
{
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("uem.entitlement_context", SchemaUri = "avro://uem/entitlement_context")]
	[ProtoContract(Name = "V1_Uem_EntitlementContext")]
	public sealed class EntitlementContext
	{
		[JsonIgnore]
		public ImmutableArray<Guid> SmartGroups
		{
			get
			{
				return SerializedSmartGroups.Select((Func<string, Guid>)((string val) =>
				{
					Guid? result = ConvertUemLogicalType.FromSerializedUuid(val);
					return result.HasValue ? result.GetValueOrDefault() : DefaultValue.For<Guid>();
				})).ToImmutableArray();
			}
			set
			{
				SerializedSmartGroups = value.Select((Func<Guid, string>)((Guid val) => ConvertUemLogicalType.ToSerializedUuid(val) ?? DefaultValue.For<string>())).ToList();
			}
		}

		[Alias("device")]
		[JsonProperty("device")]
		[ProtoMember(1, Name = "device")]
		public Device Device { get; set; } = DefaultValue.For<Device>();

		[Alias("user")]
		[JsonProperty("user")]
		[ProtoMember(2, Name = "user")]
		public EnrollmentUser User { get; set; } = DefaultValue.For<EnrollmentUser>();

		[Alias("smart_groups")]
		[JsonProperty("smart_groups")]
		[ProtoMember(3, Name = "smart_groups")]
		public List<string> SerializedSmartGroups { get; set; } = new List<string>();
	}
}
