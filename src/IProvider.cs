/*
 * A provider set up under a parent transform with ids, which can be switched on or off.
 */
using UnityEngine;

public interface IProvider
{
	event AdAction FalseBackFromBackgroundEvent;

	void Initialize(Transform parent, string[] ids);

	bool IsProviderEnable { get; set; }
}
