/*
 * Adds drift points on each physics step of a started game from the vehicle's sideways speed, and
 * clears them whenever GameManager raises LevelLoaded or GameRestart. A single instance is found
 * in the scene or created on first use.
 */
using UnityEngine;

using ParkingGame.Gameplay;

namespace ParkingGame.Scoring
{
	/// <summary>
	/// Counts drift points during a run: while the vehicle slides sideways faster than
	/// minDriftSpeed, it earns pointsPerSecond for each unit of sideways speed. The count starts
	/// again on every level load and restart.
	/// </summary>
	public class PointsManager : MonoBehaviour
	{
		private static PointsManager instance;

		public static PointsManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(PointsManager)) as PointsManager;
					if (instance == null)
					{
						instance = new GameObject("PointsManager").AddComponent<PointsManager>();
					}
				}
				return instance;
			}
		}

		public float minDriftSpeed = 2f;
		public float pointsPerSecond = 10f;

		private float totalPoints;
		private bool subscribed;

		public float GetTotalPoints()
		{
			return totalPoints;
		}

		public void ResetPoints()
		{
			totalPoints = 0f;
		}

		private void Start()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded += ResetPoints;
				GameManager.Instance.GameRestart += ResetPoints;
				// Only a subscribed instance unsubscribes in OnDestroy.
				subscribed = true;
			}
		}

		private void OnDestroy()
		{
			if (subscribed && GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded -= ResetPoints;
				GameManager.Instance.GameRestart -= ResetPoints;
			}
			if (instance == this)
			{
				// The next Instance access then finds or creates a new manager.
				instance = null;
			}
		}

		private void FixedUpdate()
		{
			GameManager gameManager = GameManager.Instance;
			if (gameManager == null || !gameManager.IsGameStarted || gameManager.Vehicle == null || gameManager.Vehicle.Rigidbody == null)
			{
				return;
			}

			// In the vehicle's own frame, x is the speed across its forward direction.
			Vector3 localVelocity = gameManager.Vehicle.transform.InverseTransformDirection(gameManager.Vehicle.Rigidbody.velocity);
			float sidewaysSpeed = Mathf.Abs(localVelocity.x);
			if (sidewaysSpeed > minDriftSpeed)
			{
				// The whole sideways speed counts, not only the part above the threshold: at 4
				// units/s, 10 points per second and a 0.02 s step, each step adds 4 × 10 × 0.02 =
				// 0.8 points, which is 40 points a second.
				totalPoints += sidewaysSpeed * pointsPerSecond * Time.fixedDeltaTime;
			}
		}
	}
}
