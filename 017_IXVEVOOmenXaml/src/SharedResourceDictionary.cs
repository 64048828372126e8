/*
 * Outside the designer, setting Source first asks a cache for a dictionary for that URI. On a hit
 * it merges that dictionary instead of loading the URI; otherwise it loads normally.
 */
using System;
using System.Windows;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Cache;

namespace IXVEVO.Omen.Xaml
{
    public class SharedResourceDictionary : ResourceDictionary
    {
        private readonly IResourceDictionaryCache _sharedResourceDictionaryCache;
        private Uri _source;

        /// <summary>
        /// XAML needs this parameterless constructor, which uses the process-wide cache singleton.
        /// </summary>
        public SharedResourceDictionary() : this(ResourceDictionaryCacheSingleton.Instance)
        {
        }

        /// <summary>
        /// Lets another cache be supplied within the assembly.
        /// </summary>
        internal SharedResourceDictionary(IResourceDictionaryCache sharedResourceDictionaryCache) => _sharedResourceDictionaryCache = sharedResourceDictionaryCache;

        public new Uri Source
        {
            // Returns the stored URI because base.Source stays unset on a cache hit.
            get => DesignMode.IsEnabled ? base.Source : _source;
            set
            {
                // A null value is ignored, so the previous Source stays.
                if(value == null)
                    return;
                
                _source = value;
                
                // In the designer the cache is bypassed and the URI loads directly.
                if (DesignMode.IsEnabled)
                {
                    base.Source = value;
                    return;
                }

                // This instance is passed with the URI. On success the returned dictionary is
                // merged in.
                if (_sharedResourceDictionaryCache.TryGetOrAdd(value, this, out var result))
                {
                    MergedDictionaries.Add(result);
                    return;
                }
                
                base.Source = value;
            }
        }
    }
}
