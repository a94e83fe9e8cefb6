using System;
using UnityEngine;

/// <summary>
/// One way of steering offered to the player (e.g. buttons or tilt): its name, the hand and type
/// it starts with, the control objects of each steering type (typeObjects[i] is type i) and the
/// objects that move to the player's hand side.
/// </summary>
[Serializable]
public class SteeringSetup
{
	public string setupName = "Default";
	public SteeringHand defaultHand = SteeringHand.Right;
	public int defaultType;
	public GameObject[] typeObjects = new GameObject[0];
	public Transform[] handSideObjects = new Transform[0];

	/// <summary>
	/// The setup's name, which also keys its saved choices.
	/// </summary>
	public override string ToString()
	{
		return setupName;
	}
}
