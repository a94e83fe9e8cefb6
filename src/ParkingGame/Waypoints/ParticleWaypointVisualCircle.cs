using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// A ring marker made of particle systems (its own and its children's unless listed).
	/// </summary>
	public class ParticleWaypointVisualCircle : MonoBehaviour
	{
		public List<ParticleSystem> particleSystems = new List<ParticleSystem>();

		public IEnumerable<ParticleSystem> particles
		{
			get
			{
				if (particleSystems == null || particleSystems.Count == 0)
				{
					particleSystems = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>(true));
				}
				return particleSystems;
			}
		}
	}
}
