using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// Helpers of the traffic: shuffling and the Bezier curves the lines bend along.
	/// </summary>
	public static class TrafficUtils
	{
		/// <summary>
		/// A new list with the items in random order.
		/// </summary>
		public static List<T> ShuffleList<T>(List<T> list)
		{
			List<T> result = new List<T>(list);
			for (int i = result.Count - 1; i > 0; i--)
			{
				int j = Random.Range(0, i + 1);
				T item = result[i];
				result[i] = result[j];
				result[j] = item;
			}
			return result;
		}

		/// <summary>
		/// Quadratic Bezier from start to end bending toward control, at t in 0..1.
		/// </summary>
		public static Vector3 Bezier2(Vector3 start, Vector3 end, Vector3 control, float t)
		{
			float u = 1f - t;
			return u * u * start + 2f * u * t * control + t * t * end;
		}

		/// <summary>
		/// Cubic Bezier from start to end with control1 near the start and control2 near the end.
		/// </summary>
		public static Vector3 Bezier3(Vector3 start, Vector3 end, Vector3 control1, Vector3 control2, float t)
		{
			float u = 1f - t;
			return u * u * u * start + 3f * u * u * t * control1 + 3f * u * t * t * control2 + t * t * t * end;
		}
	}
}
