/*
 * Links a menu element to its animation and bounds components, filling either unset reference from
 * the same GameObject in Awake.
 */
using UnityEngine;

public class MenuElementPMGUI : MonoBehaviour
{
    public GameObjectAnimationPMGUI gameObjectAnimation;

    public BoundsObjectPMGUI boundsObject;

    public bool IsAnimationPlayable
    {
        get
        {
            // False when there is no animation component or its IsDefined is false.
            return gameObjectAnimation != null && gameObjectAnimation.IsDefined;
        }
    }

    protected virtual void Awake()
    {
        if (gameObjectAnimation == null) {
            gameObjectAnimation = GetComponent<GameObjectAnimationPMGUI>();
        }
        if (boundsObject == null) {
            boundsObject = GetComponent<BoundsObjectPMGUI>();
        }
    }
}
