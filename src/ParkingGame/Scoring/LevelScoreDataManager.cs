using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ParkingGame.Levels;
using PluginAgents;

namespace ParkingGame.Scoring
{
	/// <summary>
	/// Keeps the progress of every level list (one per game mode, difficulty and vehicle): state,
	/// best score, stars and best time, saved in the remote prefs. A list has one entry per level of
	/// the mode; the first level is playable from the start and finishing a level unlocks the next.
	/// </summary>
	public class LevelScoreDataManager
	{
		private const string KeyPrefix = "LevelScores/";

		private static LevelScoreDataManager instance;
		public static LevelScoreDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LevelScoreDataManager();
				}
				return instance;
			}
		}

		private readonly Dictionary<string, List<LevelScoreData>> scoresCache = new Dictionary<string, List<LevelScoreData>>();

		public event Action AllLevelsUnlocked;
		void OnAllLevelsUnlocked()
		{
			if (AllLevelsUnlocked != null)
			{
				AllLevelsUnlocked();
			}
		}

		/// <summary>
		/// Raised with the list's mode, difficulty and vehicle and the index of the level unlocked.
		/// </summary>
		public event Action<GameMode, GameDifficulty, VehicleType, int> LevelUnlocked;
		void OnLevelUnlocked(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, int levelIndex)
		{
			if (LevelUnlocked != null)
			{
				LevelUnlocked(gameMode, gameDifficulty, vehicleType, levelIndex);
			}
		}

		/// <summary>
		/// The list is cached: callers change its entries and hand it back to SaveModeScores.
		/// </summary>
		public List<LevelScoreData> LoadModeScores(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType)
		{
			string key = GetKey(gameMode, gameDifficulty, vehicleType);
			List<LevelScoreData> scores;
			if (!scoresCache.TryGetValue(key, out scores))
			{
				scores = Parse(RemotePrefsAgent.GetString(key, ""));
				scoresCache[key] = scores;
			}
			int levelCount = GetLevelCount(gameMode);
			while (scores.Count < levelCount)
			{
				scores.Add(new LevelScoreData { LevelState = scores.Count == 0 ? LevelState.Closed : LevelState.Locked });
			}
			return scores;
		}

		/// <summary>
		/// Saves the list; every finished level whose successor is still locked unlocks it.
		/// </summary>
		public void SaveModeScores(List<LevelScoreData> scores, GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType)
		{
			string key = GetKey(gameMode, gameDifficulty, vehicleType);
			scoresCache[key] = scores;
			List<int> unlocked = new List<int>();
			for (int i = 0; i < scores.Count; i++)
			{
				if (IsFinished(scores[i]))
				{
					if (scores[i].LevelState == LevelState.Closed || scores[i].LevelState == LevelState.Locked)
					{
						scores[i].LevelState = LevelState.Open;
					}
					if (i + 1 < scores.Count && scores[i + 1].LevelState == LevelState.Locked)
					{
						scores[i + 1].LevelState = LevelState.Closed;
						unlocked.Add(i + 1);
					}
				}
			}
			Store(key, scores);
			RemotePrefsAgent.Save();
			foreach (int levelIndex in unlocked)
			{
				OnLevelUnlocked(gameMode, gameDifficulty, vehicleType, levelIndex);
			}
		}

		/// <summary>
		/// Makes every level of every list playable.
		/// </summary>
		public void UnlockAllLevels()
		{
			foreach (VehicleType vehicleType in Enum.GetValues(typeof(VehicleType)))
			{
				UnlockLists(vehicleType);
			}
			RemotePrefsAgent.Save();
			OnAllLevelsUnlocked();
		}

		/// <summary>
		/// Makes every level of the vehicle's lists playable, in all modes and difficulties.
		/// </summary>
		public void UnlockLevelsWithVehicleType(VehicleType vehicleType)
		{
			UnlockLists(vehicleType);
			RemotePrefsAgent.Save();
			OnAllLevelsUnlocked();
		}

		/// <summary>
		/// Drops the cached lists, so the next load reads the saved prefs again.
		/// </summary>
		public void ClearScoresCache()
		{
			scoresCache.Clear();
		}

		private void UnlockLists(VehicleType vehicleType)
		{
			foreach (GameMode gameMode in Enum.GetValues(typeof(GameMode)))
			{
				foreach (GameDifficulty gameDifficulty in Enum.GetValues(typeof(GameDifficulty)))
				{
					List<LevelScoreData> scores = LoadModeScores(gameMode, gameDifficulty, vehicleType);
					foreach (LevelScoreData score in scores)
					{
						if (score.LevelState == LevelState.Locked)
						{
							score.LevelState = LevelState.Closed;
						}
					}
					Store(GetKey(gameMode, gameDifficulty, vehicleType), scores);
				}
			}
		}

		private static bool IsFinished(LevelScoreData score)
		{
			return score.LevelState == LevelState.Gold || score.TimeBest > 0f || score.StarCount > 0;
		}

		private static int GetLevelCount(GameMode gameMode)
		{
			if (LevelDataManager.Instance == null)
			{
				return 0;
			}
			string[] levels = LevelDataManager.Instance.GetLevelList(gameMode);
			return levels == null ? 0 : levels.Length;
		}

		private static string GetKey(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType)
		{
			return KeyPrefix + gameMode + "/" + gameDifficulty + "/" + vehicleType;
		}

		// One level a '|'-separated entry: "state:stars:score:time".
		private static void Store(string key, List<LevelScoreData> scores)
		{
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < scores.Count; i++)
			{
				if (i > 0)
				{
					text.Append('|');
				}
				LevelScoreData score = scores[i];
				text.Append((int)score.LevelState).Append(':').Append(score.StarCount).Append(':').Append(score.ScoreBest).Append(':');
				text.Append(score.TimeBest.ToString(CultureInfo.InvariantCulture));
			}
			RemotePrefsAgent.SetString(key, text.ToString());
		}

		private static List<LevelScoreData> Parse(string text)
		{
			List<LevelScoreData> scores = new List<LevelScoreData>();
			if (string.IsNullOrEmpty(text))
			{
				return scores;
			}
			foreach (string entry in text.Split('|'))
			{
				string[] fields = entry.Split(':');
				LevelScoreData score = new LevelScoreData();
				int value;
				float time;
				if (fields.Length > 0 && int.TryParse(fields[0], out value) && Enum.IsDefined(typeof(LevelState), value))
				{
					score.LevelState = (LevelState)value;
				}
				if (fields.Length > 1 && int.TryParse(fields[1], out value))
				{
					score.StarCount = value;
				}
				if (fields.Length > 2 && int.TryParse(fields[2], out value))
				{
					score.ScoreBest = value;
				}
				if (fields.Length > 3 && float.TryParse(fields[3], NumberStyles.Float, CultureInfo.InvariantCulture, out time))
				{
					score.TimeBest = time;
				}
				scores.Add(score);
			}
			return scores;
		}
	}
}
