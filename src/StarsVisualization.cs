/*
 * Holds an inspector-assigned array of medal animations and has no behaviour of its own.
 */
using UnityEngine;

public class StarsVisualization : MonoBehaviour
{
	public GameObjectAnimation[] medals;
}
