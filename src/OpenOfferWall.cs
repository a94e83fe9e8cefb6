/*
 * On press, opens the store's offer wall, passing the enum name of the chosen variant;
 * DEFAULT_WALL is the only one.
 */
using UnityEngine;
using IAP;
using SmartLocalization;

public class OpenOfferWall : ButtonCommand
{
	public enum OfferWallVariant
	{
		DEFAULT_WALL,
	}

	public OfferWallVariant offerWallVariant;
	
	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);

		StoreManager.Instance.OpenOfferWall(offerWallVariant.ToString());
	}
}
