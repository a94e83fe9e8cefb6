namespace PM.Tracking
{
}
