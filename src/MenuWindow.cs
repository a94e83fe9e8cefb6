/*
 * Drives a menu window's open and close transitions. It places the window on or off screen, plays
 * its own animation and its child MenuElement animations in sequential or simultaneous order, and
 * reports each state change to MenuManager. Start waits until PlacementManager has a camera, then
 * Init sets depth and placement, prepares the move animation, collects the children and registers
 * the window. Open and Close take an immediate path when nothing can animate; otherwise completion
 * handlers track isAnimatingMain and isAnimatingChildren, and whichever side ends last finishes
 * the transition. A name-based step in Start also rewrites the UI of two specific windows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuWindow : MenuElement
{
	//--------------------------------------
	// ENUMS
	//--------------------------------------
	
	public enum MenuAnimationMode
	{
		/// <summary>
		/// Open treats each OnlyEnable mode like its plain counterpart. Close reverse-plays
		/// children only in ChildrenSequential and ChildrenSimultaneous; in both OnlyEnable modes
		/// only the main animation runs on close.
		/// </summary>
		ChildrenSequential,
		ChildrenSimultaneous,
		ChildrenSequentialOnlyEnable,
		ChildrenSimultaneousOnlyEnable
	}
	
	/// <summary>
	/// States during transition and closed
	/// </summary>
	public enum MenuState
	{
		/// <summary>
		/// Closed is the enum's default value, so a new window reports Closed until its first
		/// transition.
		/// </summary>
		Closed,
		Open,
		Closing,
		Opening
	}
	
	
	//--------------------------------------
	// DEFAULT DATA
	//--------------------------------------
	
	[System.Serializable]
	public class WindowPlacementData
	{
		/// <summary>
		/// Which screen edge, what margin and which coordinate space ResetPlacementDisabled passes
		/// to PlacementManager.GetScreenEdgePosition.
		/// </summary>
		public ScreenEdgePosition defaultOffscreenPosition = ScreenEdgePosition.Bottom;
		public Vector2            defaultOffscreenMargin;
		public bool useLocalPosition = true;   // false = worldposition
	}
	
	//--------------------------------------
	// Public VARIABLES
	//--------------------------------------
	
	public WindowPlacementData defaultPlacementData;
	
	// childmode
	public MenuAnimationMode       animationMode;
	/// <summary>
	/// When true, every animated transition sets DragObserver.BlockTouches for its duration.
	/// </summary>
	public bool                    isLockingMenu = true;
	public bool                    isDefault;
	public MenuWindowType          windowType;
	/// <summary>
	/// World z the window is moved to in SetDepth.
	/// </summary>
	public float guiZPosition;
	
	// PROPERTIES
	public bool  IsAnimating{get; private set;}
	public MenuState  CurrentMenuState{get; private set;}
	/// <summary>
	/// Decides whether the window's position comes from its Move animation (rewind, last frame) or
	/// from direct placement (camera centre, screen edge).
	/// </summary>
	public bool IsAnimationMovementDefined { get { return IsAnimationPlayable && gameObjectAnimation.IsTypeDefined( AnimationData.AnimationType.Move ); } }
	
	//--------------------------------------
	// PRIVATE VARIABLES
	//--------------------------------------
	
	private Vector3 offscreenPosition;
	private Vector3 destinationPosition;
	
	private bool isOffscreen;
	
	private Camera cameraGUI = null;
	
	// child related
	private int                    childAnimationCounter;
	/// <summary>
	/// These three flags tell the completion handlers whether the other half of a transition is
	/// still running.
	/// </summary>
	private bool isAnimatingMain = false;
	private bool isAnimatingChildren = false;
	private bool canAnimateChildren = false;
	
	/// <summary>
	/// Filled once in InitChildElements; excludes this window itself.
	/// </summary>
	private List<MenuElement> childElements = new List<MenuElement>();
	
	/// <summary>
	/// Records that this window set the global touch block, so OnDestroy can release it if the
	/// window dies mid-animation.
	/// </summary>
	private bool isBlockingTouches = false;
	private BoxCollider boxCollider;
	
	private float minSizeX;
	
	//##############################################################################
	// EVENTCALLS
	//##############################################################################
	
	void Start()
	{
		// Runs on every window by GameObject name, before and regardless of the camera check.
		onChinsization(this.gameObject.name);
		// initially use of the dynamic camera
		if( PlacementManager.Instance.Cam != null )
		{
			// Without a camera yet, Init is deferred to the CameraLoaded event, because every
			// placement step reads PlacementManager.Instance.Cam.
			Init();
		}
		else
		{
			PlacementManager.Instance.CameraLoaded += HandleCameraLoaded;
		}
	}
	
	void OnDestroy()
	{
		// Removing a handler that was never added is a no-op for C# events, so this is harmless
		// when Init ran directly from Start.
		MenuManager.Instance.RemoveElement( this );
		PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
		
		// If the window is destroyed mid-transition, the global touch block it set would otherwise
		// stay on.
		if ( isLockingMenu && isBlockingTouches )
		{
			isBlockingTouches = false;
			DragObserver.BlockTouches = false;
		}
	}
	
	void OnLevelWasLoaded( int i )
	{
		// Re-centres an open window on the current camera after a scene load; windows in other
		// states keep their position.
		if( CurrentMenuState == MenuState.Open && PlacementManager.Instance.Cam != null )
		{
			ResetPlacementEnabled();
		}
	}
	
	//--------------------------------------
	// Initialization
	//--------------------------------------
	
	private void HandleCameraLoaded()
	{
		// Unsubscribes first so Init runs only once per window.
		PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
		Debug.Log("----------------------------------------");
		Init();
	}
	
	// init
	private void Init()
	{
		// Order matters: SetDepth fixes z before ResetPlacementEnabled, which keeps z;
		// SetupAnimation then reads the placed local z; SetDisabledPlacement finally parks the
		// window offscreen to match its initial Closed state.
		base.Awake();
		
		SetDepth();
		
		ResetPlacementEnabled();
		
		SetupAnimation();
		
		InitChildElements();
		boxCollider = GetComponent<BoxCollider>();
		
		if( boxCollider )
		{
			// Sizes the collider to the whole screen in world units.
			boxCollider.size = PlacementManager.Instance.ScreenWorldSize;
		}
		
		SetDisabledPlacement();

		// NOTE: must be at the end -> so a synthax-error isn't called  by the menumanager
		MenuManager.Instance.RegisterElement( this );

	}
	
	// setup IngameAnimation
	private void SetupAnimation()
	{
		if ( IsAnimationPlayable )
		{
			// Only a relative Move animation gets its target z patched, so the move never changes
			// the window's depth.
			gameObjectAnimation.InitStartValues();
			
			AnimationData dataMove = gameObjectAnimation.GetDataOfType( AnimationData.AnimationType.Move );
			
			// if it's relative then enter the start ANIMATED position
			if ( dataMove != null && dataMove.positionToType == AnimationData.AnimationPositionToType.Relative )
			{
				float zTo = transform.localPosition.z;
				
				if( dataMove.compensateLocalPosition )
				{
					// Example: local z 5 and camera local z -10 give positionTo.z = 5 - (-10) =
					// 15.
					zTo -= PlacementManager.Instance.Cam.transform.localPosition.z;
				}
				
				dataMove.positionTo.z = zTo;
			}
		}
	}
	
	private void SetDepth()
	{
		// The two camera terms cancel, so the resulting z always equals guiZPosition. Example:
		// camera z -10, guiZPosition 5 gives -10 + 5 - (-10) = 5.
		Vector3 newPosition = transform.position;
		newPosition.z = PlacementManager.Instance.Cam.transform.position.z;
		newPosition.z += guiZPosition - PlacementManager.Instance.Cam.transform.position.z;
		
		transform.position = newPosition;
	}
	
	// initialize the children
	private void InitChildElements()
	{
		// GetComponentsInChildren also returns this window's own MenuElement, hence the Remove. By
		// default, inactive children are not returned.
		childElements.AddRange( GetComponentsInChildren<MenuElement>() );
		childElements.Remove( this );
		
		// canAnimateChildren becomes true as soon as one child has a playable animation.
		canAnimateChildren = false;
		
		for( int i = 0; i < childElements.Count; i++ )
		{
			if( childElements[ i ].IsAnimationPlayable )
			{
				canAnimateChildren = true;
				break;
			}
		}
	}
	
	private void PlayChildrenAnimations( bool isReversed )
	{
		// Resets the finish count before subscribing, so HandleChildAnimation counts only this
		// run.
		childAnimationCounter = 0;
		
		for( int i = 0; i < childElements.Count; i++ )
		{
			if( childElements[ i ].IsAnimationPlayable )
			{
				isAnimatingChildren = true;
				childElements[ i ].gameObjectAnimation.AnimationFinished += HandleChildAnimation;
				
				if( isReversed )
				{
					childElements[ i ].gameObjectAnimation.PlayReverse();
				}
				else
				{
					childElements[ i ].gameObjectAnimation.Play();
				}
			}
		}
	}
	
	/// <summary>
	/// Unsubscribes before stopping, so a Stop that raises AnimationFinished cannot advance the
	/// counter.
	/// </summary>
	private void StopChildrenAnimation()
	{
		for( int i = 0; i < childElements.Count; i++ )
		{
			if( childElements[ i ].IsAnimationPlayable )
			{
				childElements[ i ].gameObjectAnimation.AnimationFinished -= HandleChildAnimation;
				childElements[ i ].gameObjectAnimation.Stop();
			}
		}
		
		isAnimatingChildren = false;
		childAnimationCounter = 0;
	}
	
	private void RewindChildrenAnimation( bool isReversed )
	{
		for( int i = 0; i < childElements.Count; i++ )
		{
			if( childElements[ i ].IsAnimationPlayable )
			{
				if( isReversed ) childElements[ i ].gameObjectAnimation.RewindReversed();
				else childElements[ i ].gameObjectAnimation.Rewind();
			}
		}
	}
	
	//--------------------------------------
	// EventHandling
	//--------------------------------------
	
	private void HandleChildAnimation( GameObjectAnimation obj )
	{
		// Each child handler removes itself. When the count reaches the number of playable
		// children, the window's own event fires. Example: four children, two playable, so the
		// event fires on the second callback.
		obj.AnimationFinished -= HandleChildAnimation;
		childAnimationCounter++;
		
		if( childAnimationCounter == CountPlayableChildren() )
		{
			isAnimatingChildren = false;
			OnChildrenAnimationsFinished();
		}
	}
	
	private int CountPlayableChildren()
	{
		int count = 0;
		for( int i = 0; i < childElements.Count; i++ )
		{
			if( childElements[ i ].IsAnimationPlayable ) count++;
		}
		return count;
	}
	
	//##############################################################################
	// HIDE / SHOW ANIMATED
	//##############################################################################
	
	public void Open()
	{
		// With nothing to animate, the window opens in one step.
		if( !canAnimateChildren && !IsAnimationPlayable )
		{
			OpenImmediate();
			return;
		}
		
		// Without a Move animation nothing animates the position, so the window is centred on the
		// camera before any fade or scale plays.
		if( !IsAnimationMovementDefined ) ResetPlacementEnabled();
		
		// A transition that is still running is ended and reported finished before the new one
		// starts.
		StopCurrentAnimation();
		OnStartOpening();
		
		if( IsAnimationPlayable )
		{
			IsAnimating = true;
			SetAnimationTouchDetectionState( false );
			isAnimatingMain = true;
			gameObjectAnimation.AnimationFinished += HandleMainOpeningAnimationFinished;
			gameObjectAnimation.Play();
		}
		
		if( canAnimateChildren )
		{
			// Simultaneous: the children start alongside the main animation, and touches are
			// blocked here only if no main animation already did so.
			if( animationMode == MenuAnimationMode.ChildrenSimultaneous || animationMode == MenuAnimationMode.ChildrenSimultaneousOnlyEnable )
			{
				if( !isAnimatingMain )
				{
					IsAnimating = true;
					SetAnimationTouchDetectionState( false );
				}
				
				ChildrenAnimationsFinished += HandleChildrenOpenAnimationFinished;
				PlayChildrenAnimations( false );
			}
			else if( animationMode == MenuAnimationMode.ChildrenSequential || animationMode == MenuAnimationMode.ChildrenSequentialOnlyEnable )
			{
				// Sequential: children are set to their start frame now and played by
				// HandleMainOpeningAnimationFinished once the main animation ends.
				RewindChildrenAnimation( false );
				
				// Without a main animation there is nothing to wait for, so the children play now.
				if( !IsAnimationPlayable )
				{
					IsAnimating = true;
					SetAnimationTouchDetectionState( false );
					ChildrenAnimationsFinished += HandleChildrenOpenAnimationFinished;
					PlayChildrenAnimations( false );
				}
			}
		}
	}
	
	/// <summary>
	/// Completes the open only if the main animation is done; otherwise
	/// HandleMainOpeningAnimationFinished completes it.
	/// </summary>
	private void HandleChildrenOpenAnimationFinished()
	{
		ChildrenAnimationsFinished -= HandleChildrenOpenAnimationFinished;
		isAnimatingChildren = false;
		
		Debug.Log("ANIMATING CHILDREN DONE " + isAnimatingMain );
		
		if( !isAnimatingMain )
		{
			OpenAnimationFinished();
		}
	}
	
	private void HandleMainOpeningAnimationFinished( GameObjectAnimation obj )
	{
		gameObjectAnimation.AnimationFinished -= HandleMainOpeningAnimationFinished;
		isAnimatingMain = false;
		
		// In sequential modes the main animation's end starts the children. In simultaneous modes
		// the open completes here only if the children already finished.
		if( canAnimateChildren )
		{
			if( animationMode == MenuAnimationMode.ChildrenSequential || animationMode == MenuAnimationMode.ChildrenSequentialOnlyEnable )
			{
				ChildrenAnimationsFinished += HandleChildrenOpenAnimationFinished;
				PlayChildrenAnimations( false );
			}
			else 
			{
				if( !isAnimatingChildren ) OpenAnimationFinished();
			}
		}
		else
		{
			OpenAnimationFinished();
		}
	}
	
	/// <summary>
	/// Common end of every animated open: releases touches, clears IsAnimating and reports Open.
	/// </summary>
	private void OpenAnimationFinished()
	{
		SetAnimationTouchDetectionState( true );
		IsAnimating = false;
		OnFinishedOpening();
	}
	
	// Show without animation
	public void OpenImmediate()
	{
		OnStartOpening();
		
		// check if this has an ingame animation that results in a relative pos
		if( IsAnimationMovementDefined )
		{
			// With a Move animation, the last frame is the onscreen pose; otherwise the window is
			// centred on the camera.
			gameObjectAnimation.SetLastFrame();
		}
		// otherwise ignore it
		else
		{
			ResetPlacementEnabled();
		}
		
		OnFinishedOpening();
	}
	
	public void Close()
	{
		// With nothing to animate, the window closes in one step.
		if( !canAnimateChildren && !IsAnimationPlayable )
		{
			CloseImmediate();
			return;
		}
		
		StopCurrentAnimation();
		OnStartClosing();
		
		// children
		if( canAnimateChildren )
		{
			// Closing runs in reverse order: children reverse first, and in ChildrenSequential the
			// main animation waits for HandleChildrenAnimationsFinished.
			if( animationMode == MenuAnimationMode.ChildrenSequential || animationMode == MenuAnimationMode.ChildrenSimultaneous )
			{
				IsAnimating = true;
				SetAnimationTouchDetectionState( false );
				isAnimatingChildren = true;
				ChildrenAnimationsFinished += HandleChildrenAnimationsFinished;
				PlayChildrenAnimations( true );
			}
		}
		
		// The main reverse starts now when no child animates, in ChildrenSimultaneous, or in
		// either OnlyEnable mode. If there is no main animation and no child is running, the close
		// finishes at once.
		if( !canAnimateChildren || animationMode == MenuAnimationMode.ChildrenSimultaneous || animationMode == MenuAnimationMode.ChildrenSimultaneousOnlyEnable || animationMode == MenuAnimationMode.ChildrenSequentialOnlyEnable )
		{
			// set up Main animation
			if( IsAnimationPlayable )
			{
				if( !isAnimatingChildren )
				{
					IsAnimating = true;
					SetAnimationTouchDetectionState( false );
				}
				
				isAnimatingMain = true;
				gameObjectAnimation.AnimationFinished += HandleMainAnimationCloseFinished;
				gameObjectAnimation.PlayReverse();
			}
			else if( !isAnimatingChildren )
			{
				CloseAnimationFinished();
			}
		}
	}
	
	/// <summary>
	/// Non-sequential: finish only if the main animation is also done. Sequential: the children's
	/// end starts the main reverse, or, with no main animation, parks the window through
	/// CloseImmediate before finishing.
	/// </summary>
	private void HandleChildrenAnimationsFinished()
	{
		ChildrenAnimationsFinished -= HandleChildrenAnimationsFinished;
		isAnimatingChildren = false;
		
		if( animationMode != MenuAnimationMode.ChildrenSequential )
		{
			if( !isAnimatingMain )
			{
				CloseAnimationFinished();
			}
		}
		else
		{
			if( IsAnimationPlayable )
			{
				isAnimatingMain = true;
				gameObjectAnimation.AnimationFinished += HandleMainAnimationCloseFinished;
				gameObjectAnimation.PlayReverse();
			}
			else
			{
				CloseImmediate();
				CloseAnimationFinished();
			}
		}
	}
	
	/// <summary>
	/// Finishes the close only when no child animation is still running; otherwise the children's
	/// handler finishes it.
	/// </summary>
	private void HandleMainAnimationCloseFinished( GameObjectAnimation obj )
	{
		gameObjectAnimation.AnimationFinished -= HandleMainAnimationCloseFinished;
		isAnimatingMain = false;
		
		if( !isAnimatingChildren )
		{
			CloseAnimationFinished();
		}
	}
	
	private void CloseAnimationFinished()
	{
		// Without a Move animation the window is still on screen at this point, so it is moved to
		// its offscreen edge position.
		if( !IsAnimationMovementDefined ) ResetPlacementDisabled();
		
		SetAnimationTouchDetectionState( true );
		IsAnimating = false;
		OnFinishedClosing();
	}
	
	/// <summary>
	/// Acts only while IsAnimating. It stops the children, clears the flags, releases touches and
	/// removes the pending handlers for the interrupted direction, so a late completion cannot
	/// finish the new transition.
	/// </summary>
	private void StopCurrentAnimation()
	{
		if( IsAnimating )
		{
			StopChildrenAnimation();
			
			IsAnimating = false;
			isAnimatingMain = false;
			SetAnimationTouchDetectionState( true );
			
			if( CurrentMenuState == MenuState.Opening )
			{
				gameObjectAnimation.AnimationFinished -= HandleMainOpeningAnimationFinished;
				ChildrenAnimationsFinished -= HandleChildrenOpenAnimationFinished;
				OnFinishedOpening();
			}
			else if( CurrentMenuState == MenuState.Closing )
			{
				gameObjectAnimation.AnimationFinished -= HandleMainAnimationCloseFinished;
				ChildrenAnimationsFinished -= HandleChildrenAnimationsFinished;
				OnFinishedClosing();
			}
		}
	}
	
	// Hide without animation
	public void CloseImmediate()
	{
		// Reports Closing and then Closed around the placement, so MenuManager sees the same
		// start/finish pair as in an animated close.
		OnStartClosing();
		
		SetDisabledPlacement();
		
		OnFinishedClosing();
	}

	private void ResetPlacementEnabled()
	{
		// Takes the camera's x and y but keeps the window's own z, which SetDepth set to
		// guiZPosition.
		Vector3 newPos = PlacementManager.Instance.Cam.transform.position;
		newPos.z = transform.position.z;
		transform.position = newPos;
	}
	
	// animate if needed otherwise set to offscreen
	private void SetDisabledPlacement()
	{
		if( IsAnimationMovementDefined )
		{
			// Rewinding a Move animation puts the window at its first frame, the offscreen start
			// pose.
			gameObjectAnimation.Rewind();
		}
		else
		{
			ResetPlacementDisabled();
		}
	}
	
	public void ResetPlacementDisabled()
	{
		// Places the window beyond the configured screen edge, sized by its collider bounds plus
		// the margin; a window without a collider by the bounds of what it shows.
		Collider windowCollider = GetComponent<Collider>();
		Bounds bounds = windowCollider != null ? windowCollider.bounds : ParkingGame.Util.CalculateObjectBounds(gameObject);
		Vector3 screenEdgePosition = PlacementManager.Instance.GetScreenEdgePosition( defaultPlacementData.defaultOffscreenPosition, transform, transform.localPosition,
		                                                                        bounds, defaultPlacementData.defaultOffscreenMargin,
		                                                                              defaultPlacementData.useLocalPosition, false);
		
		// Assigned to localPosition; useLocalPosition is passed so PlacementManager can work in
		// the matching space.
		transform.localPosition = screenEdgePosition;
	}
	
	// Enable / Disable Touchdetection
	private void SetAnimationTouchDetectionState( bool state )
	{
		// Non-locking windows never touch the global touch block.
		if( isLockingMenu )
		{
			isBlockingTouches =!state;
			DragObserver.BlockTouches = !state;
		}
	}
	
	//##############################################################################
	// CALLBACKS
	//##############################################################################
	
	private void OnStartClosing()
	{
		CurrentMenuState = MenuState.Closing;
		
		// MenuManager is checked for null before each notification.
		if( MenuManager.Instance != null )
		{
			MenuManager.Instance.OnMenuClose( this );
		}
	}
	
	private void OnStartOpening()
	{
		CurrentMenuState = MenuState.Opening;
		
		if( MenuManager.Instance != null )
		{
			MenuManager.Instance.OnMenuOpen( this );
		}
	}
	
	private void OnFinishedClosing()
	{
		CurrentMenuState = MenuState.Closed;
		
		if( MenuManager.Instance != null )
		{
			MenuManager.Instance.OnMenuClosed( this );
		}
	}
	
	private void OnFinishedOpening()
	{
		CurrentMenuState = MenuState.Open;
		if( MenuManager.Instance != null )
		{
			MenuManager.Instance.OnMenuOpened( this );
		}
	}
	
	/// <summary>
	/// Private completion event. Each transition subscribes one handler, and that handler removes
	/// itself when it runs.
	/// </summary>
	private event System.Action ChildrenAnimationsFinished;
	private void OnChildrenAnimationsFinished()
	{
		if( ChildrenAnimationsFinished != null )
		{
			ChildrenAnimationsFinished();
		}
	}
	
	//##############################################################################
	// chinization code start
	//##############################################################################
	// 汉化替换
	private void onChinsization(string name){
		// For the window named Play: hides the shop button, sets the Canvas scaler to match height
		// (1), and places SettingsButton 50 units below SettingsButton (1). Transform.Find returns
		// null for a missing path, so these paths are expected to exist.
		if (name.Equals("Play")) {
			this.transform.Find("2ShopButton/ButtonShop").gameObject.SetActive(false);
			if (GameObject.Find("Canvas").GetComponent<CanvasScaler>()) {
				GameObject.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
			}
			Debug.Log("sasa---Hide--Store");
			this.transform.Find("SettingsButton").transform.localPosition = this.transform.Find("SettingsButton (1)").transform.localPosition-(new Vector3 (0,50,0));
	
		}
		// For Shop_Currency: logs the whole hierarchy, sets every buy label to the same fixed
		// caption and the 25K pack's coin label to 500, hides the other five packs and adds a text
		// over the remaining buy button.
		if (name.Equals("Shop_Currency")) {
			OnShowChild (this.transform);
			this.transform.Find("Buttons/3Button_25K_Pack/Graphics/Buy/Txt").GetComponent<exSpriteFont>().text = "免费领取";
			this.transform.Find ("Buttons/3Button_25K_Pack/Graphics/Txt_COIN").GetComponent<exSpriteFont> ().text = "500";
			this.transform.Find("Buttons/5Button_100K_Pack/Graphics/Buy/Txt").GetComponent<exSpriteFont>().text = "免费领取";
			this.transform.Find("Buttons/2Button_10K_Pack/Graphics/Buy/Txt").GetComponent<exSpriteFont>().text = "免费领取";
			this.transform.Find("Buttons/4Button_55K_Pack/Graphics/Buy/Txt").GetComponent<exSpriteFont>().text = "免费领取";
			this.transform.Find("Buttons/1Button_3K_Pack/Graphics/Buy/Txt").GetComponent<exSpriteFont>().text = "免费领取";
			this.transform.Find("Buttons/6Button_300K_Pack/Graphics/Buy/Txt").GetComponent<exSpriteFont>().text = "免费领取";

			this.transform.Find ("Buttons/2Button_10K_Pack").gameObject.SetActive (false);
			this.transform.Find ("Buttons/5Button_100K_Pack").gameObject.SetActive (false);
			this.transform.Find ("Buttons/4Button_55K_Pack").gameObject.SetActive (false);
			this.transform.Find ("Buttons/1Button_3K_Pack").gameObject.SetActive (false);
			this.transform.Find ("Buttons/6Button_300K_Pack").gameObject.SetActive (false);


			createText (this.transform.Find ("Buttons/3Button_25K_Pack/Graphics/Buy"),this.transform.Find("Buttons/3Button_25K_Pack/Graphics/Buy/Txt"));
		}
	}
	//打印所有子对象
	private void OnShowChild(Transform parent)
	{
		// Depth-first walk: each child's name and components are logged before its own children.
		for(int i = 0; i < parent.childCount; i ++)
		{
			Debug.Log("父对象的名字是"+parent.name+"子对象的名字是"+parent.GetChild(i).name);
			ForeachAllComponent(parent.GetChild(i));
			OnShowChild(parent.GetChild(i));
		}
	}
	//打印所有文本
	private void OnShowText(Transform parent)
	{    
		
		// GetComponentsInChildren also includes a Text on parent itself.
		foreach(Text text in parent.transform.GetComponentsInChildren<Text>())
		{
			
			Debug.Log("字体父对象的名字是："+text.transform.parent.name+"字体的名字是："+text.transform.name+"字体是"+text.text);
		}
	}
	//打印物体所有的组件
	public void ForeachAllComponent(Transform obj){
		foreach(var component in obj.GetComponents<Component>()){
			print(obj.name+"对象的组件是："+component.GetType());
		}
	}
	//创建文本
	private void createText(Transform parent,Transform pos){
		GameObject text = new GameObject();
		// AddComponent<Text> brings a RectTransform with it, which the sizeDelta line relies on.
		// The font is Unity's built-in Arial.
		text.AddComponent<Text>().font = Resources.GetBuiltinResource<Font>("Arial.ttf");
		// Assigning transform.parent keeps the world transform, so the local position, scale and
		// rotation are reset after reparenting to sit at pos's local position.
		text.transform.parent = parent;
		text.GetComponent<RectTransform>().sizeDelta = new Vector2(200,200);
		text.transform.name = "Text";
		text.GetComponent<Text>().text = "看视频";
		text.GetComponent<Text>().color = Color.red;
		text.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		text.GetComponent<Text>().fontSize = 50;
		text.transform.localPosition = pos.transform.localPosition;
		text.transform.localScale = Vector3.one;
		text.transform.localRotation = Quaternion.identity;
	}
	//##############################################################################
	// chinization code end
	//##############################################################################
}
