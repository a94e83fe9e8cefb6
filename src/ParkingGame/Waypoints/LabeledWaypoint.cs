/*
 * Places a waypoint with a text label chosen by an enum. The label's alpha fades with visibility,
 * and the enum is saved to and restored from the element parameters.
 */
using UnityEngine;
using ParkingGame.Gameplay;

namespace ParkingGame.Waypoints
{
	public class LabeledWaypoint : Waypoint
	{
		public enum Message
		{
			Message1,
			Message2,
			Message3,
		}

		public Message message;

		public exSpriteFont font;

		protected override void Start()
		{
			base.Start();
			switch (message)
			{
				case Message.Message1: font.text = "Msg 1"; break;
				case Message.Message2: font.text = "Msg 2"; break;
				case Message.Message3: font.text = "Msg 3"; break;
			}
			// Uses the inverse of the parent's scale so the text is not stretched. For example, a
			// parent scale of 2 gives a font scale of 0.5.
			font.transform.localScale = new Vector3(1f / transform.localScale.x, 1f / transform.localScale.y, 1f / transform.localScale.z);
		}
		public override void VisitWaypoint()
		{
			base.VisitWaypoint();
		}

		public override void SetActive(float visibility)
		{
			base.SetActive(visibility);
			var color = font.topColor;
			color.a = visibility;
			font.topColor = color;

			color = font.botColor;
			color.a = visibility;
			font.botColor = color;


			// At zero visibility, the label object is deactivated. Any visibility above zero
			// reactivates it.
			if (visibility == 0.0f)
			{
				font.gameObject.SetActive(false);
			}
			else
			{
				if (!font.gameObject.activeInHierarchy)
				{
					font.gameObject.SetActive(true);
				}
			}
		}

		protected override void ElementParametersSaving()
		{
			base.ElementParametersSaving();
			elementParameters ["message"] = message;
		}

		protected override void ElementParametersLoaded()
		{
			base.ElementParametersLoaded();
			this.message = (Message)elementParameters ["message"];
		}
	}
}
