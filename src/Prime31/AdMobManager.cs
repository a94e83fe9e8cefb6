/*
 * Declares an AdMobManager that adds no members to AbstractManager, and defines USE_AD_MOB for
 * this file.
 */
#define USE_AD_MOB

using UnityEngine;
using Prime31;
#pragma warning disable 414

namespace Prime31
{
	public class AdMobManager : AbstractManager
	{
		
	}
}
