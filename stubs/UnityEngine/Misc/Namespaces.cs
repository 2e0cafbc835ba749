// Stand-in for Unity: the namespaces UnityEngine.Scripting and UnityEngine.Networking, imported by the game but not used.
namespace UnityEngine.Scripting
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}
