using UnityEngine;

/// <summary>
/// A slot that shows one promoted app's icon at a time (PMInteractiveIcon, or a core icon behaviour
/// registered with PMInteractiveIconsManager.RegisterCoreIcon).
/// </summary>
public interface IInteractiveIcon
{
	event PMActionInt IconClikedEvent;

	event PMActionInt IconShowEvent;

	event PMAction<GameObjectAnimationPMGUI, int> IconHideEvent;

	event PMAction<GameObjectAnimationPMGUI, int> ShowIconFailEvent;

	int Id { get; }

	string Appid { get; }

	int X { get; }

	int Y { get; }

	bool IsSceneIcon { get; }

	bool IconObjectExists();

	bool Show(string appId);

	void Hide(float timeToHide);

	void RepositionIcon(Vector2 oldScreenResolution);

	string GetCreative();
}
