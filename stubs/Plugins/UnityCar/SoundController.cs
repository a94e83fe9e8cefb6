// Stand-in for the UnityCar vehicle-physics asset: the engine sounds, as state only (nothing is heard).
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public bool engineRunning = true;

    // Stops the engine sound for good, as at the end of a run.
    public void Finish()
    {
        engineRunning = false;
    }
}
