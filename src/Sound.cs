/// <summary>
/// Sound effects. Star1 to Star4 must stay at 3 to 6: EndScreen plays (Sound)(3 + starsPlayed).
/// </summary>
public enum Sound
{
	Button,
	Vroom,
	Fail,
	Star1,
	Star2,
	Star3,
	Star4,
	Highscore,
	Lowscore,
	Unlock,
	Bong,
	EngineStart,
	EngineStop,
	Proximity,
	MineExplode
}
