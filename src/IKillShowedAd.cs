/// <summary>
/// Lets a caller close an ad that is being shown.
/// </summary>
public interface IKillShowedAd
{
	void KillShowedAd();
}
