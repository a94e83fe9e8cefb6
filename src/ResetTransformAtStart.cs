/*
 * At Start, detaches from the parent, puts the object at the world origin with identity rotation
 * and unit scale, then reattaches it.
 */
using UnityEngine;

public class ResetTransformAtStart : MonoBehaviour {

    void Start()
    {
        Transform parent = transform.parent;
        transform.parent = null;
        transform.position = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        transform.parent = parent;
    }
}
