/*
 * Boolean values written as the uppercase strings TRUE and FALSE, shared as constants.
 */
using UnityEngine;

namespace PM.Params
{
	public class PMPlistValues 
	{
		public const string TRUE 				= "TRUE";
		public const string FALSE 				= "FALSE";
	}
}
