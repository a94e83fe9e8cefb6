/*
 * Drives one interactive icon, either a placed one whose Id comes from its screen place or a scene
 * one looked up by id. Show gets the icon object from the manager and binds its controller to this
 * icon. It then picks a random creative alternative and starts an asynchronous load of the texture
 * tagged "PMII_" + appid + suffix through PMNewResourceManager's shared events. TextureLoaded and
 * TextureFailToLoad act only on that tag and unsubscribe. On success, ShowInteractiveIcon applies
 * the texture and animates the icon in. Hide animates it out, then OnIconHide releases the texture
 * and raises IconHideEvent. Clicked logs the tap and opens the store.
 */
using System;
using System.Collections.Generic;
using PM.Utils;
using UnityEngine;

public class PMInteractiveIcon : IInteractiveIcon
{
	private const string scriptName = "PMInteractiveIcon : ";
	private int alternative = -1;
	private int id = -1;
	private bool isSceneIcon;
	private GameObjectAnimationPMGUI interactiveIconObj;
	private GameObject iconTextureObj;
	private PMInteractiveIconsManager manager;
	private PMInteractiveIconPlace place;
	private bool loadingTexture;
	private string appid;
	private bool iconShowed;

	public event PMAction<GameObjectAnimationPMGUI, int> ShowIconFailEvent;

	public event PMActionInt IconClikedEvent;

	public event PMAction<GameObjectAnimationPMGUI, int> IconHideEvent;

	public event PMActionInt IconShowEvent;

	public bool TouchesOn => manager.TouchesOn;

	public bool IsSceneIcon => isSceneIcon;

	/// <summary>
	/// A placed icon takes its Id from the place coordinates and is shown through the manager's
	/// camera.
	/// </summary>
	public PMInteractiveIcon(PMInteractiveIconPlace place, PMInteractiveIconsManager manager)
	{
		this.place = place;
		this.manager = manager;
		isSceneIcon = false;
	}

	/// <summary>
	/// A scene icon is looked up by this id and keeps the position it already has.
	/// </summary>
	public PMInteractiveIcon(int iconId, PMInteractiveIconsManager manager)
	{
		id = iconId;
		this.manager = manager;
		isSceneIcon = true;
	}

	private void OnIconShow(int id)
	{
		if (IconShowEvent != null)
		{
			IconShowEvent(id);
		}
	}

	private void OnShowIconFail(GameObjectAnimationPMGUI goa, int iconId)
	{
		if (ShowIconFailEvent != null)
		{
			ShowIconFailEvent(goa, iconId);
		}
	}

	private void OnIconClicked(int iconId)
	{
		if (IconClikedEvent != null)
		{
			IconClikedEvent(iconId);
		}
	}

	/// <summary>
	/// Clears the texture and releases the resource under the same tag used to load it. The shared
	/// camera is turned off only for a placed icon that was actually shown.
	/// </summary>
	private void OnIconHide(int iconId)
	{
		iconTextureObj.GetComponent<Renderer>().material.mainTexture = null;
		PMNewResourceManager.ReleaseResource("PMII_" + appid + GetAlternative(appid));
		if (!isSceneIcon && iconShowed)
		{
			PMCameraControler.DisableValvitixCamera();
		}
		iconShowed = false;
		if (IconHideEvent != null)
		{
			IconHideEvent(interactiveIconObj, iconId);
		}
	}

	public string Appid => appid;

	public int Alternative => alternative;

	public int X => place.x;

	public int Y => place.y;

	public int Id
	{
		get
		{
			if (!isSceneIcon)
			{
				return place.GetId();
			}
			return id;
		}
		set => id = value;
	}

	public bool IconShowed => false;

	public void Clicked()
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("PMInteractiveIcon Display Store");
		}
		// Logs an analytics event and opens the store page with the source "ii" and this app's own
		// appId, then raises IconClikedEvent.
		string eventId = "InteractiveIcon DisplayStore";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("appId", Appid);
		PluginManager.LogEvent(eventId, dictionary);
		PluginManager.DisplayAppInStore(Appid, "ii", PluginManager.GetLocalParameter("appId"));
		OnIconClicked(Id);
	}

	/// <summary>
	/// Returns false only when a scene icon has no object. A missing or failed texture is reported
	/// through ShowIconFailEvent, and the call still returns true.
	/// </summary>
	public bool Show(string appId)
	{
		appid = appId;
		if (isSceneIcon)
		{
			interactiveIconObj = manager.GetSceneInteractiveIcon(Id);
			if (interactiveIconObj == null)
			{
				if (PM.Utils.PMLogger.DEBUG)
				{
					Debug.LogWarning("Interactive icon with ID: " + Id + " not found on scene");
				}
				return false;
			}
		}
		else
		{
			interactiveIconObj = manager.GetInteractiveIconObject(Id);
		}

		iconTextureObj = interactiveIconObj.transform.GetChild(0).gameObject;
		PMInteractiveIconController pminteractiveIconController = (PMInteractiveIconController)interactiveIconObj.gameObject.GetComponent(typeof(PMInteractiveIconController));
		pminteractiveIconController.InteractiveIcon = this;
		pminteractiveIconController.BlockIcon = false;
		// Resetting to -1 makes the next GetAlternative pick a fresh random creative. The load
		// call and the tag checks then reuse that same choice.
		alternative = -1;
		if (!PMNewResourceManager.IsReourceExist("PMII_" + appid + GetAlternative(appId)))
		{
			OnShowIconFail(interactiveIconObj, Id);
		}
		else
		{
			loadingTexture = true;
			// The handlers are removed by TextureLoaded, TextureFailToLoad or Hide, whichever runs
			// first.
			PMNewResourceManager.ResourceLoadedEvent += TextureLoaded;
			PMNewResourceManager.FailToLoadResourceEvent += TextureFailToLoad;
			PMNewResourceManager.LoadResource("PMII_" + appid + GetAlternative(appId), false);
		}
		return true;
	}

	/// <summary>
	/// Maps the chosen alternative to a 1-based creative number. The base creative, meaning no
	/// choice or an alternative equal to the count, is "1"; alternative 0 gives "2" and alternative
	/// 1 gives "3".
	/// </summary>
	public string GetCreative()
	{
		if (alternative == -1)
		{
			return "1";
		}
		if (alternative == manager.GetAlternativesCount(appid))
		{
			return "1";
		}
		return (alternative + 2).ToString();
	}

	/// <summary>
	/// With N alternatives, Random.Range picks an index from 0 to N inclusive, and N means the base
	/// texture with no suffix. For example, with N=2, 0 gives "_0", 1 gives "_1" and 2 gives "".
	/// When N is 0 or less the suffix is empty and alternative stays -1.
	/// </summary>
	private string GetAlternative(string appId)
	{
		int alternativesCount = manager.GetAlternativesCount(appId);
		string result;
		if (alternative == -1)
		{
			if (alternativesCount <= 0)
			{
				return string.Empty;
			}
			alternative = UnityEngine.Random.Range(0, alternativesCount + 1);
			if (alternative == manager.GetAlternativesCount(appId))
			{
				return string.Empty;
			}
			return "_" + alternative;
		}
		else
		{
			if (alternative == manager.GetAlternativesCount(appId))
			{
				return string.Empty;
			}
			result = "_" + alternative;
		}
		return result;
	}

	public void Hide(float timeToHide)
	{
		if (!IconObjectExists())
		{
			return;
		}
		if (loadingTexture)
		{
			loadingTexture = false;
			if (PM.Utils.PMLogger.DEBUG)
			{
				PM.Utils.PMLogger.Log("PMInteractive Icon HIDE " + appid + "=appid");
			}
			PMNewResourceManager.ResourceLoadedEvent -= TextureLoaded;
			PMNewResourceManager.FailToLoadResourceEvent -= TextureFailToLoad;
		}
		// A zero or negative time hides the icon at once. AnimationFinished(null) then skips
		// unsubscribing, since no handler was added.
		if (timeToHide <= 0f)
		{
			interactiveIconObj.transform.localScale = new Vector3(0f, 0f, 1f);
			AnimationFinished(null);
		}
		else
		{
			interactiveIconObj.AnimationFinished += AnimationFinished;
			// The reverse animation is capped at 0.35 seconds, the same length used to show the
			// icon.
			interactiveIconObj.animationTime = ((timeToHide > 0.35f) ? 0.35f : timeToHide);
			interactiveIconObj.PlayReverse();
		}
	}

	public void RepositionIcon(Vector2 oldScreenResolution)
	{
		if (!(interactiveIconObj != null))
		{
			return;
		}
		if (Screen.width != oldScreenResolution.x ||
			Screen.height != oldScreenResolution.y)
		{
			// Scales the place in proportion to the new resolution. For example, x 100 at an old
			// width of 800 becomes 200 at 1600, truncated to an int.
			place.x = (int)(place.x * Screen.width / oldScreenResolution.x);
			place.y = (int)(place.y * Screen.height / oldScreenResolution.y);
			interactiveIconObj.transform.position = CalculateLocalCameraPosition();
			SetTextureScale(iconTextureObj.transform);
		}
	}

	public bool IconObjectExists()
	{
		return interactiveIconObj != null;
	}

	private void AnimationFinished(GameObjectAnimationPMGUI goa)
	{
		if (goa != null)
		{
			// The handler removes itself when the animation calls it, so it runs once per hide.
			interactiveIconObj.AnimationFinished -= AnimationFinished;
		}
		interactiveIconObj.transform.localScale = new Vector3(0f, 0f, 1f);
		OnIconHide(Id);
	}

	private void TextureLoaded(UnityEngine.Object resource, string tag)
	{
		// The resource events are shared by all icons, so only the load whose tag matches this
		// icon is handled.
		if (!(tag == "PMII_" + appid + GetAlternative(appid)))
		{
			return;
		}
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("PMInteractiveIcon : SUCCESS Icon TextureLoaded: " + tag + " appid = " + appid);
		}
		loadingTexture = false;
		PMNewResourceManager.ResourceLoadedEvent -= TextureLoaded;
		PMNewResourceManager.FailToLoadResourceEvent -= TextureFailToLoad;
		bool shown;
		if (!(resource is Texture2D))
		{
			shown = false;
			if (PM.Utils.PMLogger.DEBUG)
			{
				PM.Utils.PMLogger.Log("PMInteractiveIcon : FAIL! Loaded resource is not Texture2D type! " + resource);
			}
		}
		else
		{
			shown = ShowInteractiveIcon(resource as Texture2D);
		}
		// A non-texture or unshowable result frees the resource and reports a failure.
		if (!shown)
		{
			PMNewResourceManager.ReleaseResource("PMII_" + appid + GetAlternative(appid));
			OnShowIconFail(interactiveIconObj, Id);
		}
	}
	private void TextureFailToLoad(string tag)
	{
		if (!(tag == "PMII_" + appid + GetAlternative(appid)))
		{
			return;
		}
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("PMInteractiveIcon FAILFAIL XXX Icon TextureLoad: " + tag);
		}
		loadingTexture = false;
		PMNewResourceManager.ResourceLoadedEvent -= TextureLoaded;
		PMNewResourceManager.FailToLoadResourceEvent -= TextureFailToLoad;
		OnShowIconFail(interactiveIconObj, Id);
	}

	private bool ShowInteractiveIcon(Texture2D tex)
	{
		if (!IconObjectExists())
		{
			PM.Utils.PMLogger.LogWarning("PMInteractiveIcon : ShowInteractiveIcon FAIL: " + Id + ". Icon object doesn't exist!");
		}
		else
		{
			if (tex != null)
			{
				iconTextureObj.GetComponent<Renderer>().material.mainTexture = tex;
				SetTextureScale(iconTextureObj.transform);
				iconShowed = true;
				// A placed icon needs the manager's camera turned on; the icon is parented to that
				// camera and then moved to its place.
				if (!isSceneIcon)
				{
					PMCameraControler.EnableValvitixCamera();
					interactiveIconObj.transform.parent = manager.PMCamera.transform;
					interactiveIconObj.transform.position = CalculateLocalCameraPosition();
				}
				// Starting from zero scale lets Play animate the icon in over 0.35 seconds.
				interactiveIconObj.transform.localScale = new Vector3(0f, 0f, 1f);
				interactiveIconObj.animationTime = 0.35f;
				interactiveIconObj.gameObject.SetActive(true);
				interactiveIconObj.Play();
				OnIconShow(Id);
				return true;
			}
			PM.Utils.PMLogger.LogWarning("PMInteractiveIcon : ShowInteractiveIcon FAIL: " + Id + ". Texture is null!");

		}

		return false;
	}

	private Vector3 CalculateLocalCameraPosition()
	{
		// Converts the place from screen pixels to world space at depth 0, then shifts the point 6
		// units along z.
		Vector3 vector = manager.PMCamera.ScreenToWorldPoint(place.ToVector3());
		vector.z += 6f;
		return vector;
	}

	private void SetTextureScale(Transform iconTransform)
	{
		// An explicit size is relative to 128 pixels, so iconSize 256 gives a scale of 2.
		if (place.iconSize > 0)
		{
			float scale = (float)place.iconSize / 128f;
			iconTransform.localScale = scale * Vector3.one;
			return;
		}

		// Without a size, a placed icon on a screen over 1500 pixels on either side is drawn at
		// double scale.
		if ((Screen.height > 1500 || Screen.width > 1500) && !isSceneIcon)
		{
			iconTransform.localScale = 2f * Vector3.one;
			return;
		}
		iconTransform.localScale = Vector3.one;
	}
}
