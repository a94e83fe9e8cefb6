using UnityEngine;

#if UNITY_IPHONE
using Prime31;
using UseOrDie.CrossPlatformNativeDialog;
#endif

#if UNITY_EDITOR
using UnityEditor;
#endif

public static class EditorWarningsPopup 
{
	public static void DisplayWarning(string warningMessage)
	{
	}
}
