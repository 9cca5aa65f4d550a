using System;

namespace EvteTo.UEM.SchemaRegistry
{
	/// <summary>
	/// Describes the name of an item in the event schema.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Property
		, Inherited = true
		, AllowMultiple = false)]
	public sealed class AliasAttribute : System.Attribute
	{
		/// <summary>
		/// Url of the avro schema defining this schema item.
		/// </summary>
		public string SchemaUri { get; set; } = string.Empty;
		/// <summary>
		/// Instantiates a new instance of the <see cref="AliasAttribute"/> attribute.
		/// </summary>
		/// <param name="value">Name of the alias</param>
		public AliasAttribute(string value)
		{
			Value = value;
		}
		/// <summary>
		/// Returns the name of the alias
		/// </summary>
		public string Value { get; }
	}
}
