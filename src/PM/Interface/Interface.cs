namespace PM.Interface
{
}
