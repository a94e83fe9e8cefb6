namespace PM.Inapps.Payment
{
}
