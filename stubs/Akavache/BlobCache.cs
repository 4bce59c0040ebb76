// Stand-in for Akavache: an in-memory object cache (values kept as JSON) with observable results (no registry serves it here).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    public static class Registrations
    {
        public static void Start(string applicationName) => BlobCache.ApplicationName = applicationName;
    }

    public static class BlobCache
    {
        public static string ApplicationName { get; set; }

        public static InMemoryBlobCache InMemory { get; } = new InMemoryBlobCache();

        /// <summary>
        /// Does nothing in this stub, unlike Akavache, which sets up its cache services here; the
        /// InMemory cache works without it.
        /// </summary>
        public static void EnsureInitialized() { }
    }

    public sealed class InMemoryBlobCache
    {
        private readonly ConcurrentDictionary<string, (string Json, DateTimeOffset Expires)> entries = new ConcurrentDictionary<string, (string, DateTimeOffset)>();

        public IObservable<T> GetObject<T>(string key) => Observable.Defer(() =>
            entries.TryGetValue(key, out var entry) && entry.Expires > DateTimeOffset.Now
                ? Observable.Return(JsonConvert.DeserializeObject<T>(entry.Json))
                : Observable.Throw<T>(new KeyNotFoundException($"The given key '{key}' was not present in the cache.")));

        public IObservable<Unit> InsertObject<T>(string key, T value, TimeSpan expiration)
        {
            entries[key] = (JsonConvert.SerializeObject(value), DateTimeOffset.Now + expiration);
            return Observable.Return(Unit.Default);
        }
    }
}
