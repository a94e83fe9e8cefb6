using System.Collections.Generic;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Keeps the level elements that exist: each registers on Awake and leaves on destruction.
	/// </summary>
	public class LevelElementManager
	{
		private static LevelElementManager instance;

		public static LevelElementManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LevelElementManager();
				}
				return instance;
			}
		}

		private readonly List<LevelElement> elements = new List<LevelElement>();

		/// <summary>
		/// A copy, so elements may be destroyed while it is walked; destroyed ones are left out.
		/// </summary>
		public IEnumerable<LevelElement> Elements
		{
			get
			{
				elements.RemoveAll(x => x == null);
				return elements.ToArray();
			}
		}

		public void Register(LevelElement element)
		{
			if (!elements.Contains(element))
			{
				elements.Add(element);
			}
		}

		public void Unregister(LevelElement element)
		{
			elements.Remove(element);
		}
	}
}
