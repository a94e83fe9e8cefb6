using UnityEngine;

/// <summary>
/// Shows the dpad base and knob only while the dynamic dpad has a touch, and hides both otherwise.
/// </summary>
public class ExampleDpadRendering : MonoBehaviour
{
	// This is an example of how to handle rendering simple X and Y dpad with a background dpad and knob that is animated accordingly.
	// You can of course do much more advanced dpads by swapping the textures, playing animations, etc.
	// Also, we'll assume that the native resolution has already been chosen and the camera is orthographic and is sized correctly.
	
	// Public variables
	public DynamicDpad dynamicDpad; // This links to a dynamicDpad
	/// <summary>
	/// The knob's world position is set directly, so it does not matter that it is nested under
	/// this object.
	/// </summary>
	public GameObject dpad; // We'll usually have a dpad as the fixed position on the screen keeping track of the base
	public GameObject dpadKnob; // And we'll have one that moves around within the dpads range giving the player feedback.
	
	// This handles the rendering of the dpad
	// Because this is a very simple dpad (just an X and Y) we update it in Update.
	void Update()
	{
		// Make sure we have a reference to a dynamicDpad before doing anything
		if(dynamicDpad != null)
		{
			// If we have a touch we're going to need to ensure the dpad and dpadKnob are in the correct positions
			if(dynamicDpad.HasTouch)
			{
				// However, we need to make sure our reference to the dpad isn't null first.
				if(dpad != null)
				{
					// We are technically moving the base to the position of the touch here (since this dpad is dynamic.
					// GetWorld takes the point from screen space to world space for you at the z you provide.
					dpad.transform.position = dynamicDpad.GetWorld(dpad.transform.position.z);
					
					// If the dpad isn't active, we should activate it.
					if(dpad.gameObject.activeInHierarchy != dynamicDpad.HasTouch)
					{
						// Since they are nested, even if the dpadGameObject is active if the parent is inactive then it still won't draw to the screen!
						dpad.SetActive(dynamicDpad.HasTouch);
					}
				}
				
				// Ditto as above, but we've assumed that the knob is nested inside the dpad GameObject.
				if(dpadKnob != null)
				{
					// GetKnobWorld translates the dpads knob position from screen space to world space.
					// When it isn't constrained (rectmode) it returns coordinates in an unit square, otherwise it's constrained by the sizes set in the dpad.
					dpadKnob.transform.position = dynamicDpad.GetKnobWorld(dpadKnob.transform.position.z);
					
					// If the dpadKnob isn't active, we should activate it.
					if(dpadKnob.gameObject.activeInHierarchy != dynamicDpad.HasTouch)
					{
						// Since they are nested, even if the dpadGameObject is active if the parent is inactive then it still won't draw to the screen!
						dpadKnob.SetActive(dynamicDpad.HasTouch);
					}
				}
			}
			else
			{
				// Check the active state of the dpad (and make sure it's not null again).
				if(dpad != null && dpad.gameObject.activeInHierarchy != dynamicDpad.HasTouch)
				{
					// If it needs to be changed, update it
					dpad.SetActive(dynamicDpad.HasTouch);
				}
				
				// Ditto
				if(dpadKnob != null && dpadKnob.gameObject.activeInHierarchy != dynamicDpad.HasTouch)
				{
					// With no touch HasTouch is false, so both objects get deactivated, and only
					// when their state actually differs.
					dpadKnob.SetActive(dynamicDpad.HasTouch);
				}
			}
		}
	}
}
