using System;
using IAP;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Adapts a level's settings to the player: the target time grows with the difficulty's time
	/// multiplier, and doubles (the IAP multiplier) when the more-time item is owned. The unmodified
	/// target time is kept as the DefaultTimeLimit parameter.
	/// </summary>
	public class LevelSettingsModifierManager
	{
		private static LevelSettingsModifierManager instance;

		public static LevelSettingsModifierManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LevelSettingsModifierManager();
				}
				return instance;
			}
		}

		public float iapTimeMultiplier = 2f;

		/// <summary>
		/// Time multiplier per difficulty, in the order of the GameDifficulty values.
		/// </summary>
		public float[] difficultyTimeMultipliers = new float[] { 1f, 1f, 1.5f, 1.5f };

		public float GetIAPTimeMultiplier()
		{
			return iapTimeMultiplier;
		}

		public float GetDifficultyTimeMultiplier(GameDifficulty difficulty)
		{
			int index = (int)difficulty;
			if (index >= 0 && index < difficultyTimeMultipliers.Length)
			{
				return difficultyTimeMultipliers[index];
			}
			return 1f;
		}

		/// <summary>
		/// Returns a modified copy; the given settings stay as they are. A negative (unlimited)
		/// target time stays unlimited.
		/// </summary>
		public LevelSettings ModifySettings(LevelSettings settings, GameDifficulty difficulty)
		{
			if (settings == null)
			{
				return null;
			}

			LevelSettings modified = settings.Clone();
			float targetTime = Math.Abs(settings.TargetTime);
			float multiplier = GetDifficultyTimeMultiplier(difficulty);

			if (!modified.LevelParameters.ContainsKey(LevelSettingsParameters.DefaultTimeLimit))
			{
				modified.SetParameter(LevelSettingsParameters.DefaultTimeLimit, targetTime * multiplier);
			}

			if (StoreManager.Instance.ItemPurchuaseCheck(IAPItemID.iap_more_time))
			{
				multiplier *= GetIAPTimeMultiplier();
			}

			modified.TargetTime = Math.Sign(settings.TargetTime) * targetTime * multiplier;
			if (settings.TargetTime == 0f)
			{
				modified.TargetTime = 0f;
			}
			return modified;
		}
	}
}
