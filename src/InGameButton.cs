using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// In game input prototype button.
/// </summary>
public class InGameButton : MonoBehaviour, IPointerDownHandler
{
	public void OnPointerDown(PointerEventData eventData)
	{
		// Routes the EventSystems callback to the overload that subclasses override.
		OnPointerDown();
	}

	protected virtual void OnPointerDown()
	{
		Debug.Log(gameObject.name + " Was Clicked.");
	}
}
