/*
 * Shows a loading-screen hint. Awake builds a HintsDataManager, which loads every hint set, and
 * starts listening for opened menus. OnEnable shows the hint whose index GameSettings stores as
 * CurrentHint. Each opened Loading menu shows either that stored hint or a new random one. Picking
 * a random hint writes its index back to CurrentHint, so the next OnEnable shows the same text.
 */
using UnityEngine;
using TextDisplayMode = MessageDisplayManager.TextDisplayMode;

public class HintsBox : MonoBehaviour
{
    public Vector2 bubblePaddingSize = new Vector2(300, 150);
    public TextMesh textInfo;
    public GameObject go;
    public GameObject load;
    public TextDisplayMode displayMode;
    public exSpriteBorder border;
    public exSpriteFont hintFont;

    /// <summary>
    /// Counts the Loading menus this instance has seen outside the loading scene; it starts at 0,
    /// so only the first one can show the stored hint.
    /// </summary>
    int loadingScreenCounter;

    HintsDataManager hintDataManager;

    private CorneredElement CorneredElement
    {
        get
        {
            if (corneredElement == null)
                corneredElement = GetComponent<CorneredElement>();
            return corneredElement;
        }
    }
    private CorneredElement corneredElement;

    void Awake()
    {
        hintDataManager = new HintsDataManager();
        MenuManager.Instance.MenuOpened += HandleMenuManagerInstanceMenuOpen;
    }

    void OnEnable()
    {
        // Awake has already run for this object, so hintDataManager is set by this point.
        textInfo.text = TextUtils.ApplyDisplayMode(hintDataManager.GetHint(Settings.GameSettings.Instance.levelSettings.GameMode,Settings.GameSettings.Instance.CurrentHint).text, displayMode);
    }

    void OnGUI()
    {
        // Drawn on every GUI pass in the top-left corner; pressing it shows a new random hint.
        if (GUI.Button(new Rect(0,0,200,200),"NEXT"))
        {
            ChangeHintToRandom();
        }
    }

    void OnDestroy()
    {
        MenuManager.Instance.MenuOpened -= HandleMenuManagerInstanceMenuOpen;
    }

    private void HandleMenuManagerInstanceMenuOpen(MenuWindow menu)
    {
        Debug.Log("menu>>>>>>>" + menu.name + "  currentScene:" + UnitySceneManager.CurrentSceneName);
        if (menu.name == "Loading")
        {
            if (UnitySceneManager.CurrentSceneName == UnitySceneManager.LoadingSceneName)
            {
                if (gameObject.activeInHierarchy == true)
                {
                    gameObject.SetActive(true);
                }
            }
            else
            {
                if (gameObject.activeInHierarchy == false)
                {
                    gameObject.SetActive(true);
                }

                // In the menu scene, or from the second Loading menu onward, a random hint is
                // chosen instead.
                if (loadingScreenCounter <= 0 && UnitySceneManager.CurrentSceneName != UnitySceneManager.MenuSceneName)
                {
                    Debug.Log("Loading================");
                    hintFont.text = TextUtils.ApplyDisplayMode(hintDataManager.GetHint(Settings.GameSettings.Instance.levelSettings.GameMode, Settings.GameSettings.Instance.CurrentHint).text, displayMode);
                    go.SetActive(true);
                    textInfo.text = TextUtils.ApplyDisplayMode(hintDataManager.GetHint(Settings.GameSettings.Instance.levelSettings.GameMode, Settings.GameSettings.Instance.CurrentHint).text, displayMode);
                    // Turning load off and then on again makes its components receive OnDisable
                    // and OnEnable again.
                    load.SetActive(false);
                    load.SetActive(true);
                    UpdateVisuals();
                }
                else
                {
                    Debug.Log("Loading>>>>>>>>>>>>>>>>");
                    ChangeHintToRandom();
                }

                loadingScreenCounter++;
            }
        }
    }

    void ChangeHintToRandom()
    {
        Hint hint = hintDataManager.GetRandomHint(Settings.GameSettings.Instance.levelSettings.GameMode);
        // When no hints were loaded this stores -1 from ErrorHint, and a later GetHint with -1
        // returns ErrorHint again.
        Settings.GameSettings.Instance.CurrentHint = hint.index;
        load.SetActive(false);
        load.SetActive(true);
        go.SetActive(true);
        hintFont.text = TextUtils.ApplyDisplayMode(hint.text, displayMode);
        textInfo.text = TextUtils.ApplyDisplayMode(hint.text, displayMode);

        UpdateVisuals();
    }

    void UpdateVisuals()
    {

    }
}
