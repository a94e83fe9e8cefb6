using System.Runtime.InteropServices;

public class PMWWWBinding
{
    [DllImport("__Internal")]
    private static extern void _PMDownloadXml(string urlString, float timeout, string id);

    /// <summary>
    /// Thin wrapper; the result is expected back through a native callback keyed by id.
    /// </summary>
    public static void PMDownloadXml(string urlString, float timeout, string id)
    {
        _PMDownloadXml(urlString, timeout, id);
    }
}
