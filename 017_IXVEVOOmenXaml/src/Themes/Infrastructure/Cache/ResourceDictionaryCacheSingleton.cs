/*
 * Exposes one ResourceDictionaryCache, created empty, as IResourceDictionaryCache through the
 * AbstractSingleton base.
 */
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure.Cache;

[ExcludeFromCodeCoverage]
internal sealed class ResourceDictionaryCacheSingleton : AbstractSingleton<ResourceDictionaryCacheSingleton, IResourceDictionaryCache>
{
    public ResourceDictionaryCacheSingleton() : base(new ResourceDictionaryCache())
    {
    }
}
