namespace ParkingGame.Gameplay.SpecialEvents
{
}
