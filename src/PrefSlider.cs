/*
 * Binds an ElementsBar to a remote float pref: it reads the value at Start, defaulting to 0.5, and
 * writes every later change back.
 */
using PluginAgents;
using UnityEngine;

public class PrefSlider : MonoBehaviour
{
	public PrefNames pref;

	private ElementsBar bar;
	
	protected virtual string PrefName { get { return pref.ToString(); } }

	protected virtual void Start ()
	{
		bar = GetComponent<ElementsBar>();
		bar.ValueChange += UpdatePrefValue;
		bar.Value = RemotePrefsAgent.GetFloat(PrefName, 0.5f);
	}

	protected virtual void UpdatePrefValue(float val)
	{
		// Subclasses may override PrefName, so an empty name skips the write.
		if (!string.IsNullOrEmpty(PrefName))
		{
			RemotePrefsAgent.SetFloat(PrefName, val);
		}
	}
}
