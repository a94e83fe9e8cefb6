/*
 * An empty MonoBehaviour; attaching it adds no behaviour.
 */
using UnityEngine;
using InControl;


public class InControlDebug : MonoBehaviour
{
	
}
