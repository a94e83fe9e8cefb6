using System;
using System.Collections.Generic;
using UnityEngine;

namespace PluginAgents
{
    /// <summary>
    /// The game's saved preferences. They are kept in PlayerPrefs and can be replaced by a copy
    /// restored from the cloud, after which RemotePrefsLoadedHandler tells the game to reread them.
    /// </summary>
    public static class RemotePrefsAgent
    {
        /// <summary>
        /// The form of the preferences in a cloud save (through Serializer).
        /// </summary>
        public class RemotePrefsData
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        public static event Action RemotePrefsLoadedHandler;

        static RemotePrefsAgent()
        {
            PluginManager.LoadCloudSuccessEvent += HandleLoadCloudSuccess;
        }

        public static int GetInt(string key)
        {
            return PlayerPrefs.GetInt(key);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static float GetFloat(string key)
        {
            return PlayerPrefs.GetFloat(key);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Restored values overwrite the local ones of the same key; other keys are kept.
        /// </summary>
        private static void HandleLoadCloudSuccess(byte[] data)
        {
            RemotePrefsData prefs = Serializer.Deserialize<RemotePrefsData>(data);
            if (prefs == null)
            {
                return;
            }
            foreach (KeyValuePair<string, int> pair in prefs.ints)
            {
                PlayerPrefs.SetInt(pair.Key, pair.Value);
            }
            foreach (KeyValuePair<string, float> pair in prefs.floats)
            {
                PlayerPrefs.SetFloat(pair.Key, pair.Value);
            }
            foreach (KeyValuePair<string, string> pair in prefs.strings)
            {
                PlayerPrefs.SetString(pair.Key, pair.Value);
            }
            Save();
            if (RemotePrefsLoadedHandler != null)
            {
                RemotePrefsLoadedHandler();
            }
        }
    }
}
