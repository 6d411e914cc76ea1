// Stand-in for namespaces that the game imports but uses nothing from (Anti-Cheat Toolkit, Soomla Store, Unity UI); each holds one internal placeholder type, NamespaceAnchor, only so that the namespace exists.

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Soomla.Store
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.UI
{
    internal static class NamespaceAnchor
    {
    }
}
