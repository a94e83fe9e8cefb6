using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Vehicles
{
	/// <summary>
	/// Holds the lift configurations of the level it is part of; each lift asks for its own by
	/// identifier when the level has loaded.
	/// </summary>
	public class LiftLevelManager : MonoBehaviour
	{
		private static LiftLevelManager instance;

		public static LiftLevelManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(LiftLevelManager)) as LiftLevelManager;
				}
				return instance;
			}
		}

		public List<LiftLevelConfig> liftConfigs = new List<LiftLevelConfig>();

		/// <summary>
		/// The configuration of the lift, or null when the level has none for it.
		/// </summary>
		public LiftLevelConfig getMyConfig(LiftIdentifier identifier)
		{
			foreach (LiftLevelConfig config in liftConfigs)
			{
				if (config != null && config.liftIdentifier == identifier && config.sequenceOfLift != null && config.sequenceOfLift.Length > 0)
				{
					return config;
				}
			}
			return null;
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}
	}
}
