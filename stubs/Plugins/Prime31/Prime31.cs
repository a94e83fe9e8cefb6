// Stand-in for the Prime31 plugins' shared base: the manager component the native side sends its callbacks to, and the JSON reader.
using UnityEngine;

namespace Prime31
{
    public class AbstractManager : MonoBehaviour
    {
    }

    public static class Json
    {
        // Objects become Dictionary<string, object>, arrays List<object>; null for malformed text.
        public static object jsonDecode(string json)
        {
            return MiniJSON.Json.Deserialize(json);
        }
    }
}
