/*
 * Drives the end-of-level results screen: when the game finishes it opens the end menus, pauses
 * the level and plays a timed sequence of counters, a fail sign, stars or medals, sounds and a
 * world-rank lookup. GameManager events drive the flow: LevelLoaded and GameRestart record the
 * star count already earned and cancel any running sequence, and GameFinished starts
 * EndGameAnimation. The animations use real time, so they keep running while the level is paused.
 * Stars or medals the player already had appear at once through ShowMedal, and only newly earned
 * ones are animated afterwards.
 */
using System;
using System.Collections;
using UnityEngine;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using AnimationContainers;

public class EndScreen : MonoBehaviour
{
    /// <summary>
    /// Duration, in real-time seconds, of every counter animation on this screen.
    /// </summary>
    public readonly float textAnimationTime = 1.2f;
    /// <summary>
    /// Duration of the elastic scale-in used when a star is revealed.
    /// </summary>
    private float enableObjectDefaultTime = 0.75f;

    public exSpriteFont timeFont;
    public exSpriteFont timeScoreFont;
    public exSpriteFont targetTime;
    public exSpriteFont personalBest;
    public exSpriteFont worldRank;
    public exSpriteFont levelName;

    public GameObject particleEmiter;

    public Stars stars;
    public StarsVisualization starsVisualization;
    public exSprite failSign;

    public GameObject buttonsSuccess, buttonsFailure;
    public GameObject elementsSuccess, elementsFailure;

    /// <summary>
    /// Star count stored for this level before the current attempt, captured on load or restart.
    /// The screen compares it with the new count to decide which stars or medals are new.
    /// </summary>
    private int starCountSave;

    private ObserverCollider observerCollider;

    /// <summary>
    /// Number of star sounds played in this sequence, and the offset added to the star sound index.
    /// </summary>
    private int starsPlayed;
    /// <summary>
    /// Guards against starting a second end sequence while one is still running.
    /// </summary>
    private bool isEndAnimationPlaying;

    /// <summary>
    /// Colour the fail sign fades back to after it is made transparent, captured once in Start.
    /// </summary>
    private Color failSignStartColor;

    #region Singleton

    private static EndScreen instance = null;

    /// <summary>
    /// Lazily finds the screen in the scene on first access and caches it.
    /// </summary>
    public static EndScreen Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(EndScreen)) as EndScreen;

            return instance;
        }
    }

    #endregion

    /// <summary>
    /// Turns an animated number into display text for AnimateText.
    /// </summary>
    public delegate string FormatValueToString(float value);

    [Serializable]
    public class Stars
    {
        public GameObject star1;
        public GameObject star2;
        public GameObject star3;
    }

    private void Start()
    {
        // In async multiplayer no handlers are attached, so this screen never reacts to game
        // events.
        if (Settings.GameSettings.Instance.levelSettings.GameplayType != GameplayType.AsyncMultiplayer)
        {
            observerCollider = GetComponent<ObserverCollider>();

            GameManager.Instance.GameFinished += HandleGameFinished;
            GameManager.Instance.GameRestart += HandleGameRestart;
            GameManager.Instance.LevelLoaded += HandleLevelLoaded;

            if (failSign != null)
                failSignStartColor = failSign.color;

            PluginManager.GetWorldRankSucesfullEvent += HandlePluginManagerGetWorldRankSucesfullEvent;
            PluginManager.GetWorldRankFailEvent += HandleWorldRankFailed;
        }
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added is harmless, so this runs even when Start
        // skipped subscribing.
        PluginManager.GetWorldRankSucesfullEvent -= HandlePluginManagerGetWorldRankSucesfullEvent;
        PluginManager.GetWorldRankFailEvent -= HandleWorldRankFailed;

        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameFinished -= HandleGameFinished;
            GameManager.Instance.GameRestart -= HandleGameRestart;
            GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
        }
    }

    #region Gameplay handlers

    /// <summary>
    /// Shows the rank returned by the plugin. For example, "42" shows 42, "123456" is capped to
    /// "100k+", and text that is not a number shows "N/A".
    /// </summary>
    void HandlePluginManagerGetWorldRankSucesfullEvent(string value)
    {
        int rankValue;
        if (Int32.TryParse(value, out rankValue))
        {
            if (rankValue >= 100000)
            {
                worldRank.text = "100k+";
            }
            else if (worldRank != null)
            {
                worldRank.text = value;
            }
        }
        else
        {
            HandleWorldRankFailed();
        }
    }

    void HandleWorldRankFailed()
    {
        if (worldRank != null)
            worldRank.text = "N/A";
    }


    void HandleObserverColliderTouchUp(ObserverTouch touch)
    {
        // Detaches itself so only the first touch after the game finishes acts. Stopping by string
        // works here because the coroutine was started by the same name.
        observerCollider.TouchUp -= new ObserverColliderTouchEventHandler(HandleObserverColliderTouchUp);

        StopCoroutine("WaitAndDisableHighScore");
    }

    void HandleGameFinished()
    {
        // Listens for a touch so the player can cut the highscore wait short.
        observerCollider.TouchUp += new ObserverColliderTouchEventHandler(HandleObserverColliderTouchUp);

        starsPlayed = 0;

        MenuManager.Instance.OpenMenu("BackgroundMenu", false);
        MenuManager.Instance.OpenMenu("EndGameMenu", false);

        // Menus reopen on every finish, but a running sequence is not restarted.
        if (!isEndAnimationPlaying)
        {
            isEndAnimationPlaying = true;

            StartCoroutine(EndGameAnimation());
        }
    }

    void HandleLevelLoaded()
    {
        // Cancels anything left over from the previous end screen before the new level starts.
        observerCollider.TouchUp -= new ObserverColliderTouchEventHandler(HandleObserverColliderTouchUp);

        StopAllCoroutines();

        isEndAnimationPlaying = false;

        // Read before the attempt is scored, so it holds the previous best star count.
        starCountSave = GameManager.Instance.CurrentScoreData.StarCount;
    }

    void HandleGameRestart()
    {
        observerCollider.TouchUp -= new ObserverColliderTouchEventHandler(HandleObserverColliderTouchUp);

        StopAllCoroutines();

        isEndAnimationPlaying = false;

        // AnimateFail starts the sign at triple scale, so an interrupted animation could otherwise
        // leave it enlarged.
        failSign.transform.localScale = Vector3.one;

        starCountSave = GameManager.Instance.CurrentScoreData.StarCount;
    }

    #endregion

    /// <summary>
    /// Runs the whole end sequence. It sets up panels and text, animates the target time alongside
    /// the other steps, plays the fail sign on failure, then counts up the player's time and plays
    /// the success animation. The time is read before any wait.
    /// </summary>
    IEnumerator EndGameAnimation()
    {
        GameMode mode = Settings.GameSettings.Instance.levelSettings.GameMode;

        // A successful result with no next level name means the last level is done.
        if (GameManager.Instance.GameResult == GameResult.Success 
            && string.IsNullOrEmpty(GameManager.Instance.GetNextLevelName(ref mode, GameManager.Instance.LevelIndex)))
        {
            MenuManager.Instance.OpenMenu("CongratulationsMenu");
        }

        SetButtonPanel();
        SetResultElements();

        HideObjects();

        SetLevelName();

        GameManager.Instance.PauseLevel(true);

        timeScoreFont.text = timeFont.text = targetTime.text = personalBest.text = string.Empty;

        // Placeholder until the rank event arrives. The rank is requested only on success, so
        // failures keep "N/A".
        worldRank.text = "N/A";


        if(GameManager.Instance.GameResult == GameResult.Success)
            PluginManager.GetWorldRank(LeaderboardManager.Instance.GetCurrentLeaderboardID());

        float time = GameManager.Instance.Score.ScoredTime;
        StartCoroutine(AnimateText(0f, GameManager.Instance.BestTime, targetTime, TextUtils.TimeFormater, textAnimationTime));

        if (GameManager.Instance.GameResult == GameResult.Failed)
        {
            // Waits for the audio pause fade before the fail sign appears.
            yield return StartCoroutine(Util.WaitForSecondsRealTime(AudioManager.Instance.pauseFadeTime));

            yield return StartCoroutine(AnimateFail());
        }

        LevelScoreData data = GameManager.Instance.CurrentScoreData;

        if (data != null)
        {
            // A best time of zero or less means no best is stored yet.
            if (data.TimeBest > 0f)
                StartCoroutine(AnimateText(0f, data.TimeBest, personalBest, TextUtils.TimeFormater, textAnimationTime));
            else
                personalBest.text = "N/A";
        }

        // Shows the previous stars or medals at once, on success and failure alike.
        if (starsVisualization != null)
            ShowMedal();

        yield return StartCoroutine(AnimateText(0f, time, timeFont, TextUtils.TimeFormater, textAnimationTime));

        if (GameManager.Instance.GameResult == GameResult.Success)
            yield return StartCoroutine(AnimateSuccess());

        // With a medal visualization, AnimateMedal plays its own sounds, so the finish sounds are
        // skipped.
        if(starsVisualization == null)
            HandleFinishSounds();

        isEndAnimationPlaying = false;
    }

    /// <summary>
    /// Starts the stars or medal reveal, counts up the final score while it runs, then waits for
    /// the stars routine. The medal routine is not awaited.
    /// </summary>
    IEnumerator AnimateSuccess()
    {
        Coroutine starsRoutine = null;
        if (starsVisualization == null)
            starsRoutine = StartCoroutine("AnimateStars");
        else
            StartCoroutine("AnimateMedal");

        yield return StartCoroutine(AnimateText(0f, GameManager.Instance.Score.finalScore, timeScoreFont, TextUtils.IntFormater, textAnimationTime));

        if (starsRoutine != null)
            yield return starsRoutine;
    }

    /// <summary>
    /// The sign starts at triple scale and fully transparent, then over 0.5 seconds shrinks to
    /// normal size while fading back to its start colour. The fail sound plays once the fade is
    /// done.
    /// </summary>
    IEnumerator AnimateFail()
    {
        failSign.transform.localScale = Vector3.one * 3;

        Color col = failSignStartColor;
        Color color = failSign.color;
        color.a = 0f;
        failSign.color = color;
        failSign.gameObject.SetActive(true);

        StartCoroutine(AnimationContainers.Animator.ScaleToRealTime(failSign.transform, Vector3.one, 0.5f, Ease.EaseInExpo));

        yield return StartCoroutine(AnimationContainers.Animator.LerpMeshColorRealTime(failSign, col, 0.5f));

        AudioManager.Instance.Play(Sound.Fail);
    }

    void SetResultElements()
    {
        Debug.Log("killer--EndScreen--SetResultElements");
        if (GameManager.Instance.GameResult == GameResult.Success)
        {
            elementsFailure.SetActive(false);
            elementsSuccess.SetActive(true);
        }
        else
        {
            elementsFailure.SetActive(true);
            elementsSuccess.SetActive(false);
        }
    }

    void SetButtonPanel()
    {
        if (GameManager.Instance.NextUnlocked)
        {
            buttonsSuccess.SetActive(true);
            buttonsFailure.SetActive(false);
        }
        else
        {
            buttonsSuccess.SetActive(false);
            buttonsFailure.SetActive(true);
        }
    }

    /// <summary>
    /// Turns names like "level7" or "level07" into "MISSION 7". The case-sensitive Replace removes
    /// every "level". Names that leave no integer behind are shown as they are.
    /// </summary>
    void SetLevelName()
    {
        int number;
        if (Int32.TryParse(Settings.GameSettings.Instance.levelSettings.LevelName.Replace("level", string.Empty), out number))
        {
            levelName.text = "MISSION " + number;
        }
        else
        {
            levelName.text = Settings.GameSettings.Instance.levelSettings.LevelName;
        }
    }

    /// <summary>
    /// A new highscore that is not the first clear gets the highscore sound, particles and the
    /// highscore wait. A first clear gets the sound only if it earned all stars. The low-score
    /// sound plays for any non-zero score.
    /// </summary>
    void HandleFinishSounds()
    {
        if (GameManager.Instance.Score.isHighscore && !GameManager.Instance.Score.isFirst)
        {
            AudioManager.Instance.Play(Sound.Highscore);

            if (particleEmiter != null)
                particleEmiter.SetActive(true);

            AnimateHighScore();
        }
        else if (
            GameManager.Instance.Score.isHighscore &&
            GameManager.Instance.Score.isFirst &&
            GameManager.Instance.Score.AllStars)
        {
            AudioManager.Instance.Play(Sound.Highscore);
        }

        if (GameManager.Instance.Score.finalScore != 0)
            AudioManager.Instance.Play(Sound.Lowscore);

        // After three stars, starsPlayed is 3, so this plays sound 3 + 3 = 6, the next value after
        // the three star sounds.
        if (starsPlayed == 3)
            AudioManager.Instance.Play((Sound)(3 + starsPlayed));
    }

    /// <summary>
    /// Reveals stars one after another, waiting for each reveal. For example, a count of 2 reveals
    /// star1 and then star2.
    /// </summary>
    IEnumerator AnimateStars()
    {
        int stars = GameManager.Instance.Score.StarCount;

        if (stars > 0)
            yield return StartCoroutine(SetStarState(true, this.stars.star1));

        if (stars > 1)
            yield return StartCoroutine(SetStarState(true, this.stars.star2));

        if (stars > 2)
            yield return StartCoroutine(SetStarState(true, this.stars.star3));
    }

    IEnumerator AnimateMedal()
    {
        int stars = GameManager.Instance.Score.StarCount;

        // With medals, nothing plays unless the star count went up. Indices 0 to 2 are read, so
        // the array needs three entries whenever it is not empty.
        if (starsVisualization.medals.Length > 0)
        {
            if (starCountSave >= stars)
                yield break;

            for (int i = 0; i < 3; i++)
            {
                var medal = starsVisualization.medals[i];

                // Medals ShowMedal already activated are skipped. For example, a saved count of 1
                // and a new count of 3 plays medals 1 and 2 in turn, each followed by a wait of
                // its animation time.
                if (stars > i && !medal.isActiveAndEnabled)
                {
                    AudioManager.Instance.Play(Sound.Highscore);
                    medal.gameObject.SetActive(true);
                    medal.Play();

                    yield return StartCoroutine(Util.WaitForSecondsRealTime(medal.animationTime));
                }
            }
            yield break;
        }

        if (starCountSave >= stars)
            yield break;

        // Without medals, ShowMedal already showed the lower stars, so only the star that matches
        // the new count is animated. For example, a count of 2 animates star2.
        AudioManager.Instance.Play(Sound.Highscore);

        if (stars == 1)
            yield return StartCoroutine(SetStarState(true, this.stars.star1));

        if (stars == 2)
            yield return StartCoroutine(SetStarState(true, this.stars.star2));

        if (stars == 3)
            yield return StartCoroutine(SetStarState(true, this.stars.star3));
    }

    /// <summary>
    /// Shows instantly what needs no reveal. With no improvement, it shows the current count in
    /// medals at their last frame or in stars. With an improvement, it shows the previous medal
    /// count, or every star below the new top star, and AnimateMedal reveals the rest.
    /// </summary>
    void ShowMedal()
    {
        int stars = GameManager.Instance.Score.StarCount;

        if (starsVisualization.medals.Length > 0)
        {
            if (starCountSave >= stars)
            {
                if(stars == 1)
                {
                    starsVisualization.medals[0].gameObject.SetActive(true);
                    starsVisualization.medals[0].SetLastFrame();
                }
                if (stars == 2)
                {
                    starsVisualization.medals[0].gameObject.SetActive(true);
                    starsVisualization.medals[1].gameObject.SetActive(true);

                    starsVisualization.medals[0].SetLastFrame();
                    starsVisualization.medals[1].SetLastFrame();
                }
                if (stars == 3)
                {
                    starsVisualization.medals[0].gameObject.SetActive(true);
                    starsVisualization.medals[1].gameObject.SetActive(true);
                    starsVisualization.medals[2].gameObject.SetActive(true);

                    starsVisualization.medals[0].SetLastFrame();
                    starsVisualization.medals[1].SetLastFrame();
                    starsVisualization.medals[2].SetLastFrame();
                }
                return;
            }
            else
            {
                if (starCountSave == 1)
                {
                    starsVisualization.medals[0].gameObject.SetActive(true);
                    starsVisualization.medals[0].SetLastFrame();
                }
                if (starCountSave == 2)
                {
                    starsVisualization.medals[0].gameObject.SetActive(true);
                    starsVisualization.medals[1].gameObject.SetActive(true);

                    starsVisualization.medals[0].SetLastFrame();
                    starsVisualization.medals[1].SetLastFrame();
                }
                if (starCountSave == 3)
                {
                    starsVisualization.medals[0].gameObject.SetActive(true);
                    starsVisualization.medals[1].gameObject.SetActive(true);
                    starsVisualization.medals[2].gameObject.SetActive(true);

                    starsVisualization.medals[0].SetLastFrame();
                    starsVisualization.medals[1].SetLastFrame();
                    starsVisualization.medals[2].SetLastFrame();
                }
                return;
            }
        }
        
        if (starCountSave >= stars)
        {
            if (stars == 1)
            {
                SetStarStateNow(true, this.stars.star1);
            }
            if (stars == 2)
            {
                SetStarStateNow(true, this.stars.star1);
                SetStarStateNow(true, this.stars.star2);
            }
            if (stars == 3)
            {
                SetStarStateNow(true, this.stars.star1);
                SetStarStateNow(true, this.stars.star2);
                SetStarStateNow(true, this.stars.star3);
            }
            return;
        }
        else
        {
            // An improvement to one star shows nothing here, because AnimateMedal animates star1
            // itself.
            if (stars == 2)
            {
                SetStarStateNow(true, this.stars.star1);
            }
            if (stars == 3)
            {
                SetStarStateNow(true, this.stars.star1);
                SetStarStateNow(true, this.stars.star2);
            }
        }
    }

    /// <summary>
    /// Each frame moves the value by the elapsed fraction of the remaining gap, so the counter
    /// rushes early and settles on the target. The first frame shows the start value, because
    /// elapsed is 0. The exact target is always written at the end, even when animationTime is zero
    /// or less and the loop never runs.
    /// </summary>
    public IEnumerator AnimateText(float from, float to, exSpriteFont font, FormatValueToString formater, float animationTime)
    {
        float time = Time.realtimeSinceStartup;
        float elapsed = 0f;

        float lerpValue = from;
        while (elapsed < animationTime)
        {
            lerpValue = Mathf.Lerp(lerpValue, to, elapsed / animationTime);
            elapsed = Time.realtimeSinceStartup - time;

            font.text = formater(lerpValue);
            yield return null;
        }

        font.text = formater(to);
    }

    /// <summary>
    /// Sets the star sprite to frame 1 for true or 0 for false, plays the next star sound (indices
    /// 3, 4 and 5 for the first three calls) and waits for an elastic scale-in.
    /// </summary>
    IEnumerator SetStarState(bool state, GameObject star)
    {
        exSpriteAnimation animation = star.GetComponent<exSpriteAnimation>();
        if (animation != null)
        {
            animation.SetFrame(animation.defaultAnimation.name, Util.BoolToInt(state));
        }
        if (state)
        {
            AudioManager.Instance.Play((Sound)(3 + starsPlayed));

            starsPlayed++;
        }

        yield return StartCoroutine(EnableObject(star, Vector3.zero, Vector3.one, enableObjectDefaultTime));
    }

    /// <summary>
    /// Shows the star at full size with no sound or animation.
    /// </summary>
    void SetStarStateNow(bool state, GameObject star)
    {
        star.SetActive(true);
        star.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Starts the scale-in without waiting for it.
    /// </summary>
    void SetCommentState(GameObject comment)
    {
        StartCoroutine(
            EnableObject(
                comment,
                Vector3.zero,
                Vector3.one,
                0.5f)
        );
    }

    void SetCommentState(GameObject comment, Vector3 startScale, Vector3 scale, float time)
    {
        StartCoroutine(
            EnableObject(
                comment,
                startScale,
                scale,
                time)
        );
    }

    /// <summary>
    /// Started by string name so HandleObserverColliderTouchUp can stop it.
    /// </summary>
    void AnimateHighScore()
    {
        StartCoroutine("WaitAndDisableHighScore");
    }

    IEnumerator WaitAndDisableHighScore()
    {
        yield return new WaitForSeconds(3f);
    }



    /// <summary>
    /// Resets the stars, particles and fail sign before each end sequence.
    /// </summary>
    private void HideObjects()
    {
        stars.star1.SetActive(false);
        stars.star2.SetActive(false);
        stars.star3.SetActive(false);

        if (particleEmiter != null)
            particleEmiter.SetActive(false);

        failSign.gameObject.SetActive(false);
    }

    void EnableObjectDefault(GameObject gameObject)
    {
        StartCoroutine(
            EnableObject(
                gameObject,
                Vector3.zero,
                Vector3.one,
                enableObjectDefaultTime
                )
            );
    }

    /// <summary>
    /// Activates the object at the starting scale before animating, so it never shows a frame at
    /// its old size.
    /// </summary>
    IEnumerator EnableObject(GameObject gameObject, Vector3 startingScale, Vector3 targetScale, float time)
    {
        gameObject.SetActive(true);
        gameObject.transform.localScale = startingScale;

        yield return StartCoroutine(AnimateObject(gameObject.transform, targetScale, time));
    }

    /// <summary>
    /// Uses the real-time scaler so it still animates while the level is paused.
    /// </summary>
    IEnumerator AnimateObject(Transform transform, Vector3 targetScale, float time)
    {
        yield return StartCoroutine(
            AnimationContainers.Animator.ScaleToRealTime(
                transform,
                targetScale,
                time,
                Ease.EaseOutElastic
            )
        );
    }
}
