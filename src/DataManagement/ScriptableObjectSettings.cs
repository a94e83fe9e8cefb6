/*
 * Base for settings assets kept under Resources/Configuration/ and loaded by subdirectory and file
 * name.
 */
using UnityEngine;

namespace DataManagement {
  public class ScriptableObjectSettings : ScriptableObject {

    protected static readonly string SettingsDirectory = "Configuration/";
    
    protected static string DirectoryPath {
      get { 
        return "Assets/Resources/" + SettingsDirectory;
      } 
    }

    protected static T LoadSettingsResource<T>(string fileName, string subdirectory) where T : ScriptableObjectSettings {
      // The parts join with no separator, so subdirectory needs a trailing slash: "Audio/" +
      // "Main" gives "Configuration/Audio/Main".
      return Resources.Load(SettingsDirectory + subdirectory + fileName, typeof(T)) as T;
    }
  }
}
