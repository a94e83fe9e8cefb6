/*
 * Base for loaders that read a TextAsset from Unity Resources and pass its bytes to a deserializer
 * that the subclass chooses. A missing asset yields default(T).
 */
using UnityEngine;

namespace DataManagement {
  public abstract class ResourcesDataManager {
    protected readonly string loadingError = "==== DATA LOADING: Error loading at ";

    #region  ==== PUBLIC ====

    public T LoadData<T>(string path) {
      byte[] data = ReadDataFile(path);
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
    protected virtual byte[] ReadDataFile(string path) {
      // The path is relative to a Resources folder, without extension, and a non-text asset
      // becomes null through the as cast.
      TextAsset asset = Resources.Load(path) as TextAsset;
      if (asset != null) {
        return asset.bytes;
      }
      return null;
    }

    protected abstract byte[] Serialize<T>(T toSerialize);
    protected abstract T Deserialize<T>(byte[] serializedData);

    #endregion
  }
}
