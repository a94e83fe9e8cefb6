/*
 * Abstract component that says whether its condition holds, tagged with an integer priority.
 */
using UnityEngine;

public abstract class ButtonCondition : MonoBehaviour
{
	public int conditionPriority;

	public abstract bool IsFullfiled();
}
