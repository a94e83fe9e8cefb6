// Stand-in for the App Onboard SDK's manager type, which the code only declares a field of.
using UnityEngine;

public class AOBManager : MonoBehaviour
{
}
