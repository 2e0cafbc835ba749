// Stand-in for the Ounce dependency-injection library: the game only imports the namespace.
namespace Ounce.Dependency
{
    // A namespace is only seen from another assembly when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
