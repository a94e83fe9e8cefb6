/*
 * Renders the attached camera once at Start, then destroys its GameObject.
 */
using UnityEngine;

public class PrerenderCamera : MonoBehaviour {

	void Start ()
	{
		var cam = GetComponent<Camera>();
		if (cam != null)
		{
			cam.Render();
		}

		DestroyImmediate(gameObject);
	}
}
