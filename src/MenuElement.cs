/*
 * Base menu component that takes its animation and bounds from its own GameObject when they are
 * not assigned in the inspector. IsAnimationPlayable requires an animation that reports itself
 * defined.
 */
using UnityEngine;

public class MenuElement : MonoBehaviour
{
	public GameObjectAnimation gameObjectAnimation;
	public BoundsObject boundsObject;

	public bool IsAnimationPlayable {
		get { 
			return gameObjectAnimation != null && gameObjectAnimation.IsDefined; 
		}
	}

	/// <summary>
	/// Subclasses that override this must call base to get these references filled in.
	/// </summary>
	protected virtual void Awake ()
	{
		if (gameObjectAnimation == null) {
			gameObjectAnimation = GetComponent<GameObjectAnimation> ();
		}

		if (boundsObject == null) {
			boundsObject = GetComponent<BoundsObject> ();
		}
	}
}
