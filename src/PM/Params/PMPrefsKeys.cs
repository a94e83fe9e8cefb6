/*
 * Key strings for stored values, each identical to its constant name, so every reader and writer
 * uses the same spelling.
 */
using UnityEngine;

namespace PM.Params
{
	public class PMPrefsKeys
	{
		public const string PMLoadedCampaign					= "PMLoadedCampaign";
		public const string PM_NEW_START_CNF_FOR_TEST 			= "PM_NEW_START_CNF_FOR_TEST";
		public const string PM_NEW_SINGLE_START_CNF_FOR_TEST	= "PM_NEW_SINGLE_START_CNF_FOR_TEST";
	}
}
