/*
 * Holds the preallocated ring of gate animation records, all created empty up front.
 */
using System;
using UnityEngine;


[System.Serializable]
	public class PortScriptAnimationState : IObjectState
	{

		public PortScriptAnimationRecord[] records;

		public PortScriptAnimationState(int recordsBufferSize)
		{
			records = new PortScriptAnimationRecord[recordsBufferSize];

			for (int i = 0; i < recordsBufferSize; i++)
			{
				records[i] = new PortScriptAnimationRecord();
			}
		}

	}
