using System.Collections.Generic;

namespace ValvitixExtension
{
	/// <summary>
	/// Lets a List be used as a first-in first-out queue while keeping its indexer.
	/// </summary>
	public static class ListExtensions
	{
		public static void Enqueue<T>(this List<T> list, T item)
		{
			list.Add(item);
		}

		public static T Dequeue<T>(this List<T> list)
		{
			T item = list[0];
			list.RemoveAt(0);
			return item;
		}

		public static T Peek<T>(this List<T> list)
		{
			return list[0];
		}
	}
}
