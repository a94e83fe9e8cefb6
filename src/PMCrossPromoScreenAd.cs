/*
 * Holds where and how a screen ad creative is placed: a position, a height and an alignment. All
 * three are set once in the constructor on top of the base creative's app, chance, link and type,
 * and are exposed read-only.
 */
using UnityEngine;
public class PMCrossPromoScreenAd : PMCrossPromoCreative
{
	protected float screenAdHeight = 0f;
	protected PMCrossPromoCreativeAligment aligment;
	protected Vector2 position;
	

	public float ScreenAdHeight
	{
		get{return screenAdHeight;}
	}
	
	public PMCrossPromoCreativeAligment Aligment
	{
		get{return aligment;}
	}
	

	public Vector2 Position 
	{
		get{return position;}
	}
	
	public PMCrossPromoScreenAd(PMCrossPromoApplication app, float percentageChance, string link, PMCrossPromoCreativeType type, Vector2 position, float screenAdHeight,
		PMCrossPromoCreativeAligment aligment)
		: base(app, percentageChance, link, type)
	{
		this.aligment = aligment;
		this.screenAdHeight = screenAdHeight;
		this.position = position; 
	}

	
	
	
}
