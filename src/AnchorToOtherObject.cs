/*
 * Finds and caches, in edit mode as well, the Transform of an object carrying anchorTag, and
 * returns null while no such object exists.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnchorToOtherObject : MonoBehaviour
{
    public string anchorTag = string.Empty;
    public bool individualRotation = false;

    private Transform anchorTransform;
    /// <summary>
    /// Searches again on each access while nothing is cached or the cached object is destroyed.
    /// </summary>
    private Transform AnchorTransform
    {
        get
        {
            if (anchorTransform == null)
            {
                GameObject anchorObject = GameObject.FindWithTag(anchorTag);
                if (anchorObject != null)
                    anchorTransform = anchorObject.transform;
            }
            return anchorTransform;
        }
    }
}
