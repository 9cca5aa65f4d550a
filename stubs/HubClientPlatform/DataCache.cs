// Stand-in for the hub client platform's data cache (the hub service can't be had here): each
// table is a file "{table}.cache" under the client's folder, one "key<TAB>message as JSON" line per
// entry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using EvteTo.Hub.ClientPlatform.Api;

namespace EvteTo.Hub.ClientPlatform.Client
{
    public static class ClientExtensionsDataCache
    {
        public static Task<bool> SetDataCacheSettingsAsync(IClient client, string table, CacheSettings settings)
        {
            return Task.FromResult(client.ConnectionState == HostConnectionState.Connected);
        }

        /// <summary>
        /// Stores the entry under key and returns the key; null when not connected.
        /// </summary>
        public static Task<string> SetDataAsync(IClient client, string table, string key, IMessage data)
        {
            if (client.ConnectionState != HostConnectionState.Connected || string.IsNullOrEmpty(key))
            {
                return Task.FromResult<string>(null);
            }

            var entries = DataCacheTables.Load(Folder(client), table);
            entries[key] = JsonFormatter.Default.Format(data);
            DataCacheTables.Save(Folder(client), table, entries);
            return Task.FromResult(key);
        }

        /// <summary>
        /// Deletes the entry, or every entry starting with the text before a trailing '*'.
        /// </summary>
        public static Task<bool> DeleteDataAsync(IClient client, string table, string filter)
        {
            if (client.ConnectionState != HostConnectionState.Connected)
            {
                return Task.FromResult(false);
            }

            var entries = DataCacheTables.Load(Folder(client), table);
            var prefix = filter.TrimEnd('*');
            foreach (var key in entries.Keys.Where(k => filter.EndsWith("*") ? k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) : k == filter).ToList())
            {
                entries.Remove(key);
            }

            DataCacheTables.Save(Folder(client), table, entries);
            return Task.FromResult(true);
        }

        private static string Folder(IClient client) => ((HubClient)client).DataFolder;
    }

    internal static class DataCacheTables
    {
        private static readonly object Sync = new object();

        public static Dictionary<string, string> Load(string folder, string table)
        {
            lock (Sync)
            {
                var path = Path.Combine(folder, table + ".cache");
                return File.Exists(path)
                    ? File.ReadAllLines(path).Select(l => l.Split(new[] { '\t' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
            }
        }

        public static void Save(string folder, string table, Dictionary<string, string> entries)
        {
            lock (Sync)
            {
                File.WriteAllLines(Path.Combine(folder, table + ".cache"), entries.Select(e => e.Key + "\t" + e.Value));
            }
        }

        /// <summary>
        /// One message, or all of them as a dictionary when type is a dictionary.
        /// </summary>
        public static object Read(string folder, string table, string key, Type type)
        {
            var entries = Load(folder, table);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var messageType = type.GetGenericArguments()[1];
                var all = (IDictionary)Activator.CreateInstance(type);
                foreach (var entry in entries)
                {
                    all[entry.Key] = Parse(messageType, entry.Value);
                }

                return all;
            }

            return entries.TryGetValue(key ?? string.Empty, out var json) ? Parse(type, json) : null;
        }

        private static IMessage Parse(Type messageType, string json)
        {
            var descriptor = (MessageDescriptor)messageType.GetProperty("Descriptor").GetValue(null);
            return JsonParser.Default.Parse(json, descriptor);
        }
    }
}
