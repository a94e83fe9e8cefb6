using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of a scene's atlas textures by quality: for each material, the low- and high-resolution
/// Android paths with and without the alpha channel.
/// </summary>
public class TextureQualityLoader : MonoBehaviour
{
	[System.Serializable]
	public class MaterialData
	{
		public string pathLowResAndroid_no_alpha;
		public string pathLowResAndroid_alpha;
		public string pathHiResAndroid_no_alpha;
		public string pathHiResAndroid_alpha;
	}

	public List<MaterialData> materialData;
}
