// Reads a report (a V2 SampleCollection, or a V1 upload when the root carries no DeviceType),
// validates it, prints each sample type with its count and each sample's SHA-256 hash, and writes
// the collection back as JSON (to the second argument, or to the console).
using System;
using System.IO;
using System.Security.Cryptography;
using EvteTo.UEM.DeviceSampling.Models.V1;
using EvteTo.UEM.DeviceSampling.Models.V2;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

if (args.Length < 1)
{
    Console.Error.WriteLine("usage: example <report.json> [out.json]");
    return 2;
}

var json = JObject.Parse(File.ReadAllText(args[0]));
var collection = json.ContainsKey(nameof(SampleCollection.DeviceType))
    ? json.ToObject<SampleCollection>()
    : SampleCollectionV1ToV2Mapper.Instance.Map(json);

var (isValid, error) = collection.TryValidate();
Console.WriteLine(isValid ? "valid" : $"invalid: {error}");

using var sha256 = SHA256.Create();
foreach (var (type, _) in SampleCollection.SampleCollectionMapping)
{
    if (!collection.TryGetValue(type, out var samples))
    {
        continue;
    }

    Console.WriteLine($"{type.Name}: {samples.Count}");
    foreach (BaseSample sample in samples)
    {
        Console.WriteLine($"  {Convert.ToHexString(sample.GetComputedHash(sha256, null))}");
    }
}

Console.WriteLine($"DynamicSample: {collection.DynamicSamples?.Count ?? 0}");
Console.WriteLine($"total: {collection.Count}");

var output = JsonConvert.SerializeObject(collection, Formatting.Indented);
if (args.Length > 1)
{
    File.WriteAllText(args[1], output);
}
else
{
    Console.WriteLine(output);
}

return isValid ? 0 : 1;
