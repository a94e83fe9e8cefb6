/*
 * Describes one cached resource: its type, place and path.
 */
namespace PMResources
{
    public class PMResource
    {
        public PMNResourceType type;
        public PMNResourcePlace place;
        public string path;
    }
}
