using System.Runtime.InteropServices;

/**
 * Binding to communicate with the AppTracker plugin.
 */
public class PMTrackerBinding
{

#if UNITY_IPHONE
	[DllImport("__Internal")]
	private static extern void _PMTryOpenUrl(string urlString);
#else
    private static void _PMTryOpenUrl(string urlString)
    {
    }
#endif

    /**
     * Method to open a given URL and send the required tracking information.
     * @param: urlString - URL to be open.
     */
    public static void PMTryOpenUrl(string urlString)
    {
        _PMTryOpenUrl(urlString);
    }
}
