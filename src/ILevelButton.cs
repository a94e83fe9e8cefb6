/// <summary>
/// A button of the level list: it loads its level, and its touch collider is wired to the list
/// while it is shown there.
/// </summary>
public interface ILevelButton
{
	ObserverCollider observerCollider { get; }

	void LoadLevel();
}
