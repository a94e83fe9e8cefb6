/*
 * Static helpers used across the game: platform and screen checks, time-based ids, rect and sign
 * math, mesh building and copying, texture resizing, component and layer lookups over transform
 * hierarchies, debug line drawing, coroutine waits, merging renderer bounds, copying colliders and
 * setting Standard shader render queues. The methods are independent except where one calls
 * another. CreateUniqueId builds on TimeStamp, and Sign(float) forwards to Sign(float, float). The
 * colour string pair shares the separator field, and CopyColliderToObject uses GetOrAddComponent.
 * Each bounds overload that takes a GameObject collects renderers and passes them to its array
 * overload. The only state kept between calls is the cached platform flag and the separator
 * character.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ParkingGame
{
	public static class Util {
		/// <summary>
		/// Null until the first IsInEditor call, then holds the cached result so
		/// Application.platform is read only once.
		/// </summary>
		static bool? isEditor;
		public static bool IsInEditor() {
			if (!isEditor.HasValue) {
				// True on the macOS and Windows editors and also on the macOS and Windows
				// standalone players.
				isEditor = Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer;
			}
			return isEditor.Value;
		}
		
		/// <summary>
		/// Adds a random offset of 0 to 999999 (Random.Range's int upper bound is exclusive) to the
		/// millisecond timestamp, so two calls in the same millisecond usually differ.
		/// </summary>
		public static int CreateUniqueId() {
			return TimeStamp() + UnityEngine.Random.Range(0, 1000000);
		}
		public static int TimeStamp() {
			DateTime now = DateTime.Now;
			DateTime unixEpoch = new DateTime(1970, 1, 1);
			// The epoch has unspecified kind, so ToLocalTime treats it as UTC and shifts it to
			// local time, making the difference the milliseconds since the Unix epoch. The long is
			// reduced modulo int.MaxValue to fit an int, so the value restarts from zero about
			// every 24.8 days.
			return (int)((long)(now - unixEpoch.ToLocalTime()).TotalMilliseconds % int.MaxValue);
		}
		/// <summary>
		/// Delimiter between the colour channels that ColorToString writes and ColorFromString
		/// splits on; changing it makes strings saved with the old value unreadable.
		/// </summary>
		public static char separator = (char)30;

		public static bool Contains(Rect rect, Vector2 position) {
			// Edges count as inside. An axis whose min exceeds its max accepts any coordinate: a
			// rect with xMin 5 and xMax 2 matches every x and only tests y.
			return ((rect.xMin > rect.xMax || (position.x >= rect.xMin && position.x <= rect.xMax)) && (rect.yMin > rect.yMax || (position.y >= rect.yMin && position.y <= rect.yMax)));
		}
		
		public static float Sign(float value) {
			// Zero maps to 1, the same as Mathf.Sign.
			return Sign(value, 1);
		}
		
		/// <summary>
		/// Copies the mesh.
		/// </summary>
		public static Mesh CreateMeshCopy(Mesh sourceMesh) {
			// Only vertices, the first UV set, colours and triangles are carried over; normals,
			// tangents and other UV sets stay empty. Vertices are assigned before triangles
			// because Unity checks triangle indices against the current vertex count.
			var mesh = new Mesh();
			mesh.name = sourceMesh.name;
			mesh.Clear();
			// Copy common data
			mesh.vertices = sourceMesh.vertices;
			mesh.uv = sourceMesh.uv;
			mesh.colors = sourceMesh.colors;
			// Copy level data
			mesh.triangles = sourceMesh.triangles;
			return mesh;
		}
		/// Is low memory? (at most the given number of megabytes)
		public static bool IsLoMemory(int memory = 512) {
			// Sizes are in megabytes; a reported size of 0 is treated as unknown and gives false.
			return SystemInfo.systemMemorySize != 0 && SystemInfo.systemMemorySize <= memory;
		}
		/// Moves the transform to the designated layer
		public static void MoveToLayer(Transform root, int layer) {
			// Depth-first walk with an explicit stack instead of recursion; the root and every
			// descendant, active or not, get the layer.
			var stack = new Stack<Transform>();
			stack.Push(root);
			while (stack.Count != 0) {
				var item = stack.Pop();
				item.gameObject.layer = layer;
				foreach (Transform child in item) {
					stack.Push(child);
				}
			}
		}

		public static Color ColorFromString(string serial) {
			// At least three fields are needed and any further field is ignored. A parse error or
			// fewer fields returns white, and alpha is always 1. float.Parse uses the current
			// culture, as ColorToString's formatting does, so strings should be read back under
			// the same culture.
			var arr = serial.Split(separator);
			if (arr.Length > 2) {
				try {
					return new Color(float.Parse(arr[0]), float.Parse(arr[1]), float.Parse(arr[2]));
				}
				catch { }
			}
			return Color.white;
		}

		public static string ColorToString(Color color) {
			// The empty string makes the first + a string concatenation; without it, color.r +
			// separator would add the char's numeric value to the float. Alpha is not written.
			return color.r + "" + separator + color.g + separator + color.b;
		}

		// Similar to Mathf.Sign but with a default return value when value == 0
		// Mathf.Sign returns 1 when value == 0
		public static float Sign(float value, float defaultWhenZero) {
			if (value > 0) return 1;
			if (value < 0) return -1;
			// NaN fails both comparisons too, so it also returns defaultWhenZero.
			return defaultWhenZero;
		}

		public static int BoolToInt(bool val)
		{
			return val ? 1 : 0;
		}

		public static bool IntToBool(int val)
		{
			return val != 0;
		}

		public static void SwitchAutorotationState(bool state)
        {
			// When disabled, the screen is locked to landscape-left and all four autorotate flags
			// are cleared; when enabled, all four orientations are allowed under AutoRotation.
			if (state == true)
			{
				Screen.orientation = ScreenOrientation.AutoRotation;
			}
			else
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			}
			Screen.autorotateToLandscapeLeft = state;
			Screen.autorotateToLandscapeRight = state;
			Screen.autorotateToPortrait = state;
			Screen.autorotateToPortraitUpsideDown = state;
		}

		public static T GetOrAddComponent<T>(GameObject gameObject) where T : Component
		{
			T component = gameObject.GetComponent<T>();
			if (component == null)
			{
				component = gameObject.AddComponent<T>();
			}
			return component;
		}

		public static bool HasComponentInChildren<T>(GameObject go) where T : Component
		{
			// GetComponentInChildren also checks go itself and, by default, only active objects.
			T component = (T)go.GetComponentInChildren(typeof(T));
			return component != null;
		}

		public static T[] GetComponentsInChildrenAndParent<T>(Transform t) where T : Component
		{
			List<T> ret = new List<T>();

			T comp = t.GetComponent<T>();

			if (comp != null)
				ret.Add(comp);

			// GetComponentsInChildren already includes t's own components, so the one added above
			// appears twice; Distinct removes the repeat and keeps first-seen order.
			ret.AddRange(t.GetComponentsInChildren<T>());

			return ret.Distinct().ToArray();
		}

		public static List<T> GetComponentsInChildrenRecursively<T>(Transform t) where T : Component
		{
			List<T> ret = new List<T>();

			// GetComponentsInChildren already reaches every descendant, and the recursion below
			// gathers each deeper level again; Distinct collapses these repeats into one entry per
			// component.
			ret.AddRange(t.GetComponentsInChildren<T>());

			foreach(Transform ch in t)
				ret.AddRange(GetComponentsInChildrenRecursively<T>(ch));

			return ret.Distinct().ToList();
		}

		public static Mesh PrepareMesh(float meshWidth, float meshHeight) {
			// The quad is built at one tenth of the given size, and the pivot is minus half that
			// scaled size, so the quad is centred on the origin: meshWidth 10 gives x from -0.5 to
			// 0.5.
			Vector3 pivot = new Vector3(-meshWidth / 20f, -meshHeight / 20f, 0);

			// A 2 by 2 vertex grid makes a single quad; the loops below work for any grid size.
			int width = 2;
			int height = 2;

			int vertexCount = width * height;

			Vector3[] ver = new Vector3[vertexCount];
			Vector2[] uv = new Vector2[vertexCount];
			Vector2[] uv1 = new Vector2[vertexCount];
			Vector2[] uv2 = new Vector2[vertexCount];

			int i;
			for ( int x = 0; x < width; x++) {
				for ( int z = 0; z < height; z++ ) {
					// Vertices are stored row by row (index = z * width + x), so 0 and 1 are the
					// lower corners and 2 and 3 the upper ones.
					i = z * width + x;

					float u = x / (width - 1f);
					float v = z / (height - 1f);
					
					ver[i] = new Vector3(x * meshWidth / (width - 1) * 0.1f, z * meshHeight / (height - 1) * 0.1f, 0);
					ver[i] += pivot;

					uv[i] = new Vector3(u, v);
					
				}
			}
			// Each grid cell needs two triangles of three indices; for the quad these are 0,2,1
			// and 2,3,1.
			int[] tris = new int[(height - 1) * (width - 1) * 6];
			i = 0;
			for ( int z = 0; z < height - 1; z ++ )
			{
				for(int x = 0; x < width - 1; x++ )
				{
					tris[i++] = z * width + x;
					tris[i++] = (z+1) * width + x;
					tris[i++] = z * width + x + 1;
					tris[i++] = (z+1) * width + x;
					tris[i++] = (z+1) * width + x + 1;
					tris[i++] = z * width + x + 1;
				}
			}
			
			// Each UV set gets its own copy of the same 0 to 1 coordinates, so later changes to
			// one array do not affect the other.
			uv1 = uv.Clone() as Vector2[];
			uv2 = uv.Clone() as Vector2[];
			
			Mesh mesh = new Mesh();
			
			mesh.name = "plane" + meshWidth + "x" + meshHeight;
			mesh.vertices = ver;
			mesh.uv = uv1;
			mesh.uv2 = uv2;
			mesh.triangles = tris;
			
			// Runs after triangles are set, since RecalculateNormals needs both vertices and
			// triangles.
			mesh.RecalculateNormals();

			return mesh;
		}

		static string Wrap(string text, int textWidth)
		{
			// Text within textWidth is returned unchanged, without the trailing newline the
			// wrapped form gets. textWidth must be positive for each pass to consume characters.
			if (text.Length <= textWidth)
				return text;
			
			List<string> split = new List<string>();
			
			string wrap = string.Empty;
			
			while (text.Length > 0) {
				// Each pass takes textWidth characters and cuts back to the last space when that
				// space is past position 0; otherwise it cuts mid-word. The space stays and starts
				// the next line: at width 5, "aaa bbb ccc" becomes "aaa", " bbb", " ccc".
				if (text.Length >= textWidth) {
					wrap = text.Substring(0, textWidth);
					int lastSpace = wrap.LastIndexOf(" ");
					if (lastSpace > 0)
						wrap = wrap.Substring(0, lastSpace);
				}
				else {
					wrap = text;
				}
				
				split.Add(wrap);
				text = text.Remove(0, wrap.Length);
			}
			
			wrap = string.Empty;
			// Every line, including the last, ends with a newline.
			foreach (string str in split) {
				wrap += str + "\n";
			}
			
			return wrap;
		}

		public static Texture2D ResizeTexture (Texture2D tex, int width, int height)
		{							
			int qualityLevelInt = 1;
			Texture2D Result=new Texture2D(width, height);

			if(qualityLevelInt==1){
				Color color0, color1, color2, color3;
				Color colorY0, colorY1;
				Color finalColor;
				// Bilinear resampling: each target pixel maps to source position (x * xFactor, y *
				// yFactor) and blends the four surrounding source pixels by the fractional parts.
				// Shrinking 4 pixels to 2 gives xFactor 2, so target x 1 samples source x 2 with
				// differenceX 0 and takes that column unblended.
				float xFactor=(float)tex.width/(float)width;
				float yFactor=(float)tex.height/(float)height;
				float lowRowValue, highRowValue, differenceX, differenceY, oppositeDifferenceX, oppositeDifferenceY;
				int lowX, lowY, highX, highY;

				for(int x=0; x<width; x++) {
					for(int y=0; y<height; y++) {
						lowX=(int)Mathf.Floor(x*xFactor);
						lowY=(int)Mathf.Floor(y*yFactor);
						highX=lowX+1;
						// The last column has no right neighbour, so the high index is clamped to
						// the low one and that edge pixel is reused.
						if(highX>=tex.width){
							highX=lowX;
						}
						highY=lowY+1;
						if(highY>=tex.height){
							highY=lowY;
						}
						differenceX=(x*xFactor)-lowX;
						differenceY=(y*yFactor)-lowY;
						oppositeDifferenceX=1-differenceX;
						oppositeDifferenceY=1-differenceY;

						// GetPixel requires the source texture to be readable from script.
						color0=tex.GetPixel(lowX, lowY);
						color1=tex.GetPixel(highX, lowY);
						color2=tex.GetPixel(lowX, highY);
						color3=tex.GetPixel(highX, highY);

						lowRowValue=(oppositeDifferenceX*color0.b)+(differenceX*color1.b);
						highRowValue=(oppositeDifferenceX*color2.b)+(differenceX*color3.b);
						finalColor.b=(oppositeDifferenceY*lowRowValue)+(differenceY*highRowValue);

						lowRowValue=(oppositeDifferenceX*color0.g)+(differenceX*color1.g);
						highRowValue=(oppositeDifferenceX*color2.g)+(differenceX*color3.g);
						finalColor.g=(oppositeDifferenceY*lowRowValue)+(differenceY*highRowValue);

						lowRowValue=(oppositeDifferenceX*color0.r)+(differenceX*color1.r);
						highRowValue=(oppositeDifferenceX*color2.r)+(differenceX*color3.r);
						finalColor.r=(oppositeDifferenceY*lowRowValue)+(differenceY*highRowValue);

						// Only red, green and blue are interpolated; the three-argument Color
						// constructor sets alpha to 1.
						Result.SetPixel(x, y, new Color(finalColor.r, finalColor.g, finalColor.b));
					}
				}
				// Apply uploads the SetPixel changes to the GPU; without it the texture would not
				// show them.
				Result.Apply();
			}

			return Result;
		}
		
		public static string StripBOM(string input)
		{
			return input;
		}
		
		public static void DrawBounds(Bounds bounds, Color col) {
			// Draws the XY outline of the bounds at its centre depth plus one diagonal from the
			// min corner to the max corner. The lines last one frame and show in the Scene view,
			// or in the Game view with gizmos enabled.
			Debug.DrawLine(new Vector3(bounds.max.x, bounds.max.y, bounds.center.z), new Vector3(bounds.min.x, bounds.max.y, bounds.center.z), col);
			Debug.DrawLine(new Vector3(bounds.max.x, bounds.max.y, bounds.center.z), new Vector3(bounds.max.x, bounds.min.y, bounds.center.z), col);
			Debug.DrawLine(new Vector3(bounds.min.x, bounds.max.y, bounds.center.z), new Vector3(bounds.min.x, bounds.min.y, bounds.center.z), col);
			Debug.DrawLine(new Vector3(bounds.min.x, bounds.min.y, bounds.center.z), new Vector3(bounds.max.x, bounds.min.y, bounds.center.z), col);
			Debug.DrawLine(bounds.min, bounds.max, col);
		}
		
		public static void DrawRect(Rect rect, Color col, float depth) {
			// Draws the same outline as DrawBounds, but at the given z and without the diagonal.
			Debug.DrawLine(new Vector3(rect.xMax, rect.yMax, depth), new Vector3(rect.xMin, rect.yMax, depth), col);
			Debug.DrawLine(new Vector3(rect.xMax, rect.yMax, depth), new Vector3(rect.xMax, rect.yMin, depth), col);
			Debug.DrawLine(new Vector3(rect.xMin, rect.yMax, depth), new Vector3(rect.xMin, rect.yMin, depth), col);
			Debug.DrawLine(new Vector3(rect.xMin, rect.yMin, depth), new Vector3(rect.xMax, rect.yMin, depth), col);
		}

		public static Camera GetCameraWithTag(string tag)
		{
			// Camera.allCameras holds only enabled cameras, so a disabled tagged camera is not
			// found; the first match wins, and null means none matched.
			foreach (Camera camera in Camera.allCameras)
			{
				if (camera.tag == tag)
				{
					return camera;
				}
			}
			return null;
		}

		public static IEnumerator WaitForFrames(int waitFrames)
		{
		    // The post-decrement gives exactly waitFrames yields; a count of zero or less ends at
		    // once.
		    while (waitFrames-- > 0)
		    {
		        yield return new WaitForEndOfFrame();
		    }
		}

		public static IEnumerator WaitForSecondsRealTime(float waitSeconds)
		{
			// Uses unscaled real time, so it still finishes while Time.timeScale is 0. The time is
			// checked once per frame, so the wait can overrun by up to one frame.
			var startTime = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup - startTime < waitSeconds)
			{
				yield return null;
			}
		}
		
		/// <summary>
		/// Calculates object bounds
		/// </summary>
		public static Bounds CalculateObjectBounds(GameObject gameObject)
		{
			MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
			return CalculateObjectBounds(renderers);
		}
		
		/// <summary>
		/// Calculates object bounds using specified mesh renderers
		/// </summary>
		/// <param name="renderers">Mesh renderers</param>
		public static Bounds CalculateObjectBounds(MeshRenderer[] renderers)
		{
			// A default Bounds has zero centre and size, and merging into it would pull the origin
			// into the result. So the first non-null renderer with non-default bounds seeds the
			// box, and merging starts after it.
			Bounds bounds = new Bounds();
			int startIndex = 0;

			if (renderers != null && renderers.Length > 0)
			{
				for (int i = 0; i < renderers.Length; i++)
				{
					if (renderers[i] != null && renderers[i].bounds != default(Bounds))
					{
						startIndex = i + 1;
						bounds = new Bounds(renderers[i].bounds.center, renderers[i].bounds.size);
						break;
					}
				}
			}

			// Stays default when the array is null, empty or has no usable renderer, which also
			// keeps the loop below from reading a null array. Later renderers are merged even if
			// their bounds are default.
			if (bounds != default(Bounds))
			{
				for (int i = startIndex; i < renderers.Length; i++)
				{
					if (renderers[i] != null)
					{
						bounds.Encapsulate(renderers[i].bounds);
					}
				}
			}

			return bounds;
		}
		
		/// <summary>
		/// Calculates object bounds
		/// </summary>
		public static Bounds CalculateObjectBoundsSR(GameObject gameObject)
		{
			SkinnedMeshRenderer[] renderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
			return CalculateObjectBoundsSR(renderers);
		}
		
		/// <summary>
		/// Calculates object bounds using specified mesh renderers
		/// </summary>
		/// <param name="renderers">Mesh renderers</param>
		public static Bounds CalculateObjectBoundsSR(SkinnedMeshRenderer[] renderers)
		{
			// Uses the same seeding and merging as the MeshRenderer overload, applied to skinned
			// renderers.
			Bounds bounds = new Bounds();
			int startIndex = 0;
			
			if (renderers != null && renderers.Length > 0)
			{
				for (int i = 0; i < renderers.Length; i++)
				{
					if (renderers[i] != null && renderers[i].bounds != default(Bounds))
					{
						startIndex = i + 1;
						bounds = new Bounds(renderers[i].bounds.center, renderers[i].bounds.size);
						break;
					}
				}
			}
			
			if (bounds != default(Bounds))
			{
				for (int i = startIndex; i < renderers.Length; i++)
				{
					if (renderers[i] != null)
					{
						bounds.Encapsulate(renderers[i].bounds);
					}
				}
			}
			
			return bounds;
		}

		public static float ScreenWorldWidth(Camera camera)
		{
			if (camera == null)
			{
				Debug.LogWarning("Camera is null");
				return -1;
			}

			// orthographicSize is half the view height in world units, so the width is twice that
			// times the screen aspect: size 5 at 1920x1080 gives about 17.8. A perspective or null
			// camera gives -1.
			if (camera.orthographic)
			{
				// Orthographic, just read the camera's settings
				float orthoSize = camera.orthographicSize;
				float aspect = (float)Screen.width / (float)Screen.height;
				return orthoSize * 2f * aspect;
			}
			return -1;
		}

		public static void CopyColliderToObject(Collider source, GameObject dst)
		{
			// Only shape values are copied; the trigger flag, physics material and capsule
			// direction keep dst's values. An existing collider of the same type on dst is reused
			// and overwritten.
			if (source is BoxCollider)
			{
				var boxCollider = GetOrAddComponent<BoxCollider>(dst);
				boxCollider.center = ((BoxCollider) source).center;
				boxCollider.size = ((BoxCollider) source).size;
				return;
			}
			if (source is SphereCollider)
			{
				var sphereCollider = GetOrAddComponent<SphereCollider>(dst);
				sphereCollider.center = (source as SphereCollider).center;
				sphereCollider.radius = (source as SphereCollider).radius;
				return;
			}
			if (source is CapsuleCollider)
			{
				var capsuleCollider = GetOrAddComponent<CapsuleCollider>(dst);
				capsuleCollider.center = ((CapsuleCollider) source).center;
				capsuleCollider.radius = ((CapsuleCollider) source).radius;
				capsuleCollider.height = ((CapsuleCollider) source).height;
				return;
			}
			Debug.LogError("Unsupported collider type");
		}

		public static Vector3 TranslatePointerPosition(Camera camera, Vector3 pointer)
		{
			Vector3 position = Vector3.zero;
			// ScreenToWorldPoint treats pointer.z as the distance in front of the camera; the
			// resulting z is then replaced with one unit past the camera's own z.
			position = camera.ScreenToWorldPoint(pointer);
			position.z = camera.transform.position.z + 1;
			return position;
		}

		public static float GetiOSVersion()
		{
			float ver = -1.0f;
			// Drops the prefix and parses the text before the first dot as the major version.
			// Unparsable text yields 0, because TryParse writes 0 to ver when it fails.
			string versionText = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
			string major = versionText.Split('.')[0];
			float.TryParse(major, out ver);
			return ver;
		}

		public static bool IsScreenHD()
		{
			// Taking the min and max makes the check independent of orientation. Both sides must
			// be strictly larger, so a 768x1024 screen is not HD.
			int width = Mathf.Min(Screen.width, Screen.height);
			int height = Mathf.Max(Screen.width, Screen.height);
			return width > 768 && height > 1024;
		}
		
		public static bool IsScreenBig() {
            // The same orientation-free test with lower limits, so 768x1024 counts as big.
            int width = Mathf.Min(Screen.width, Screen.height);
            int height = Mathf.Max(Screen.width, Screen.height);
            return width > 700 && height > 1000;
        }

		// Set RGBA colors for a mesh
		public static void SetMeshColors(Mesh mesh, Color col) {
			// One colour per vertex, since Unity requires the colours array to match the vertex
			// count.
			Color[] clrs = new Color[mesh.vertices.Length];
			for (int i = 0; i < mesh.vertices.Length; i++) clrs[i] = col;
			mesh.colors = clrs;
		}

		// Sets transform local position, scale and rotation to local identity values
		public static void ResetTransform(Transform transform) {
			// Sets local values only, so the world position still follows the parent.
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			transform.localRotation = Quaternion.identity;
		}

		public static void setBackStandardShaderRenderQueue(Material material)
		{
			if (material.HasProperty("_Mode"))
			{
				float mode = material.GetFloat("_Mode");
				// _Mode is stored as a float, so it is matched within 0.1, and modes 2 and 3 share
				// the transparent queue. Materials without _Mode keep their queue.
				if (Math.Abs(mode - 2) < 0.1 || Math.Abs(mode - 3) < 0.1 )
					material.renderQueue = 3000; //transparent queue
				else if (Math.Abs(mode - 1) < 0.1 )
					material.renderQueue = 2450; //transparent cutout queue
				else
					material.renderQueue = 2000; //opaque queue
			}
		}
	}
}
