using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The GUI camera (the camera DragObserver dispatches touches from) and placement against the
/// edges of the screen it shows. Lives across scenes; the camera is looked up again after a scene
/// change.
/// </summary>
public class PlacementManager
{
	private static PlacementManager instance;

	public static PlacementManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PlacementManager();
			}
			return instance;
		}
	}

	public static float ScreenWidth
	{
		get { return Screen.width; }
	}

	public static float ScreenHeight
	{
		get { return Screen.height; }
	}

	private Camera cam;

	/// <summary>
	/// Raised after a scene has loaded when it has a GUI camera, for listeners that came while
	/// there was none.
	/// </summary>
	public event Action CameraLoaded;

	private PlacementManager()
	{
		SceneManager.sceneLoaded += HandleSceneLoaded;
	}

	/// <summary>
	/// Null while the scene has no GUI camera yet.
	/// </summary>
	public Camera Cam
	{
		get
		{
			if (cam == null && DragObserver.Instance != null)
			{
				cam = DragObserver.Instance.Cam;
			}
			return cam;
		}
	}

	/// <summary>
	/// Width and height of the screen in world units at the GUI camera.
	/// </summary>
	public Vector3 ScreenWorldSize
	{
		get
		{
			if (Cam == null)
			{
				return Vector3.zero;
			}
			Vector3 size = ScreenCorner(1f, 1f) - ScreenCorner(0f, 0f);
			return new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0f);
		}
	}

	public ScreenEdgePosition GetOppositeEdge(ScreenEdgePosition edge)
	{
		switch (edge)
		{
		case ScreenEdgePosition.Top:
			return ScreenEdgePosition.Bottom;
		case ScreenEdgePosition.Bottom:
			return ScreenEdgePosition.Top;
		case ScreenEdgePosition.Left:
			return ScreenEdgePosition.Right;
		default:
			return ScreenEdgePosition.Left;
		}
	}

	/// <summary>
	/// Where the transform must stand for its bounds to lie just beyond the given screen edge
	/// (with inside, just within it), the margin further out. The other coordinates are kept from
	/// position, which is local to the transform's parent when useLocalPosition is set.
	/// </summary>
	public Vector3 GetScreenEdgePosition(ScreenEdgePosition edge, Transform target, Vector3 position, Bounds bounds, Vector2 margin, bool useLocalPosition, bool inside)
	{
		if (Cam == null)
		{
			return position;
		}
		bool local = useLocalPosition && target.parent != null;
		Vector3 world = local ? target.parent.TransformPoint(position) : position;
		Vector3 lowCorner = ScreenCorner(0f, 0f);
		Vector3 highCorner = ScreenCorner(1f, 1f);
		Vector3 offset = bounds.center - target.position;
		Vector3 extents = bounds.extents;
		float side = inside ? -1f : 1f;
		switch (edge)
		{
		case ScreenEdgePosition.Top:
			world.y = Mathf.Max(lowCorner.y, highCorner.y) + side * (extents.y + margin.y) - offset.y;
			break;
		case ScreenEdgePosition.Bottom:
			world.y = Mathf.Min(lowCorner.y, highCorner.y) - side * (extents.y + margin.y) - offset.y;
			break;
		case ScreenEdgePosition.Left:
			world.x = Mathf.Min(lowCorner.x, highCorner.x) - side * (extents.x + margin.x) - offset.x;
			break;
		case ScreenEdgePosition.Right:
			world.x = Mathf.Max(lowCorner.x, highCorner.x) + side * (extents.x + margin.x) - offset.x;
			break;
		}
		return local ? target.parent.InverseTransformPoint(world) : world;
	}

	private Vector3 ScreenCorner(float x, float y)
	{
		return Cam.ScreenToWorldPoint(new Vector3(x * Screen.width, y * Screen.height, 0f));
	}

	private void HandleSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (Cam != null && CameraLoaded != null)
		{
			CameraLoaded();
		}
	}
}
