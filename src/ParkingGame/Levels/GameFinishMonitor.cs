using System;
using System.Collections.Generic;
using ParkingGame.Gameplay;
using ParkingGame.Waypoints;
using UnityEngine;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Watches a run for its goal: once the waypoint route is complete (the last waypoint, usually
	/// a parking checkpoint, visited) and no forklift lift is still running, it raises FinishGame,
	/// once per run and only while the game is being played. A bus route is not finished here: its
	/// last stop's cutscene ends the level.
	/// </summary>
	public class GameFinishMonitor : MonoBehaviour
	{
		public event Action FinishGame;

		private bool routeCompleted;
		private bool finished;
		private WaypointManager waypointManager;

		private void Start()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded += HandleLevelLoaded;
				GameManager.Instance.GameRestart += HandleGameRestart;
			}
			HookWaypointManager();
		}

		private void OnDestroy()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
				GameManager.Instance.GameRestart -= HandleGameRestart;
			}
			if (waypointManager != null)
			{
				waypointManager.allWaypointsVisited -= HandleAllWaypointsVisited;
			}
		}

		private void Update()
		{
			if (routeCompleted && !finished && GameManager.Instance.IsGameStarted && GameManager.Instance.GameState == GameState.Playing && !IsLiftRunning())
			{
				finished = true;
				OnFinishGame();
			}
		}

		private void HandleLevelLoaded()
		{
			routeCompleted = false;
			finished = false;
			HookWaypointManager();
		}

		private void HandleGameRestart()
		{
			routeCompleted = false;
			finished = false;
		}

		private void HookWaypointManager()
		{
			if (WaypointManager.Instance != null && WaypointManager.Instance != waypointManager)
			{
				if (waypointManager != null)
				{
					waypointManager.allWaypointsVisited -= HandleAllWaypointsVisited;
				}
				waypointManager = WaypointManager.Instance;
				waypointManager.allWaypointsVisited += HandleAllWaypointsVisited;
			}
		}

		/// <summary>
		/// A route ending at a bus stop is finished by the bus-stop cutscene itself.
		/// </summary>
		private void HandleAllWaypointsVisited()
		{
			List<Waypoint> waypoints = waypointManager != null ? waypointManager.Waypoints : null;
			routeCompleted = waypoints == null || waypoints.Count == 0 || !(waypoints[waypoints.Count - 1] is BusStop);
		}

		private static bool IsLiftRunning()
		{
			foreach (ForkliftCheckpoint checkpoint in FindObjectsOfType<ForkliftCheckpoint>())
			{
				if (checkpoint.isActive)
				{
					return true;
				}
			}
			return false;
		}

		private void OnFinishGame()
		{
			if (FinishGame != null)
			{
				FinishGame();
			}
		}
	}
}
