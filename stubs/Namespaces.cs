// Stand-in: namespaces of DOTween, A* Pathfinding and HeavyDutyInspector that the scripts name in using-directives only.
namespace DG.Tweening.Core
{
    public static class NamespaceMarker { }
}
namespace DG.Tweening.Plugins
{
    public static class NamespaceMarker { }
}
namespace Pathfinding.RVO
{
    public static class NamespaceMarker { }
}
namespace Pathfinding.Util
{
    public static class NamespaceMarker { }
}
namespace HeavyDutyInspector
{
    public static class NamespaceMarker { }
}
namespace DG.Tweening.Plugins.Options
{
    public static class NamespaceMarker { }
}
namespace Pathfinding.RVO.Sampled
{
    public static class NamespaceMarker { }
}
namespace Pathfinding.RVO.Examples
{
    public static class NamespaceMarker { }
}
