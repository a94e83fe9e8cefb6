/*
 * Draws an IMGUI panel for switching and inspecting the plugin manager's remote config.
 * ShowConfigEditorGUI places it in the screen area below topRatio and turns it on, and OnGUI draws
 * it on every GUI pass until HideConfigEditorGUI is called. The test URL is the production URL
 * from the local parameter "xmlUrl" with the given suffix appended. Load buttons refresh the live
 * config through PluginManager and write the outcome to status. Start buttons store the config for
 * later starts through PlatformPluginManager. Show buttons download a config with a
 * PMXmlDownloader and pass it on through CampaignDownloadedEvent as PRODUCTION, TEST or CUSTOM.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PM.Utils;

namespace PM.Configuration
{
	public class PMConfigEditorGUI : MonoBehaviour
	{
		public event Action<string, string, Dictionary<string, string>> CampaignDownloadedEvent;

		private bool shown;
		private string testConfigSuffix = string.Empty;
		/// <summary>
		/// Fraction of the screen height left empty above the panel; 0.25 on a 1920-pixel-high
		/// screen starts the panel at y 480 and makes it 1440 pixels high.
		/// </summary>
		private float topRatio;
		private Rect area;
		private string status = string.Empty;
		private string customUrl = string.Empty;
		/// <summary>
		/// Only one name is kept, so a finished download is reported under the name from the latest
		/// Download call.
		/// </summary>
		private string downloadName;
		private PMXmlDownloader downloader;

		public void ShowConfigEditorGUI(string testConfigSuffix, float topRatio)
		{
			this.testConfigSuffix = testConfigSuffix ?? string.Empty;
			this.topRatio = topRatio;
			// Screen size is read only here and in RecalculateScreenSizeNow, so after a resolution
			// or orientation change the owner must call RecalculateScreenSizeNow again.
			RecalculateScreenSizeNow();
			shown = true;
		}

		public void HideConfigEditorGUI()
		{
			shown = false;
		}

		public void RecalculateScreenSizeNow()
		{
			area = new Rect(0, topRatio * Screen.height, Screen.width, (1f - topRatio) * Screen.height);
		}

		private string ProductionUrl
		{
			get { return PluginManager.GetLocalParameter("xmlUrl"); }
		}

		private string TestUrl
		{
			get { return ProductionUrl + testConfigSuffix; }
		}

		/// <summary>
		/// PluginManager's events are static and would keep a reference to this destroyed
		/// component, so the handlers are removed here.
		/// </summary>
		private void OnDestroy()
		{
			PluginManager.RefreshConfigSuccessEvent -= OnRefreshSuccess;
			PluginManager.RefreshConfigFailEvent -= OnRefreshFail;
		}

		private void OnGUI()
		{
			if (!shown)
			{
				return;
			}

			GUILayout.BeginArea(area);
			// A non-empty stored start config means later starts use that URL; an empty one is
			// shown as production.
			string startConfig = PlayerPrefs.GetString("PM_NEW_START_CNF_FOR_TEST", string.Empty);
			GUILayout.Label("Config: " + ProductionUrl);
			GUILayout.Label("Start config: " + (startConfig != string.Empty ? startConfig : "production"));
			GUILayout.Label(status);

			if (GUILayout.Button("Load Production Config"))
			{
				Refresh(ProductionUrl);
			}
			if (GUILayout.Button("Load Test Config"))
			{
				Refresh(TestUrl);
			}
			if (GUILayout.Button("Start With Test Config"))
			{
				PlatformPluginManager.SetNewStartConfigForTest(false, TestUrl);
				status = "Next starts use " + TestUrl;
			}
			if (GUILayout.Button("Start Once With Test Config"))
			{
				PlatformPluginManager.SetNewStartConfigForTest(true, TestUrl);
				status = "Next start uses " + TestUrl;
			}
			if (GUILayout.Button("Start With Production Config"))
			{
				PlatformPluginManager.CancelNewStartConfigForTest();
				status = "Next starts use " + ProductionUrl;
			}
			if (GUILayout.Button("Show Production Config"))
			{
				Download("PRODUCTION", ProductionUrl);
			}
			if (GUILayout.Button("Show Test Config"))
			{
				Download("TEST", TestUrl);
			}
			customUrl = GUILayout.TextField(customUrl);
			// An empty custom URL makes the press do nothing.
			if (GUILayout.Button("Show Config From Url") && customUrl != string.Empty)
			{
				Download("CUSTOM", customUrl);
			}
			GUILayout.EndArea();
		}

		private void Refresh(string url)
		{
			status = "Loading " + url;
			// Removing before adding leaves exactly one subscription however often a Load button
			// is pressed, so each result sets status once.
			PluginManager.RefreshConfigSuccessEvent -= OnRefreshSuccess;
			PluginManager.RefreshConfigFailEvent -= OnRefreshFail;
			PluginManager.RefreshConfigSuccessEvent += OnRefreshSuccess;
			PluginManager.RefreshConfigFailEvent += OnRefreshFail;
			PluginManager.RefreshConfig(url);
		}

		private void OnRefreshSuccess()
		{
			status = "Config loaded";
		}

		private void OnRefreshFail()
		{
			status = "Config load failed";
		}

		private void Download(string name, string url)
		{
			// The downloader component is created and subscribed on first use and reused for every
			// later download.
			if (downloader == null)
			{
				downloader = gameObject.AddComponent<PMXmlDownloader>();
				downloader.XmlDownloadedEvent += OnXmlDownloaded;
				downloader.XmlDownloadFailedEvent += OnXmlDownloadFailed;
			}
			downloadName = name;
			status = "Downloading " + url;
			downloader.DownloadXml(url);
		}

		private void OnXmlDownloaded(string url, Dictionary<string, string> config)
		{
			status = string.Empty;
			if (PMLogger.DEBUG) PMLogger.Log("PMConfigEditorGUI : downloaded " + url, this);
			if (CampaignDownloadedEvent != null)
			{
				CampaignDownloadedEvent(downloadName, url, config);
			}
		}

		private void OnXmlDownloadFailed(string url, string error)
		{
			status = "Download failed: " + error;
		}
	}
}
