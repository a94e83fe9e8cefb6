// Stand-in for Unity's GUIUtility: the system clipboard, kept as a plain string of this run.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }
}
