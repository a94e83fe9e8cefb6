/*
 * Loads Resources text assets and turns their bytes into objects with the Serializer's binary
 * format.
 */
namespace DataManagement {
  public class BinaryResourcesDataManager : ResourcesDataManager {
    protected override byte[] Serialize<T>(T toSerialize) {
      return Serializer.Serialize(toSerialize);
    }

    protected override T Deserialize<T>(byte[] serializedData) {
      return Serializer.Deserialize<T>(serializedData);
    }
  }
}
