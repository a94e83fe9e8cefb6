/*
 * Serializable plugin selection data. An EnabledPlugins asset holds one PluginConfig list per
 * platform plus build flags. Each PluginConfig points at a shared PluginDefinition asset and adds
 * its own enabled state, cached name and id, tag and removal mark.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace PM.Settings {
	[System.Serializable]
	public class PluginConfig
	{
		public PluginDefinition pluginDefinition;
		public bool isEnabled;
		public string cachedName;

		public int defaultInitValue = 3;
		public string tag;
		public bool isRequired;
		public int cachedPluginId;

		public bool stagedToRemove;
    
    }

	[System.Serializable]
	public class EnabledPlugins : ScriptableObject {
		public List<PluginConfig> iOSPlugins = new List<PluginConfig>();
		public List<PluginConfig> tvOSPlugins = new List<PluginConfig>();
		public List<PluginConfig> androidPlugins = new List<PluginConfig>();
		public List<PluginConfig> amazonPlugins = new List<PluginConfig>();
		public List<PluginConfig> windowsPlugins = new List<PluginConfig>();
		public List<PluginConfig> webplayerPlugins = new List<PluginConfig>();

		public bool enableMultidex;
		public bool disableBackup;
		/// <summary>
		/// Default of 27 applies only to newly created assets; a serialized asset keeps its saved
		/// value.
		/// </summary>
		public int sdkTargetVersion = 27;
	}
}
