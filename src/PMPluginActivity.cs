/*
 * An activity that also carries a plugin tag, given to the constructor and read through PluginTag.
 * ToString builds the activity type followed by the tag once, stores it in toStringValue, and
 * returns the stored text on later calls.
 */
using System;
using UnityEngine;

using PM.Utils;
using PMPluginActivityCompleteDelegate = System.Action<PMPluginActivity>;

public class PMPluginActivity : PMActivity
{
	protected string pluginTag;

	public PMPluginActivity(PMActivityType activityType, string pluginTag) : base(activityType)
	{
		this.pluginTag = pluginTag;
	}

	public string PluginTag
	{
		get
		{
			return pluginTag;
		}
	}

	override public string ToString()
	{
		if(toStringValue == null)
		{
			toStringValue = this.activityType.ToString() + " " + pluginTag;
		}
		return toStringValue;
	}
}
