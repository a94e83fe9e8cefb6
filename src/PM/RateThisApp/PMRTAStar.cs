/*
 * Each star forwards pointer events to a PMRTA. Entering lights stars up to its own number and
 * records that number in the shared static starNO, and leaving clears both. Releasing reports the
 * recorded number only if it is above zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace PM.RateThisApp {
	public class PMRTAStar : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler 
	{
		public PMRTA RTA;
		public byte starNo;

		public static byte starNO = 0;

		public void OnPointerUp(PointerEventData eventData)
		{
			if( starNO > 0 )
			{
				RTA.HandleStarClicked( starNO );
			}
		}
		
		public void OnPointerEnter(PointerEventData eventData)
		{
			starNO = starNo;
			RTA.SetVisibleStarsNumber( starNo );
		}
		
		public void OnPointerExit(PointerEventData eventData)
		{
			RTA.SetVisibleStarsNumber( 0 );
			starNO = 0;
		}

		public void OnPointerDown(PointerEventData eventData)
		{

		}
	}
}
