namespace PM.Analytics
{
}
