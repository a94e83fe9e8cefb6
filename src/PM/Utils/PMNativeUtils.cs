using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace PM.Utils {
	public static class PMNativeUtils {
		private const string ValtaroIdKey = "PM_VALTARO_UID";

		public static string GetAppVersion() {
			return Application.version;
		}

		public static string GetBundleIdentifier() {
			return Application.identifier;
		}

		public static int GetOSVersion() {
			return Environment.OSVersion.Version.Major;
		}

		// Two-letter code of the system language, e.g. "en" for English; "en" when it has no code.
		public static string GetDeviceLang() {
			string name = Application.systemLanguage.ToString();
			foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures)) {
				if (culture.EnglishName == name && culture.TwoLetterISOLanguageName.Length == 2) {
					return culture.TwoLetterISOLanguageName;
				}
			}
			return "en";
		}

		// Two-letter country of the device's region, "XX" when it has none.
		public static string GetAppstoreLang() {
			try {
				string region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
				if (region.Length == 2 && region != "IV") {
					return region.ToUpper();
				}
			}
			catch (ArgumentException) {
			}
			return "XX";
		}

		public static string GetAdvertisingId() {
			return SystemInfo.deviceUniqueIdentifier;
		}

		// The maker's id for this player, made once and kept.
		public static string GetValtaroId() {
			string id = PlayerPrefs.GetString(ValtaroIdKey, string.Empty);
			if (id == string.Empty) {
				id = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(ValtaroIdKey, id);
			}
			return id;
		}

		public static string PasteFromClipboard() {
			return GUIUtility.systemCopyBuffer;
		}

		// The app's plist "<name>" is the TextAsset "PluginManager/<name>"; throws when it is missing.
		public static Dictionary<string, string> GetPlistDict(string name) {
			TextAsset plist = Resources.Load<TextAsset>("PluginManager/" + name);
			if (plist == null) {
				throw new FileNotFoundException("No plist " + name);
			}
			return PlistSimpleReader.LoadPlist(plist.text);
		}
	}
}
