/*
 * String codes for the nine screen anchor positions of an on-screen counter, grouped under the
 * nested PM_COUNTER_POS class so callers write names such as PM_COUNTER_POS.TOP_LEFT.
 */
using UnityEngine;

namespace PM.Params
{
	public class PMParamValues {

		public class PM_COUNTER_POS {
			public const string TOP_LEFT 		= "TLEFT";
			public const string TOP_CENTER		= "TCENTER";
			public const string TOP_RIGHT		= "TRIGHT";
			public const string MIDDLE_LEFT		= "MLEFT";
			public const string MIDDLE_CENTER	= "MCENTER";
			public const string MIDDLE_RIGHT	= "MRIGHT";
			public const string BOTTOM_LEFT		= "BLEFT";
			public const string BOTTOM_CENTER	= "BCENTER";
			public const string BOTTOM_RIGHT	= "BRIGHT";
		}

	}
}
