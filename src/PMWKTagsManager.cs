using UnityEngine;

/// <summary>
/// Receives callbacks from native code by method name, so these method names must stay unchanged.
/// </summary>
public class PMWKTagsManager : MonoBehaviour
{

	public event AdActionString PMWKTagsLoadSuccesEvent;
	public event AdActionString PMWKTagsLoadFailEvent;
	public event AdActionString PMWKTagsDisplayDidSucceedEvent;

	public void TagLoadDidSucceed(string type)
	{
		if (PM.Utils.PMLogger.DEBUG) {
			PM.Utils.PMLogger.Log("PMWKTagsManager : TagLoadDidSucceed : "+type);
		}


		// Raising with no subscribers would throw, hence the null checks.
		if (PMWKTagsLoadSuccesEvent != null) {
			PMWKTagsLoadSuccesEvent (type);
		}
	}

	public void LoadTagDidFail(string placement)
	{
		if (PM.Utils.PMLogger.DEBUG) {
			PM.Utils.PMLogger.Log("PMWKTagsManager : LoadTagDidFail : "+placement);
		}

		if(PMWKTagsLoadFailEvent != null)
		{
			PMWKTagsLoadFailEvent(placement);
		}
	}

	public void TagDisplayDidSucceed(string type)
	{
		if (PM.Utils.PMLogger.DEBUG) {
			PM.Utils.PMLogger.Log("PMWKTagsManager : TagDisplayDidSucceed : "+type);
		}


		if (PMWKTagsDisplayDidSucceedEvent != null) {
			PMWKTagsDisplayDidSucceedEvent (type);
		}

	}
}
