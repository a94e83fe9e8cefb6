/*
 * Provides a scene-wide lookup for a component whose Explode method takes explosion parameters but
 * only logs an error; none of the arguments are used and no force is applied.
 */
using UnityEngine;

public class MineManager : MonoBehaviour
{
	private static MineManager _instance;
	public static MineManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(MineManager)) as MineManager;
			}
			return _instance;
		}
	}

    void Awake()
    {
	
    }

    public void Explode(Vector3 explosionPosition, Rigidbody target, float explosionForceMultiplier, float explosionRadius, float upwardsModifier)
    {
        Debug.LogError("Mine Manager is disable. Removed NcEffects. Ask Jordan:)");
    }
}
