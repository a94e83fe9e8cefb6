/// <summary>
/// The PMGUI lists' element: the same as ListElement.
/// </summary>
public class ListElementPMGUI : ListElement
{
}
