/*
 * Asset describing one plugin apart from any platform: its id, name, define, init value and tag,
 * and which platforms support it, enable it by default or require it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace PM.Settings {
	[Serializable]
	public class PluginDefinition : ScriptableObject {
		public int uniqueDefinitionId;
		public string name = string.Empty;
		/// <summary>
		/// Obsolete makes the compiler warn wherever path is still referenced.
		/// </summary>
		[Obsolete("This value is unused")]
		public string path = string.Empty;
		public int referenceCount;
		public string disableDefine = string.Empty;

		public int defaultInitValue = 1;
		public string tag = string.Empty;

		public List<Platform> supportedPlatforms = new List<Platform>();
		public List<Platform> defaultPlatforms = new List<Platform>();
		public List<Platform> requiredOnPlatforms = new List<Platform>();
		public bool isAndroidLibrary = true;
	}
}
