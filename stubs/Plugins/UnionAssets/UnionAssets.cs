// Stand-in for Stan's Assets (UnionAssets) base classes: the event dispatcher component and the MonoBehaviour singleton base built on it.
using UnityEngine;

namespace UnionAssets.FLE
{
    public class EventDispatcher : MonoBehaviour
    {
    }
}

public abstract class SA_Singleton<T> : UnionAssets.FLE.EventDispatcher where T : MonoBehaviour
{
}
