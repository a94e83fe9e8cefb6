using System;
using UnityEngine;

namespace ParkingGame.Cameras
{
	/// <summary>
	/// The driver's look in the cabin: cabinCamera.angleY turns the cabin view sideways (90 looks
	/// out of the right window); the cabin camera reads it every frame.
	/// </summary>
	public class CameraFreeMove : MonoBehaviour
	{
		[Serializable]
		public class CabinCamera
		{
			public float angleY;
		}

		private static CameraFreeMove instance;

		public static CameraFreeMove Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(CameraFreeMove)) as CameraFreeMove;
				}
				return instance;
			}
		}

		public CabinCamera cabinCamera = new CabinCamera();
	}
}
