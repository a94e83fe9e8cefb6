/// <summary>
/// Passes the user's ad consent, or a change to it, on to a provider.
/// </summary>
public interface IConsent
{
	void SetConsent(bool hasConsent);

	void ChangeConsent(bool changeConsent);
}
