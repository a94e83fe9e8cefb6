// Stand-in for Prime31's P31 and P31RestKit namespaces, which the code imports without using anything from them.
namespace P31
{
    // Placeholder: makes `using P31;` compile; nothing from this namespace is used.
    public static class NamespaceStandIn {}
}

namespace P31RestKit
{
    // Placeholder: makes `using P31RestKit;` compile; nothing from this namespace is used.
    public static class NamespaceStandIn {}
}
