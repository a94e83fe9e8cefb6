/*
 * Contract for an offer-wall provider: show a wall for a variant, reporting whether that worked,
 * and return its earned points.
 */
namespace PM.FreePoints
{
	public interface IOfferWall
	{
		bool ShowOfferWall(string variant);

		int GetOfferWallPoints();
	}
}
