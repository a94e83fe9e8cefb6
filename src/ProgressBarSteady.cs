/*
 * Draws a countdown bar and a star marker for the current level's target time. On each level load
 * it reads the target time, resets the bar and star, and puts the star at the bar's edge. It hides
 * itself when time is infinite or the target is negative. While the game runs, each frame it
 * computes the bar's x scale from elapsed plus penalty time and applies it only when it changed.
 * It then checks the star: close to the target it plays the star animation and pulses a highlight,
 * and once the target passes it fades the highlight out. isWarning and isDisabling stop each
 * change from repeating until the next load.
 */
using UnityEngine;
using System.Collections;
using ParkingGame.Gameplay;

public class ProgressBarSteady : MonoBehaviour
{
    public Transform bar;
    public exSpriteAnimation star;
    private GameObjectAnimation starAnimation;
    private float baseAnimationTime;
    
    public exSprite starHighlight;
    
    private float targetTime;
    
    /// <summary>
    /// Only x is ever changed; CalculateScale writes it and AnimateBar copies it to the bar.
    /// </summary>
    Vector3 scale = Vector3.one;
    
    private Color transparent;
    private Color opaque;
    
    private bool isWarning;
    private bool isDisabling;
    
    public float starWarningTime = 4f;
    
    /// <summary>
    /// Found lazily by scene search on first access and cached after that.
    /// </summary>
    private static ProgressBarSteady instance;
    public static ProgressBarSteady Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof (ProgressBarSteady)) as ProgressBarSteady;
            }
            return instance;
        }
    }
    void Start()
    {
        GameManager.Instance.LevelLoaded += LevelLoaded;
        
        // Opaque and transparent are the highlight's own tint with alpha forced to 1 and 0, so
        // fades change only alpha.
        opaque = starHighlight.color;
        opaque.a = 1f;
        
        transparent = opaque;
        transparent.a = 0f;
        
        starHighlight.color = transparent; 
        
        starAnimation = star.GetComponent<GameObjectAnimation>();
        // Kept so each level load can set the animation time from this base value rather than
        // halving an already halved one.
        baseAnimationTime = starAnimation.animationTime;
    }
    
    void Update()
    {
        CalculateScale();
        AnimateBar();
        CheckStar();
    }

    void AnimateBar()
    {
        if (scale != bar.transform.localScale)
        {
            bar.transform.localScale = scale;
        }
    }

    void CalculateScale()
    {
        if (GameManager.Instance.IsGameStarted)
        {
            // The bar has two halves: before the target it shrinks from 1 to 0.5, and after it
            // shrinks from 0.5 to 0 by BestTime.
            float movingHalf = 0.5f; 
            
            float elapsedTime = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;
            float targTime = targetTime;

            float divider;
            float deltaTime;
            float beginScale;
            
            if (elapsedTime < targTime)
            {
                divider = targTime;
                deltaTime = targTime - elapsedTime;
                beginScale = movingHalf;
            }
            else
            {
                divider = GameManager.Instance.BestTime - targTime;
                deltaTime = GameManager.Instance.BestTime - elapsedTime;
                beginScale = 0f;
            }
                
            // Example: target 60, BestTime 90. At elapsed 30: 0.5 + 30/60*0.5 = 0.75. At elapsed
            // 75: 0 + 15/30*0.5 = 0.25. Clamp01 holds the bar at 0 past BestTime.
            float scaleValue = beginScale + (deltaTime / divider) * movingHalf;
            
            scale.x = Mathf.Clamp01(scaleValue);
        }
    }

    void CheckStar()
    {
        if (GameManager.Instance.IsGameStarted)
        {
            // Game time here comes from BestTime minus TimeLeft, not from the elapsed and penalty
            // sum used for the bar.
            float gameTime = GameManager.Instance.BestTime - GameManager.Instance.TimeLeft;
                
            if (gameTime >= targetTime && !isDisabling)
            {
                // Ends the highlight pulse so it and the fade don't both lerp the highlight color.
                StopAllCoroutines();
                
                starAnimation.Stop();
                
                isWarning = false;
                
                StartCoroutine(StopHighlightSmooth());
                
                isDisabling = true;
            }
            else if ((targetTime - gameTime) < starWarningTime && !isWarning && !isDisabling)
            {
                isWarning = true;
                AnimateStarWarning();
            }
        }
    }
    
    
    IEnumerator StopHighlightSmooth()
    {
        yield return StartCoroutine(AnimationContainers.Animator.LerpExSpriteToColor(starHighlight, transparent, 0.25f));
        
        // Frame 0 marks the missed star; a level load puts it back on frame 1.
        star.SetFrame(star.defaultAnimation.name, 0);
    }
    
    IEnumerator AnimateStartHighlight()
    {
        Color targetColor = opaque;
        // Alternates between opaque and transparent every 0.5 s until isWarning is cleared.
        while (isWarning)
        {
            yield return StartCoroutine(AnimationContainers.Animator.LerpExSpriteToColor(starHighlight, targetColor, 0.5f));
            
            if (targetColor == opaque)
            {
                targetColor = transparent;
            }
            else 
            {
                targetColor = opaque;
            }
        }
        
        starHighlight.color = transparent;
    }

    void AnimateStarWarning()
    {
        // Plays over half of the animation's current time.
        starAnimation.Play(starAnimation.animationTime * 0.5f);
        StartCoroutine(AnimateStartHighlight());
    }

    void LevelLoaded()
    {
        if (GameManager.Instance.IsInfiniteTime)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
        
        if (GameManager.Instance.CurrentLevelSettings != null)
        {
            StopAllCoroutines();
            
            starAnimation.Stop();
            // Sets the animation time to half of the original animation time on each level load.
            starAnimation.SetAnimationTime(baseAnimationTime * 0.5f);
            
            star.SetFrame(star.defaultAnimation.name, 1);
            starHighlight.color = transparent;
            
            targetTime = GameManager.Instance.CurrentLevelSettings.TargetTime;
            
            // Deactivates the bar but still finishes the reset below.
            if (targetTime < 0f)
            {
                gameObject.SetActive(false);
            }
            
            scale.x = 1f;
            bar.transform.localScale = Vector3.one;
            
            isWarning = false;
            isDisabling = false;
            
            PlaceStar();
        }
    }
    
    void PlaceStar()
    {
        Vector3 starPosition = star.transform.position;
        
        Vector3 barPosition = bar.transform.position;
        // Offsets the star by half the bar's rendered width from the bar's position; the scale has
        // just been reset, so this uses the full width.
        starPosition.x = barPosition.x + bar.GetComponent<Renderer>().bounds.extents.x;
        
        star.transform.position = starPosition;
    }
}
