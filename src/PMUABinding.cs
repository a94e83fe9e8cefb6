using System.Runtime.InteropServices;

/**
 * Binding to communicate with the UnityAds library.
 */
public class PMUABinding
{

#if UNITY_IPHONE
	[DllImport("__Internal")]
	private static extern void _UAInit(string gameId, bool consent);

	[DllImport("__Internal")]
	private static extern bool _UAIsVideoReady(string placement);

	[DllImport("__Internal")]
    private static extern void _UAShowVideo(string placement);
	
	[DllImport("__Internal")]
	private static extern void _UAChangeConsent(bool consent);

#else
    private static void _UAInit(string gameId, bool consent)
    {
    }

    private static bool _UAIsVideoReady(string placement)
    {
        return false;
    }

    private static void _UAShowVideo(string placement)
    {
    }
	
	private static void _UAChangeConsent(bool consent)
    {
    }
#endif

    public static void Init(string gameId, bool consent)
    {
        _UAInit(gameId, consent);
    }

    public static bool IsVideoReady(string placement)
    {
        return _UAIsVideoReady(placement);
    }

    public static void ShowVideo(string placement)
    {
        _UAShowVideo(placement);
    }
	
	public static void ChangeConsent(bool consent)
    {
        _UAChangeConsent(consent);
    }
}
