/*
 * Holds the asset names of the plugin, scripting-define and editor configurations, each also
 * joined with the ".asset" extension.
 */
using UnityEngine;

namespace PM
{
	public class Constants
	{
		private const string assetExtension = ".asset";

		public const string pluginsConfigName = "PluginsConfig";
		/// <summary>
		/// This is a compile-time concatenation, so the value is "PluginsConfig.asset".
		/// </summary>
		public const string pluginsConfigNameWithExtension = pluginsConfigName + assetExtension;

		public const string scriptingDefinesName = "ScriptingDefines";
		public const string scriptingDefinesNameWithExtension = scriptingDefinesName + assetExtension;

		public const string editorConfigName = "EditorConfig";
		public const string editorConfigNameWithExtension = editorConfigName + assetExtension;
	}
}
