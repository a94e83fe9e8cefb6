using System.Collections.Generic;
using ParkingGame.Traffic_v2;
using UnityEngine;

namespace ParkingGame.TrafficCommon
{
	/// <summary>
	/// A crossroad with traffic lights: North and South have green for greenTime seconds, then East
	/// and West. Cars that stopped at a red light are told when it turns green. The crossing keeps
	/// the cars driving through it.
	/// </summary>
	public class TrafficCrossing : MonoBehaviour
	{
		public float greenTime = 10f;
		public bool northSouthGreenFirst = true;

		private readonly List<TrafficCarBehaviour> carsOnCrossroad = new List<TrafficCarBehaviour>();
		private readonly List<TrafficCarBehaviour> waitingCars = new List<TrafficCarBehaviour>();
		private readonly Dictionary<TrafficCarBehaviour, CrossroadSide> waitingSides = new Dictionary<TrafficCarBehaviour, CrossroadSide>();
		private float phaseTime;
		private bool northSouthGreen;

		public int CarsOnCrossroad
		{
			get
			{
				return carsOnCrossroad.Count;
			}
		}

		public bool IsGreen(CrossroadSide side)
		{
			bool northSouth = side == CrossroadSide.North || side == CrossroadSide.South;
			return northSouth == northSouthGreen;
		}

		/// <summary>
		/// A car waits at the side until its light is green.
		/// </summary>
		public void AddWaitingCar(TrafficCarBehaviour car, CrossroadSide side)
		{
			if (!waitingCars.Contains(car))
			{
				waitingCars.Add(car);
			}
			waitingSides[car] = side;
			car.WaitingOnCrossroad = true;
		}

		/// <summary>
		/// A car waiting at a red light already has its way across planned; it stays in the queue
		/// until its light turns green.
		/// </summary>
		public void AddCarToCrossRoad(TrafficCarBehaviour car)
		{
			if (!carsOnCrossroad.Contains(car))
			{
				carsOnCrossroad.Add(car);
			}
			car.OnCrossroad = true;
		}

		public void RemoveCarFromCrossRoad(TrafficCarBehaviour car)
		{
			RemoveWaitingCar(car);
			carsOnCrossroad.Remove(car);
			car.OnCrossroad = false;
		}

		private void RemoveWaitingCar(TrafficCarBehaviour car)
		{
			waitingCars.Remove(car);
			waitingSides.Remove(car);
			car.WaitingOnCrossroad = false;
		}

		private void Awake()
		{
			northSouthGreen = northSouthGreenFirst;
		}

		private void Update()
		{
			phaseTime += Time.deltaTime;
			if (phaseTime < greenTime)
			{
				return;
			}

			phaseTime = 0f;
			northSouthGreen = !northSouthGreen;
			foreach (TrafficCarBehaviour car in waitingCars.ToArray())
			{
				if (car == null)
				{
					waitingCars.Remove(car);
					continue;
				}
				if (IsGreen(waitingSides[car]))
				{
					RemoveWaitingCar(car);
					car.NotifyIsGreenLight();
				}
			}
		}
	}
}
