namespace PM.Billing
{
}
