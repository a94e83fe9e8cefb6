/*
 * Serializable tool settings listing compressed textures, with a static file name for the settings
 * asset.
 */
using UnityEngine;

[System.Serializable]
public class ResourcesManagerSettings : ToolSettings
{
    public static readonly string settingsAsset = "ResourcesManagerSettings.asset";


    public string[] compressedTextures;
}
