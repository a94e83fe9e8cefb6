/*
 * Defines a component whose Start and Update callbacks are empty.
 */
using UnityEngine;

public class InfinarioCoroutines : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}
}
