/*
 * Maps each source Uri to the first ResourceDictionary stored for it. TryGetOrAdd takes _cacheLock
 * around every read and write it makes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure.Cache;

internal sealed class ResourceDictionaryCache : IResourceDictionaryCache
{
    // NOT PERF
    // Internal use only to out puts status.
    internal IReadOnlyDictionary<Uri, ResourceDictionary> ReadOnlyCache => new ReadOnlyDictionary<Uri, ResourceDictionary>(_cache);
    private readonly IDictionary<Uri, ResourceDictionary> _cache;
    private readonly Object _cacheLock = new Object();

    internal ResourceDictionaryCache()
    {
        _cache = new Dictionary<Uri, ResourceDictionary>();
    }
    internal ResourceDictionaryCache(IReadOnlyDictionary<Uri, ResourceDictionary> cache) : this()
    {
        foreach (KeyValuePair<Uri, ResourceDictionary> item in cache)
        {
            _cache.Add(item);
        }
    }

    public Boolean TryGetOrAdd(Uri source, ResourceDictionary addableInstance, out ResourceDictionary resourceDictionary)
    {
        // This first lookup holds the lock only for the read, so an existing entry is returned
        // after a short lock.
        Boolean found;
        lock (_cacheLock)
        {
            found = _cache.TryGetValue(source, out resourceDictionary!);
        }
        if (!found)
        {
            lock (_cacheLock)
            {
                // Checked again inside the second lock because another caller may have added the
                // Uri after the first lookup; a plain Add would then throw on the duplicate key.
                if (!_cache.TryGetValue(source, out resourceDictionary!))
                {
                    resourceDictionary = addableInstance;
                    _cache.Add(source, resourceDictionary);
                    // false means addableInstance was stored and is returned; true means an
                    // earlier entry was found and addableInstance was ignored.
                    return false;
                }
            }
        }

        return true;
    }
}
