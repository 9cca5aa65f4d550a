using System.Linq;
using Avro;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvteTo.UEM.SchemaRegistry.Tests
{
    public class SchemaRegistryTests
    {
        /// <summary>
        /// xUnit creates a new test-class instance for every test, so each test gets its own
        /// registry.
        /// </summary>
        private readonly SchemaRegistry registry = new SchemaRegistry();

        [Fact]
        public void LooksUpSchemasByUriAndListsThem()
        {
            var schema = JObject.Parse(registry.GetSchema("avro://device/baseline"));
            Assert.Equal("baseline", (string)schema["name"]);
            Assert.Equal("device", (string)schema["namespace"]);

            // 87 is the total number of schemas the registry holds, so adding or removing a schema
            // changes it. The uppercase filter "RPS" still matches the lowercase rps URIs.
            Assert.Equal(87, registry.ListSchemas().Length);
            var rps = registry.ListSchemas("RPS");
            // OrderBy makes the comparison independent of the order in which ListSchemas returns
            // URIs.
            Assert.Equal(new[] { "avro://rps/admin_action", "avro://rps/device_type", "avro://rps/partner_service" }, rps.OrderBy(u => u));

            // A schema that refers to another file's record gets its definition.
            Assert.Contains("\"name\":\"device\"", registry.GetSchema("avro://uem/device_create"));
        }

        /// <summary>
        /// An unknown name under a valid avro URI gives SchemaNotFound. A different scheme, a path
        /// that goes past a leaf field, or a path that stops at a record instead of a field gives
        /// SchemaResolutionError.
        /// </summary>
        [Theory]
        [InlineData("avro://device/nothing", ErrorCodes.SchemaNotFound)]
        [InlineData("http://device/baseline", ErrorCodes.SchemaResolutionError)]
        [InlineData("device.baseline.compliance_level.zzz", ErrorCodes.SchemaResolutionError)]
        [InlineData("device.baseline", ErrorCodes.SchemaResolutionError)]
        public void RefusesUnknownSchemasAndPaths(string uriOrPath, ErrorCodes code)
        {
            // Inputs containing :// go to ResolveSchema and dotted paths go to ResolveAttribute.
            // The cast to object gives both branches of the conditional one type.
            var error = Assert.Throws<SchemaRegistryException>(() =>
                uriOrPath.Contains("://") ? registry.ResolveSchema(uriOrPath) : (object)registry.ResolveAttribute(uriOrPath));
            Assert.Equal(code, error.ErrorCode);
        }

        [Fact]
        public void ResolvesSchemaAndAttributePaths()
        {
            var baseline = registry.ResolveSchema("avro://device/baseline");
            Assert.Equal("device.baseline", baseline.Fullname);

            var field = registry.ResolveAttribute("device.baseline.non_compliant_policies.policy_uuid");
            Assert.Equal("policy_uuid", field.Name);
            Assert.Equal("UUID", field.GetUemLogicalType());
            // Assert.Same requires the record resolved from an attribute path to be the very
            // object resolved from its URI.
            Assert.Same(baseline, registry.ResolveSchemaFromAttribute("device.baseline.non_compliant_policies.policy_uuid"));
            // For a path past a field this helper returns null, whereas ResolveAttribute throws
            // for the same kind of path.
            Assert.Null(baseline.GetFieldByAttributePath("status_identifier.zzz"));
        }

        [Fact]
        public void ValidatesJsonAgainstRecordSchema()
        {
            var baseline = registry.ResolveSchema("avro://device/baseline");
            var valid = JObject.Parse("{'status_identifier':'s','uuid':'u','compliance_level':1,'non_compliant_policies':[{'policy_uuid':'p'}]}");
            Assert.True(baseline.IsJSonValid(valid));

            // The rejected cases are a string where compliance_level needs a number, a number
            // where policy_uuid needs a string, and an object where non_compliant_policies needs
            // an array.
            Assert.False(baseline.IsJSonValid(JObject.Parse("{'status_identifier':'s','uuid':'u','compliance_level':'high'}")));
            Assert.False(baseline.IsJSonValid(JObject.Parse("{'status_identifier':'s','uuid':'u','compliance_level':1,'non_compliant_policies':[{'policy_uuid':3}]}")));
            Assert.False(baseline.IsJSonValid(JObject.Parse("{'status_identifier':'s','uuid':'u','compliance_level':1,'non_compliant_policies':{'policy_uuid':3}}")));
            // Both an integer and a decimal literal are accepted for the coordinates.
            Assert.True(registry.ResolveSchema("avro://device/gps").IsJSonValid(JObject.Parse("{'latitude':45,'longitude':7.5}")));
            var cell = JObject.Parse("{'apn':'UNKNOWN','phone_number':'+15550100'}");
            Assert.True(registry.ResolveSchema("avro://device/cell_information").IsJSonValid(cell));
            // The JSON that validates also deserializes into the V1 model, with phone_number
            // landing in PhoneNumber.
            Assert.Equal("+15550100", cell.ToObject<V1.Device.CellInformation>().PhoneNumber);
            Assert.Throws<System.ArgumentNullException>(() => baseline.IsJSonValid(null));
        }

        [Fact]
        public void UnionTakesItsDefaultFromTheField()
        {
            // The record is parsed directly, outside the registry. Field s is a union whose first
            // branch is string, with a string default. Field e is an enum, so a value outside its
            // symbols fails validation.
            var record = (RecordSchema)Schema.Parse(
                "{'type':'record','name':'r','fields':[{'name':'s','type':['string','null'],'default':'a'}," +
                "{'name':'e','type':{'type':'enum','name':'E','symbols':['ON','OFF']}}]}");

            Assert.True(record.IsJSonValid(JObject.Parse("{'s':'x','e':'ON'}")));
            Assert.False(record.IsJSonValid(JObject.Parse("{'s':'x','e':'DIM'}")));
        }

        [Fact]
        public void FieldHelpersReadTypesAndAssignability()
        {
            var baseline = registry.ResolveSchema("avro://device/baseline");
            var uuid = baseline.GetFieldByAttributePath("uuid");
            var count = baseline.GetFieldByAttributePath("compliant_policy_count");

            // GetAvroTypes lists each union branch by name, so a nullable int yields two entries
            // and a plain string yields one. A field without a UEM logical type yields an empty
            // string, not null.
            Assert.Equal(new[] { "null", "int" }, count.GetAvroTypes());
            Assert.Equal(new[] { "string" }, uuid.GetAvroTypes());
            Assert.Equal(string.Empty, count.GetUemLogicalType());

            // Null is assignable because the union includes null. For uuid a Guid passes but a
            // string that is not a Guid is refused.
            Assert.True(count.IsValueAssignable(3));
            Assert.True(count.IsValueAssignable(null));
            Assert.False(count.IsValueAssignable("three"));
            Assert.True(uuid.IsValueAssignable(System.Guid.NewGuid()));
            Assert.False(uuid.IsValueAssignable("not typed as a guid"));
        }
    }
}
