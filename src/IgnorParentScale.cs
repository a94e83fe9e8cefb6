/*
 * Each frame, sets this object's local X scale to the inverse of the parent's local X scale, so a
 * parent X of 2 gives 0.5, and forces local Y and Z to 1.
 */
using UnityEngine;

public class IgnorParentScale : MonoBehaviour {
    private Vector3 localScale;

	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        if (transform.parent != null)
        {

            // At 0.01 or below, including negative values, the reciprocal is skipped and X
            // collapses to 0.
            if (transform.parent.localScale.x > 0.01f)
            {
                transform.localScale = new Vector3(1f / transform.parent.localScale.x, 1, 1);
                
            }
            else
            {
                transform.localScale = new Vector3(0, 1, 1);
            }

        }
	}
}
