using Avro;
using Newtonsoft.Json.Linq;

namespace EvteTo.UEM.SchemaRegistry.JSON
{
    /// <summary>
    /// Accepts any token for null-typed schemas.
    /// </summary>
    internal sealed class NullValidator : IAvroTypeValidator
    {
        internal NullValidator()
        {
            this.Type = JTokenType.Null;
            // Schema is always null here, so callers cannot read it from this validator.
            this.Schema = null;
        }

        public JTokenType Type { get; }

        public Schema Schema { get; }

        public bool IsValid(JToken jToken)
        {
            // If this function is called, typically the value being checked is null.
            // This function fixates true because all spots with "null" in this schema validator is
            // to be treated as valid data.
            return true;
        }
    }
}
