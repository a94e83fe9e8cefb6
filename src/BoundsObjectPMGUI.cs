/// <summary>
/// The PMGUI menu elements' bounds holder: the same as BoundsObject.
/// </summary>
public class BoundsObjectPMGUI : BoundsObject
{
}
