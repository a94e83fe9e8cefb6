using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dims the screen while something must be waited for (a purchase, a video ad, a quality change)
/// and can hold touches meanwhile. Requests are counted per layer: the dimming stays until each
/// EnableDimm has had its DisableDimm.
/// </summary>
public class DimmManager : MonoBehaviour
{
	private static DimmManager instance;

	public static DimmManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject dimm = new GameObject("DimmManager");
				DontDestroyOnLoad(dimm);
				instance = dimm.AddComponent<DimmManager>();
			}
			return instance;
		}
	}

	private readonly Dictionary<DimmLayer, int> dimmCount = new Dictionary<DimmLayer, int>();
	private int touchLockCount;
	private Texture2D dimmTexture;

	private bool IsDimmed(DimmLayer layer)
	{
		int count;
		return dimmCount.TryGetValue(layer, out count) && count > 0;
	}

	/// <summary>
	/// With lockTouches, new touches are ignored until the matching DisableDimm.
	/// </summary>
	public void EnableDimm(bool lockTouches, DimmLayer layer)
	{
		int count;
		dimmCount.TryGetValue(layer, out count);
		dimmCount[layer] = count + 1;
		if (lockTouches)
		{
			touchLockCount++;
			DragObserver.BlockTouches = true;
		}
	}

	public void DisableDimm(bool lockTouches, DimmLayer layer)
	{
		int count;
		if (dimmCount.TryGetValue(layer, out count) && count > 0)
		{
			dimmCount[layer] = count - 1;
		}
		if (lockTouches && touchLockCount > 0)
		{
			touchLockCount--;
			if (touchLockCount == 0)
			{
				DragObserver.BlockTouches = false;
			}
		}
	}

	private void OnGUI()
	{
		if (!IsDimmed(DimmLayer.Everything))
		{
			return;
		}
		if (dimmTexture == null)
		{
			dimmTexture = new Texture2D(1, 1);
			dimmTexture.name = "Dimm";
			dimmTexture.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.5f));
			dimmTexture.Apply();
		}
		GUI.depth = -100;
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), dimmTexture);
	}
}
