/*
 * Three parameter-name keys, each string spelled exactly like its constant, so a misspelled name
 * fails to compile instead of silently missing.
 */
using UnityEngine;
using PM.RateThisApp;

namespace PM.Params 
{
	public class PMParameters {
		public const string PM_DEBUG_ON						= "PM_DEBUG_ON";
		public const string PM_LOG_LEVEL					= "PM_LOG_LEVEL";
		public const string PM_GPGS_AUTO_LOGIN				= "PM_GPGS_AUTO_LOGIN";
	}
}
