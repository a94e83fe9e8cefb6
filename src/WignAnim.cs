/*
 * Loops a named animation and ties its playback speed to the player's throttle. The speed eases up
 * while throttle is pressed and drops to a fixed idle speed otherwise.
 */
using UnityEngine;
using ParkingGame.Gameplay;


[RequireComponent(typeof(Animation))]
public class WignAnim : MonoBehaviour
{
    public float maxSpeedAnim = 1.2f;
    private float animSpeed = 0;
    public string animName = "wing";

    float throttle = 0;
    private Animation _anim;
    private void Start()
    {
        _anim = GetComponent<Animation>();
        _anim.wrapMode = WrapMode.Loop;
        if (!_anim.isPlaying)
        {
            _anim.CrossFade(animName, 0.2f);
        }
    }
    private void OnEnable()
    {
        Start();
    }
    // Update is called once per frame
    void Update()
    {
        throttle = PlayerInput.Instance.Throttle;
        if (throttle > 0.10f)
        {
            // Eases toward twice the throttle, a little each frame; at throttle 0.5 the target is
            // 1.0.
            animSpeed = Mathf.Lerp(animSpeed, throttle * 2f, Time.deltaTime * 0.5f);
        }
        else
        {
            animSpeed = 0.5f;
        }
        // Keeps the speed between 0.5 and maxSpeedAnim, so with the default 1.2 a full-throttle
        // target of 2 is cut to 1.2.
        animSpeed = Mathf.Clamp(animSpeed, 0.5f, maxSpeedAnim);
        _anim[animName].speed = animSpeed;
    }
}
