using System;
using System.Windows;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure.Cache;

/// <summary>
/// Keeps one loaded resource dictionary per source uri.
/// </summary>
internal interface IResourceDictionaryCache
{
    /// <summary>
    /// Returns true with the cached dictionary when the source is known; otherwise caches the given instance and returns false.
    /// </summary>
    Boolean TryGetOrAdd(Uri source, ResourceDictionary addableInstance, out ResourceDictionary resourceDictionary);
}
