/*
 * Window component that adds nothing to the OnGUIWindow settings it inherits.
 */
using UnityEngine;

public class OnGUISelectionWindow : OnGUIWindow

{

}
