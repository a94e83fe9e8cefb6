namespace PM.Ads
{
}
