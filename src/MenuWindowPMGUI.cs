/*
 * Drives a window through Closed, Opening, Open and Closing, telling MenuManagerPMGUI at the start
 * of each transition and again at its end. Open and Close play the animation forwards or in
 * reverse and finish from its AnimationFinished event; the Immediate variants finish at once, and
 * they are used when no animation can play. When the animation has Move data it sets the position
 * (rewound when hidden, last frame when shown); otherwise the window is snapped onto the camera or
 * beyond its screen edge. A running transition is finished before a new one starts, so each
 * OnMenuOpen or OnMenuClose gets its matching end call.
 */
using UnityEngine;

/// <summary>
/// PMGUI twin of MenuWindow for MenuManagerPMGUI: a window that registers once the GUI camera
/// exists, opens onto the camera and closes beyond a screen edge, with its own animation or at
/// once. Child animations are not played.
/// </summary>
public class MenuWindowPMGUI : MenuElementPMGUI
{
	/// <summary>
	/// Opening and Closing last until FinishOpening or FinishClosing runs.
	/// </summary>
	public enum MenuState
	{
		Closed,
		Open,
		Closing,
		Opening
	}

	public ScreenEdgePosition defaultOffscreenPosition = ScreenEdgePosition.Bottom;
	public Vector2 defaultOffscreenMargin;
	public bool useLocalPosition = true;
	public bool isLockingMenu = true;
	public bool isDefault;

	/// <summary>
	/// True only while an Open or Close animation plays with its finish handler subscribed.
	/// </summary>
	public bool IsAnimating { get; private set; }
	public MenuState CurrentMenuState { get; private set; }

	/// <summary>
	/// When true the animation itself positions the window, and the snapping methods are skipped.
	/// </summary>
	private bool IsAnimationMovementDefined
	{
		get { return IsAnimationPlayable && gameObjectAnimation.GetDataOfType(AnimationDataPMGUI.AnimationType.Move) != null; }
	}

	void Start()
	{
		// Init runs now if the camera exists, or else once CameraLoaded fires.
		if (PlacementManager.Instance.Cam != null)
		{
			Init();
		}
		else
		{
			PlacementManager.Instance.CameraLoaded += HandleCameraLoaded;
		}
	}

	void OnDestroy()
	{
		// Removing the handler does nothing when it was never added or is already removed.
		PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
		MenuManagerPMGUI.Instance.RemoveElement(this);
	}

	private void HandleCameraLoaded()
	{
		// The handler removes itself, so Init runs only once.
		PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
		Init();
	}

	private void Init()
	{
		// The window is put in its hidden place before the manager learns of it.
		SetDisabledPlacement();
		MenuManagerPMGUI.Instance.RegisterElement(this);
	}

	public void Open()
	{
		if (!IsAnimationPlayable)
		{
			OpenImmediate();
			return;
		}
		// Without Move data the animation does not move the window, so it is placed on the camera
		// before playing.
		if (!IsAnimationMovementDefined)
		{
			ResetPlacementEnabled();
		}
		// Finishes any running transition first, so the manager gets that end before this start.
		StopCurrentAnimation();
		CurrentMenuState = MenuState.Opening;
		MenuManagerPMGUI.Instance.OnMenuOpen(this);
		IsAnimating = true;
		// The handler is added just before Play and removes itself when this animation ends.
		gameObjectAnimation.AnimationFinished += HandleOpeningAnimationFinished;
		gameObjectAnimation.Play();
	}

	public void OpenImmediate()
	{
		StopCurrentAnimation();
		CurrentMenuState = MenuState.Opening;
		MenuManagerPMGUI.Instance.OnMenuOpen(this);
		// With Move data the last frame is the open position; otherwise the window is snapped onto
		// the camera.
		if (IsAnimationMovementDefined)
		{
			gameObjectAnimation.SetLastFrame();
		}
		else
		{
			ResetPlacementEnabled();
		}
		FinishOpening();
	}

	public void Close()
	{
		if (!IsAnimationPlayable)
		{
			CloseImmediate();
			return;
		}
		StopCurrentAnimation();
		CurrentMenuState = MenuState.Closing;
		MenuManagerPMGUI.Instance.OnMenuClose(this);
		IsAnimating = true;
		gameObjectAnimation.AnimationFinished += HandleClosingAnimationFinished;
		// Without Move data the reverse play leaves the window where it is, so
		// HandleClosingAnimationFinished moves it off-screen afterwards.
		gameObjectAnimation.PlayReverse();
	}

	public void CloseImmediate()
	{
		StopCurrentAnimation();
		CurrentMenuState = MenuState.Closing;
		MenuManagerPMGUI.Instance.OnMenuClose(this);
		SetDisabledPlacement();
		FinishClosing();
	}

	/// <summary>
	/// Places the window just beyond its off-screen edge, by its collider's bounds and the margin.
	/// </summary>
	public void ResetPlacementDisabled()
	{
		Collider windowCollider = GetComponent<Collider>();
		// Util.CalculateObjectBounds is used when the object has no collider.
		Bounds bounds = windowCollider != null ? windowCollider.bounds : ParkingGame.Util.CalculateObjectBounds(gameObject);
		transform.localPosition = PlacementManager.Instance.GetScreenEdgePosition(defaultOffscreenPosition, transform, transform.localPosition, bounds, defaultOffscreenMargin, useLocalPosition, false);
	}

	private void ResetPlacementEnabled()
	{
		// Without a camera the position is left unchanged.
		if (PlacementManager.Instance.Cam == null)
		{
			return;
		}
		Vector3 newPosition = PlacementManager.Instance.Cam.transform.position;
		// The window keeps its own depth, and only x and y follow the camera.
		newPosition.z = transform.position.z;
		transform.position = newPosition;
	}

	private void SetDisabledPlacement()
	{
		if (IsAnimationMovementDefined)
		{
			// Rewinding puts the animation on its first frame, the window's hidden position.
			gameObjectAnimation.Rewind();
		}
		else
		{
			ResetPlacementDisabled();
		}
	}

	private void StopCurrentAnimation()
	{
		if (!IsAnimating)
		{
			return;
		}
		IsAnimating = false;
		// Both handlers are removed, because which one is subscribed is not tracked.
		gameObjectAnimation.AnimationFinished -= HandleOpeningAnimationFinished;
		gameObjectAnimation.AnimationFinished -= HandleClosingAnimationFinished;
		// An interrupted transition still reports its end, before the new one starts.
		if (CurrentMenuState == MenuState.Opening)
		{
			FinishOpening();
		}
		else if (CurrentMenuState == MenuState.Closing)
		{
			FinishClosing();
		}
	}

	private void HandleOpeningAnimationFinished(GameObjectAnimationPMGUI animation)
	{
		gameObjectAnimation.AnimationFinished -= HandleOpeningAnimationFinished;
		IsAnimating = false;
		FinishOpening();
	}

	private void HandleClosingAnimationFinished(GameObjectAnimationPMGUI animation)
	{
		gameObjectAnimation.AnimationFinished -= HandleClosingAnimationFinished;
		IsAnimating = false;
		// Without Move data the reverse play did not move the window, so it is placed beyond its
		// edge here.
		if (!IsAnimationMovementDefined)
		{
			ResetPlacementDisabled();
		}
		FinishClosing();
	}

	private void FinishOpening()
	{
		CurrentMenuState = MenuState.Open;
		MenuManagerPMGUI.Instance.OnMenuOpened(this);
	}

	private void FinishClosing()
	{
		CurrentMenuState = MenuState.Closed;
		MenuManagerPMGUI.Instance.OnMenuClosed(this);
	}
}
