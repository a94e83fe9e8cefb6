// Stand-in for namespaces of third-party libraries that the code imports without using anything from them (SmartLocalization, InControl, Polenter's SharpSerializer, SimpleAnalytics, AOT, Private, Tools, GraphicsQualitySystem).
// Each holds one public placeholder type only so that its `using` compiles (an internal type would not make the namespace visible to the game's assembly).
namespace SmartLocalization
{
    public static class NamespaceStandIn {}
}

namespace InControl
{
    public static class NamespaceStandIn {}
}

namespace Polenter.Serialization
{
    public static class NamespaceStandIn {}
}

namespace SimpleAnalytics
{
    public static class NamespaceStandIn {}
}

namespace AOT
{
    public static class NamespaceStandIn {}
}

namespace Private
{
    public static class NamespaceStandIn {}
}

namespace Tools
{
    public static class NamespaceStandIn {}
}

namespace GraphicsQualitySystem
{
    public static class NamespaceStandIn {}
}
