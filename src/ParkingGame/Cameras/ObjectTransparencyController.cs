using System.Collections.Generic;
using ParkingGame.Gameplay;
using PortCustoms;
using UnityEngine;

namespace ParkingGame.Cameras
{
	/// <summary>
	/// Sits on the car camera and fades out what stands between the camera and the vehicle, so the
	/// vehicle stays visible; faded objects get their colour back once out of the way. The
	/// material and the crate named here are never faded (a crate fades itself).
	/// </summary>
	public class ObjectTransparencyController : MonoBehaviour
	{
		public Material materialToIgnore;
		public CrateAnimation crateToIgnore;
		public float transparentAlpha = 0.3f;
		public LayerMask blockingLayers = ~0;

		private readonly Dictionary<Renderer, float> fadedRenderers = new Dictionary<Renderer, float>();

		private void LateUpdate()
		{
			HashSet<Renderer> blocking = new HashSet<Renderer>();
			GameManager gameManager = GameManager.Instance;
			if (gameManager != null && gameManager.Vehicle != null)
			{
				Transform vehicle = gameManager.Vehicle.transform;
				Vector3 toVehicle = vehicle.position - transform.position;
				foreach (RaycastHit hit in Physics.RaycastAll(transform.position, toVehicle.normalized, toVehicle.magnitude, blockingLayers))
				{
					if (hit.collider == null || hit.collider.transform.IsChildOf(vehicle.root))
					{
						continue;
					}
					foreach (Renderer hitRenderer in hit.collider.GetComponentsInChildren<Renderer>())
					{
						if (!Ignored(hitRenderer))
						{
							blocking.Add(hitRenderer);
						}
					}
				}
			}

			foreach (Renderer blocker in blocking)
			{
				if (!fadedRenderers.ContainsKey(blocker))
				{
					Color color = blocker.material.color;
					fadedRenderers[blocker] = color.a;
					color.a = transparentAlpha;
					blocker.material.color = color;
				}
			}

			List<Renderer> restored = new List<Renderer>();
			foreach (KeyValuePair<Renderer, float> faded in fadedRenderers)
			{
				if (!blocking.Contains(faded.Key))
				{
					restored.Add(faded.Key);
				}
			}
			foreach (Renderer fadedRenderer in restored)
			{
				if (fadedRenderer != null)
				{
					Color color = fadedRenderer.material.color;
					color.a = fadedRenderers[fadedRenderer];
					fadedRenderer.material.color = color;
				}
				fadedRenderers.Remove(fadedRenderer);
			}
		}

		private bool Ignored(Renderer candidate)
		{
			if (crateToIgnore != null && candidate.transform.IsChildOf(crateToIgnore.transform))
			{
				return true;
			}
			return materialToIgnore != null && candidate.sharedMaterial == materialToIgnore;
		}
	}
}
