/*
 * Does the same layer swapping for a SlideListPMGUI. A drag start moves every element to the
 * visible layer, and a focus change hides either the elements wholly outside the list's visible
 * area or every element whose index differs from the reported one.
 */
using UtilPMGUI = ParkingGame.Util;
using UnityEngine;

public class SlideListElementHiderPMGUI : MonoBehaviour
{

  public string guiLayerVisible   = "GUI";
  public string guiLayerInvisible = "GUIInvisible";

  private SlideListPMGUI list;

  private int invisibleLayer;
  private int visibleLayer;

  public bool hideOutsideAreaOnly;
  private float maxAreaPosition;
  private float minAreaPosition;

  void Awake ()
  {
    if ( list == null )
    {
      list = GetComponent<SlideListPMGUI>();
    }
    list.BeginMove += HandleListBeginMove;
    list.FocusChange += HandleListFocusChange;

    invisibleLayer = LayerMask.NameToLayer( guiLayerInvisible );
    visibleLayer = LayerMask.NameToLayer( guiLayerVisible );
  }

  void HandleListBeginMove ()
  {
    foreach ( var element in list.elements )
    {
      UtilPMGUI.MoveToLayer( element.transform, visibleLayer );
    }
  }

  void HandleListFocusChange ( int item )
  {
    // The visible area is read on every call and centred on this object's position, which is the
    // list's own position because GetComponent found the list on this GameObject.
    minAreaPosition = transform.position[(int)list.alignment] - list.VisibleArea[(int)list.alignment] / 2;
    maxAreaPosition = transform.position[(int)list.alignment] + list.VisibleArea[(int)list.alignment] / 2;
    for ( int i=0; i<list.elements.Count; i++ )
    {
      if ( hideOutsideAreaOnly )
      {
        float min = list.elements[i].transform.position[(int)list.alignment] - list.elements[i].Size[(int)list.alignment] / 2;
        float max = list.elements[i].transform.position[(int)list.alignment] + list.elements[i].Size[(int)list.alignment] / 2;
        if ( max<minAreaPosition || min>maxAreaPosition )
        {
          HideListElement( list.elements[i] );
        }
        else
        {
          UtilPMGUI.MoveToLayer( list.elements[i].transform, visibleLayer );
        }
      }
      else
      {
        // item is the index the list raises, the absolute value of its signed page number, so it
        // is compared with the loop index.
        if ( i!=item )
          HideListElement( list.elements[i] );
      }
    }
  }

  void HideListElement ( ListElementPMGUI element )
  {
    UtilPMGUI.MoveToLayer( element.transform, invisibleLayer );
  }
}
