// Stand-in for Prism 7.2 / Prism.DryIoc.Extensions 7.2: namespaces the callers import without using
// any of their types (Prism.Logging, Prism.Navigation, Prism.Container.Extensions).
namespace Prism.Logging
{
    internal static class NamespaceMarker { }
}

namespace Prism.Navigation
{
    internal static class NamespaceMarker { }
}

namespace Prism.Container.Extensions
{
    internal static class NamespaceMarker { }
}
