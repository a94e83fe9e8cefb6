/*
 * Stores and loads serialized objects under string keys. LoadData reads bytes through ReadData,
 * which pulls a base64 string from remote prefs and decodes it, then deserializes the result.
 * SaveData serializes, base64-encodes and saves the prefs at once. File helpers build paths under
 * IOUtils.DataPath with a .txt extension.
 */
using System.IO;
using UnityEngine;

namespace DataManagement {
  public class DocsDataManager {
    protected readonly string fileExtension = ".txt";
    protected readonly string loadingError = "====DATA LOADING: File not found at ";

    #region  ==== PUBLIC ====
    public T LoadData<T>(string path) {
      byte[] data = ReadData(path);
      // When nothing is stored, the result is default(T), for example null for a class or 0 for an
      // int.
      T t = default(T);

      if (data != null) {
        t = Deserialize<T>(data);
      }

      return t;
    }
    #endregion

    #region  ==== PROTECTED ====

    /**
    * virtual for testing purposes
    */
    protected virtual byte[] ReadData(string path) {
      return ReadDataPrefs(path);
    }

    /**
    * virtual for testing purposes
    */
    protected virtual byte[] ReadDataFile(string path) {
      // For example, path "save/profile" becomes DataPath + "save/profile.txt".
      string fullPath = IOUtils.DataPath + path + fileExtension;
      if (File.Exists(fullPath)) {
        return File.ReadAllBytes(fullPath);
      }
      return null;
    }

    protected virtual void ClearOldDataFile(string path) {
      string fullPath = IOUtils.DataPath + path + fileExtension;
      if (File.Exists(fullPath)) {
        File.Delete(fullPath);
      }
    }
    
    // different data format - base64 string
    protected virtual byte[] ReadDataPrefs(string path)
    {
      string value = PluginAgents.RemotePrefsAgent.GetString (path, string.Empty);
      // A missing key returns the empty-string fallback, so missing and empty entries both yield
      // null.
      if (!string.IsNullOrEmpty(value))
      {
        return System.Convert.FromBase64String(value);
      }
      return null;
    }

    public void SaveData<T>(string path, T data) {
      byte[] serialized = Serialize(data);
      // When serialization yields null or no bytes, nothing is written, and any earlier stored
      // value stays.
      if ((serialized != null) && (serialized.Length > 0)) {
        SaveData(serialized, path);
      }
    }
		
		private void SaveData(byte[] serialized, string path) {
			SaveDataPrefs(serialized, path);
		}
		
		private void SaveDataFile(byte[] serialized, string path) {
			path = IOUtils.DataPath + path + fileExtension;
      // The directory is taken up to the last '/', so the full path must contain one; otherwise
      // LastIndexOf returns -1 and Substring throws.
      string fileDirectory = path.Substring(0, path.LastIndexOf('/'));
      IOUtils.CreateDirectory(fileDirectory);
      File.WriteAllBytes(path, serialized);
		}
		
    private void SaveDataPrefs(byte[] serialized, string path) {
      PluginAgents.RemotePrefsAgent.SetString (path, System.Convert.ToBase64String (serialized));
      // Save runs after every SetString, so each write is persisted right away.
      PluginAgents.RemotePrefsAgent.Save ();
    }

    protected string GetFullDirectory(string dataPathRelativeDirectory) {
      return IOUtils.DataPath + dataPathRelativeDirectory;
    }

    protected byte[] Serialize<T>(T toSerialize) {
      return Serializer.Serialize(toSerialize);
    }
    
    protected T Deserialize<T>(byte[] serializedData) {
      return Serializer.Deserialize<T>(serializedData);
    }

    #endregion
  }
}
