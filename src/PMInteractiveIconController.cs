/*
 * Turns press input on an icon object into a press-scale animation and a delayed click on the
 * bound PMInteractiveIcon. Touch handlers come from an ObserverColliderPMGUI that Awake hooks up.
 * Touch down shrinks the object to 0.9, cancel scales it back to 1, and touch up registers a
 * click. The click sets BlockIcon, so later presses are ignored until Show clears it, and the
 * icon's Clicked runs at the end of the frame. Animation ids are kept so that AnimMaster's stop
 * event can clear them.
 */
using System.Collections;
using PM.Utils;
using UnityEngine;

public class PMInteractiveIconController : MonoBehaviour
{
	public ObserverColliderPMGUI colliderPMGUI;

	private PMInteractiveIcon icon;

	public bool BlockIcon;

	private static bool clickRegistered;

	private const float SCALE_TO_VALUE = 0.9f;

	private const float SCALE_SPEED = 0.1f;

	private int scaleUpId = -1;

	private int scaleDownId = -1;

	public PMInteractiveIcon InteractiveIcon
	{
		get
		{
			return icon;
		}
		set
		{
			icon = value;
		}
	}

	private void Awake()
	{
		if (colliderPMGUI == null)
		{
			PM.Utils.PMLogger.LogWarning("InteractiveIcon [ " + base.transform.name + " ] MISSING ColliderPMGUI! ATTACH IT! FIXING!", this);
			// Falls back to the first child, trying the base collider component first and then the
			// extended one.
			GetColliderPMGUI();
		}
		colliderPMGUI.TouchDown += HandleTouchDown;
		colliderPMGUI.TouchUp += HandleTouchUp;
		colliderPMGUI.TouchCancel += HandleTouchCancel;
		AnimMaster.stopAnimationEvent += EndOfAnim;
	}

	private void GetColliderPMGUI()
	{
		Transform child = base.transform.GetChild(0);
		if (child == null)
		{
			PM.Utils.PMLogger.LogWarning("Interactive Icon [ " + base.transform.name + " ] MISSING TEXTURE! You must FIX IT!", this);
		}
		else
		{
			colliderPMGUI = child.GetComponent<ObserverColliderPMGUI>();
			if (colliderPMGUI == null)
			{
				colliderPMGUI = child.GetComponent<ExtendedObserverColliderPMGUI>();
			}
		}
	}

	private void HandleTouchCancel(ObserverTouchPMGUI touch)
	{
		if (scaleDownId != -1)
		{
			AnimMaster.StopCoroutine(scaleDownId);
		}
		scaleUpId = AnimMaster.ScaleTo(base.gameObject, Vector3.one, 0.05f);
	}

	private void HandleTouchDown(ObserverTouchPMGUI touch)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (BlockIcon)
		{
			return;
		}
		scaleDownId = AnimMaster.ScaleTo(base.gameObject, new Vector3(SCALE_TO_VALUE, SCALE_TO_VALUE, 1f), 0.05f);
	}

	private void HandleTouchUp(ObserverTouchPMGUI touch)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (BlockIcon)
		{
			return;
		}
			// clickRegistered is static, so every controller checks the same flag.
			if (!clickRegistered)
			{
				RegisterClick();
		}
	}

	/// <summary>
	/// Mouse path: returns the scale animation id, or -1 when the icon is blocked.
	/// </summary>
	public int MouseDown(Vector3 targetScale)
	{
		if (BlockIcon)
		{
			return -1;
		}
		scaleDownId = AnimMaster.ScaleTo(base.gameObject, targetScale, 0.05f);
		return scaleDownId;
	}

	public int MouseExit(Vector3 targetScale)
	{
		scaleUpId = AnimMaster.ScaleTo(base.gameObject, targetScale, 0.05f);
		return scaleUpId;
	}

	public void MouseUpAsButton()
	{
		ClickHandle();
	}

	private void ClickHandle()
	{
		StartCoroutine(WaitOneFrameBeforeClick());
	}

	private IEnumerator WaitOneFrameBeforeClick()
	{
		// Runs the icon's Clicked at the end of the current frame.
		yield return new WaitForEndOfFrame();
		if (icon != null)
		{
			icon.Clicked();
		}
	}

	private void RegisterClick()
	{
		// No click happens while the manager has touches off, and BlockIcon stays false in that
		// case.
		if (!icon.TouchesOn)
		{
			return;
		}
		BlockIcon = true;
		ClickHandle();
	}

	private void EndOfAnim(int id)
	{
		if (scaleDownId == id)
		{
			scaleDownId = -1;
			return;
		}
		if (scaleUpId == id)
		{
			scaleUpId = -1;
		}
	}
}
