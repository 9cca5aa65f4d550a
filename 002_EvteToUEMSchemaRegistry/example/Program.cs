// Given a schema URI and a JSON payload file: prints the schema, whether the payload is valid
// against it, and round-trips a valid payload through EventProtocol in JSON and PROTOBUF. The exit
// code is 1 for an invalid payload or when the library refuses the URI or the schema.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EvteTo.UEM.SchemaRegistry;
using EvteTo.UEM.SchemaRegistry.V1.Uem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

if (args.Length != 2)
{
    Console.Error.WriteLine("usage: example <schema-uri> <payload.json>");
    return 2;
}

var registry = new SchemaRegistry();
var payload = JObject.Parse(File.ReadAllText(args[1]));
bool isValid;
try
{
    Console.WriteLine(registry.GetSchema(args[0]));
    isValid = registry.ResolveSchema(args[0]).IsJSonValid(payload);
}
catch (Exception ex) when (ex is SchemaRegistryException or InvalidOperationException)
{
    // An unknown URI, or a schema the validators don't support (a map).
    Console.Error.WriteLine(ex.Message);
    return 1;
}

Console.WriteLine($"valid: {isValid}");
if (!isValid)
{
    return 1;
}

var type = typeof(AliasAttribute).Assembly.GetExportedTypes()
    .Single(t => t.GetCustomAttribute<AliasAttribute>()?.SchemaUri == args[0]);
var value = payload.ToObject(type);
var expected = JToken.FromObject(value);
var factory = new PayloadFormatSerializerFactory();
foreach (var format in Enum.GetValues<EventProtocol.SupportedPayloadFormat>())
{
    var envelope = new EventProtocol { PayloadFormat = format, TenantUuid = Guid.NewGuid(), TimeStamp = DateTimeOffset.UtcNow };
    await envelope.SetPayloadAsync((dynamic)value, factory);
    var back = await envelope.GetPayloadAsync(factory);
    Console.WriteLine($"{format}: {envelope.PayloadSchemaName}, {envelope.Payload.Length} bytes, round-trip equal: {JToken.DeepEquals(expected, JToken.FromObject(back))}");
}

return 0;
