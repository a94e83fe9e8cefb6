/*
 * Plays a start-engine particle effect when the game starts, then starts the smog particles 0.6
 * seconds later. From then on, the smog's start speed follows the airplane speed every frame.
 * Instance finds the component in the scene on first use and caches it.
 */
using ParkingGame.Gameplay;
using UnityEngine;
public class ConcordeEngineSmog : MonoBehaviour
{
    private static ConcordeEngineSmog instance;

    public static ConcordeEngineSmog Instance
    {
        get
        {
            if (instance == null) {
                instance = FindObjectOfType(typeof(ConcordeEngineSmog)) as ConcordeEngineSmog;
            }
            return instance;
        }
    }

    public ParticleSystem smog;

    private bool isShow = false;

    public ParticleSystem startEngine;

    void Start()
    {
        GameManager.Instance.GameStarted += HandleGameStarted;
    }

    private void HandleGameStarted()
    {
        isShow = true;
        this.startEngine.Play();
        // Invoke finds the method by its name string, so renaming StartEngine silently stops the
        // smog from starting.
        Invoke("StartEngine",0.6f);

    }

    private void StartEngine()
    {
        smog.startSpeed = 1f;
        smog.startSize = 0.1f;
        smog.Play();

    }
    void Update()
    {
        // Until the game has started, the smog settings are left alone.
        if (isShow)
        {
            smog.startSpeed = FlyScript.speedAirPlane;
            smog.startSize = 0.1f;
        }
    }
}
