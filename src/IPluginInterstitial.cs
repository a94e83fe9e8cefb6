/// <summary>
/// Reports whether an interstitial plugin has been initialized.
/// </summary>
public interface IPluginInterstitial
{
	bool IsInitialized();
}
