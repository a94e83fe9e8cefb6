/*
 * Finds the VehicleInfo entry that matches a vehicle type and difficulty. It writes that entry's
 * speed, steering, axles, weight and length into sprite-font labels, with the configured unit
 * suffixes appended.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InfoPanel : MonoBehaviour
{

	[System.Serializable]
	public class InputFields
	{
		public exSpriteFont speed;
		public exSpriteFont steering;
		public exSpriteFont axles;
		public exSpriteFont weight;
		public exSpriteFont lenght;
	}

	[System.Serializable]
	public class Units
	{
		public string speed = "mph";
		public string weight = "tn";
		public string length = "m";
	}
	[System.Serializable]
	public class VehicleInfo
	{
		public GameDifficulty gameMode;
		public VehicleType carType;
		public  float speed ;
		public string steering;
		public  float length;
		public float weight;
		public float axles ;
	}

	public InfoPanel.InputFields inputFields;
	public InfoPanel.Units units;

	public VehicleType previewCarType;

	public InfoPanel.VehicleInfo[] vehicleInfos;

	public void LoadCarInfo(VehicleType type, GameDifficulty mode )
	{
		previewCarType = type;
		// The first entry matching both type and mode wins; when none matches, it logs a message
		// and leaves the labels unchanged.
		InfoPanel.VehicleInfo selectedVehicleInfo = vehicleInfos.FirstOrDefault(x=>x.carType==type && x.gameMode==mode);
		if (selectedVehicleInfo != null) 
		{
			ApplyInfo (selectedVehicleInfo);
		} 
		else
			Debug.Log ("INFO NOT FOUND");
	}

	private void ApplyInfo(InfoPanel.VehicleInfo info)
	{
		// Numbers use the default float formatting, with the unit appended directly, so 60 with
		// "mph" shows "60mph".
		inputFields.speed.text 		=  info.speed.ToString() +units.speed;
		inputFields.steering.text 	=  info.steering;
		inputFields.axles.text 		=  info.axles.ToString();
		inputFields.weight.text 	=  info.weight.ToString()+units.weight;
		inputFields.lenght.text 	= info.length.ToString()+units.length;
	}
}
