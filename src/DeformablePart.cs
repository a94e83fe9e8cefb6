using System.Collections.Generic;
using UnityEngine;

// a single part that can be deformed
// needs:
// - filter + collider for one selected part to deform
// - filter + collider for part to deform together with, like backdoor and fenders
[System.Serializable]
public class DeformablePart 
{
	/// <summary>
	/// Mesh to deform; originalMeshData holds its vertices.
	/// </summary>
	public MeshFilter meshFilter;

	public float	hitPoints;
	public float	collateralDamage = 0.25f;		// collateral damage in percents
	/// <summary>
	/// Bones are assigned only to deformable parts.
	/// </summary>
	public bool	deformable = true;					// we need it to assing bones for crushable vehicles
	public bool	detachable;							// can be detached from a vehicle
	public bool	critical;
	
    //joints
    public List<Transform> bones = new List<Transform>();

	[HideInInspector] public float					maxHitPoints;      
	[HideInInspector] public Vector3[]				originalMeshData;	   // The mesh filter's vertices
	[HideInInspector] public int[]					boneIds;
	[HideInInspector] public List<Vector3>	debugContactPoints = new List<Vector3>();

	/// <summary>
	/// Not serialized, so it has to be set at runtime.
	/// </summary>
	[System.NonSerialized, HideInInspector]
	public GameObject gameObject;
}
