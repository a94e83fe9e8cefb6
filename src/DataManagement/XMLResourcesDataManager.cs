/*
 * Loads Resources text assets and turns their bytes into objects with the Serializer's XML format.
 */
namespace DataManagement {
  public class XMLResourcesDataManager : ResourcesDataManager {
    protected override byte[] Serialize<T>(T toSerialize) {
      return Serializer.SerializeXML(toSerialize);
    }
    
    protected override T Deserialize<T>(byte[] serializedData) {
      return Serializer.DeserializeXML<T>(serializedData);
    }

  }
}
