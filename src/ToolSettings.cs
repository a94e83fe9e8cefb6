using UnityEngine;

/// <summary>
/// Base of the settings assets of the project's tools (e.g. ResourcesManagerSettings).
/// </summary>
public class ToolSettings : ScriptableObject
{
}
