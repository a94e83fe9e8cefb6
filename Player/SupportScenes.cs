/*
 * Builds the support objects of the menu and game scenes and registers the demo scene, a story
 * prefab and a host gamepad. The three partial hooks hand off to the nested Support class, whose
 * Register runs once from Scenes.Register, while Menu and Game run each time their scene is built.
 * Both scenes get an audio manager and the graphics helpers for their own atlas. The game scene
 * also wires camera quality, the debug panel (given the car camera, or null), the story dialog and
 * the HUD slide-outs, each lookup by name skipping its part when the object is absent.
 */
using InputManagement;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The support objects of the menu and game scenes: audio, an A/B variant button, the HUD's show/hide, quality and
    /// graphics helpers, the debug helpers and the "Demo Menu" scene the demo button loads.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// These bodies fill the partial hooks that Register and the Menu and Game builders call,
        /// so each scene's support objects come after its other parts.
        /// </summary>
        static partial void SupportMenuObjects() { Support.Menu(); }
        static partial void SupportGameObjects() { Support.Game(); }
        static partial void SupportPrefabs() { Support.Register(); }

        static class Support
        {
            internal static void Register()
            {
                // Index 4 follows the four scenes Register adds; DemoMenu fills the scene when it
                // loads.
                Host.AddScene(4, "Demo Menu", DemoMenu);
                // A story level carries its dialogs in this element.
                Host.AddPrefab(ParkingGame.Levels.LevelDataManager.ElementsPath + "Story/StoryLevelElement", go => go.AddComponent<ParkingGame.Story.StoryLevelElement>());
                // The host's gamepad: a connected device whose profile follows the input manager.
                ApplicationInitialization.InitializedEvent += () => InputManager.ConnectedDevices.Add(new HostPad());
            }

            internal static void Menu()
            {
                AudioManagerObject();
                VariantButtons();
                GraphicsHelpers("MenuAtlas");
                new GameObject("MenuButtonDemo").AddComponent<MenuButtonDemo>();
            }

            internal static void Game()
            {
                AudioManagerObject();
                GraphicsHelpers("GameAtlas");
                new GameObject("RemoveLightMapsOnOpenGLES2").AddComponent<RemoveLightMapsOnOpenGLES2>();
                GameObject carCamera = GameObject.Find("CarCamera");
                // The quality settings go on the car camera only when it really has a Camera;
                // otherwise a bare CameraQuality object holds them, and cam stays null for
                // DebugPanel.
                Camera cam = carCamera != null ? carCamera.GetComponent<Camera>() : null;
                GameObject quality = cam != null ? carCamera : new GameObject("CameraQuality");
                // Only the car camera can already carry the component; the check keeps it from
                // getting a second one.
                if (quality.GetComponent<CameraQualitySettings>() == null) quality.AddComponent<CameraQualitySettings>();
                DebugPanel(cam);
                StoryTeller();
                HudElement("StarsBar");
                HudElement("ComfortBar");
            }

            // The dialogs of a story level, line by line on the HUD with a button for the next line.
            static void StoryTeller()
            {
                GameObject hud = GameObject.Find("HUD");
                // The dialog is built once: with no HUD, or with a StoryManager already in the
                // scene, nothing is added.
                if (hud == null || Object.FindObjectOfType<ParkingGame.Story.StoryManager>() != null) return;
                GameObject dialog = SpriteText("StoryDialog", hud.transform, 640f, 240f, "").gameObject;
                var label = dialog.AddComponent<Label>();
                Button next = MenuButton<Button>("StoryNextButton", dialog.transform, 0f, -80f, "Next", 150f);
                // The dialog starts hidden; the next button is its child, so it hides with it.
                dialog.SetActive(false);
                var go = new GameObject("StoryManager");
                // The object stays inactive while the fields are set; Unity delays Awake and
                // OnEnable of a component on an inactive object, so the manager only wakes once
                // its label and button are assigned.
                go.SetActive(false);
                var story = go.AddComponent<ParkingGame.Story.StoryManager>();
                story.dialogLabel = label;
                story.nextButton = next;
                go.SetActive(true);
            }

            // A HUD element slides up off the screen while a dialog or the end of the game is shown.
            static void HudElement(string name)
            {
                GameObject element = GameObject.Find(name);
                if (element == null) return;
                var slide = element.AddComponent<GameObjectAnimation>();
                slide.animationTime = 0.3f;
                // The slide runs from where the element starts to 200 units above its current
                // local position; an element at y 50 ends at y 250 after 0.3 seconds.
                slide.animationData = new[] { new AnimationData { animationType = AnimationData.AnimationType.Move, positionFromType = AnimationData.PositionType.StartPosition, positionTo = element.transform.localPosition + new Vector3(0f, 200f, 0f) } };
                element.AddComponent<HUDElementAnimationController>().gameObjectAnimation = slide;
            }

            // Music on source 0, effects rotating over the others.
            static void AudioManagerObject()
            {
                var go = new GameObject("AudioManager");
                // The four sources are added before AudioManager, so they are already on the
                // object when it is added; none plays on its own.
                for (int i = 0; i < 4; i++) go.AddComponent<AudioSource>().playOnAwake = false;
                go.AddComponent<AudioManager>();
            }

            // The coin shop's way in from the main menu, in three looks: the VariantsManager shows one, and that look's
            // animation is the button's press.
            static void VariantButtons()
            {
                var manager = new GameObject("VariantsManager").AddComponent<VariantsManager>();
                // Marks this manager as the menu scene's.
                manager.type = SceneType.menu;
                GameObject play = GameObject.Find("Play");
                // Without a Play object the manager stays, with no experiments table set.
                if (play == null) return;
                Variants button = MenuButton<Variants>("CoinsButtonVariants", play.transform, -400f, -270f, null);
                button.VariantType = "COINS";
                // The array holds one slot per look below; the two lengths must match.
                button.ButtonVariants = new GameObject[3];
                string[] looks = { "Coins", "Get coins!", "Free coins" };
                for (int i = 0; i < looks.Length; i++)
                {
                    GameObject look = SpriteText("Look" + i, button.transform, 0f, 0f, looks[i]).gameObject;
                    var press = look.AddComponent<GameObjectAnimation>();
                    press.animationTime = 0.1f;
                    // Each look's press shifts it 6 units down and 0.5 toward the camera over 0.1
                    // seconds.
                    press.animationData = new[] { new AnimationData { animationType = AnimationData.AnimationType.Move, positionFromType = AnimationData.PositionType.StartPosition, positionTo = new Vector3(0f, -6f, -0.5f) } };
                    button.ButtonVariants[i] = look;
                }
                button.gameObject.AddComponent<ButtonSound>();
                button.gameObject.AddComponent<OpenMenuCommand>().menuName = "Shop_Currency";
                // This one button is the whole experiments table.
                manager.ExperimentsTable = new[] { button };
            }

            // A sprite atlas drawn with the clipping shader (its alpha in a separate texture), a camera rendered once
            // before the scene shows, objects for HD and for smaller screens.
            static void GraphicsHelpers(string atlas)
            {
                new GameObject("ExClippingShaderHandler").AddComponent<ExClippingShaderHandler>();
                var background = new GameObject("Background" + atlas);
                var material = new Material(Shader.Find("ex2D/Alpha Blended (Clipping)")) { name = atlas };
                material.mainTexture = new Texture2D(2048, 2048) { name = atlas };
                // No alpha texture is assigned here, and the alpha-channel flag is set to 1.
                material.SetTexture("_AlphaTex", null);
                material.SetFloat("_HasAlphaChannel", 1f);
                background.AddComponent<MeshRenderer>().sharedMaterial = material;
                background.GetComponent<MeshRenderer>().lightmapIndex = 0;

                var prerender = new GameObject("PrerenderCamera");
                // The camera is disabled so Unity does not render it every frame; PrerenderCamera
                // is left to drive it.
                prerender.AddComponent<Camera>().enabled = false;
                prerender.AddComponent<PrerenderCamera>();

                var hd = new GameObject("HDDecorations");
                // One object is flagged for HD devices and the other for the rest, so each device
                // gets one set.
                hd.AddComponent<EnableObjectForDevice>().enabledInHD = true;
                var sd = new GameObject("SDDecorations");
                sd.AddComponent<EnableObjectForDevice>().enabledInHD = false;
            }

            // The debug graphics panel: shown while the tester overlay has been opened.
            static void DebugPanel(Camera carCamera)
            {
                var canvasObject = new GameObject("DebugCanvas", typeof(RectTransform));
                // The canvas is centred on a 1280 x 720 area, the size set just below.
                canvasObject.transform.position = new Vector3(640f, 360f, 0f);
                ((RectTransform)canvasObject.transform).sizeDelta = new Vector2(1280f, 720f);
                var canvas = canvasObject.AddComponent<Canvas>();
                // uGUI buttons and sliders get input only through an EventSystem, so one is made
                // when the scene has none.
                if (Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>() == null)
                {
                    new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
                }
                var debug = new GameObject("DebugMode").AddComponent<DebugMode>();
                debug.debugCanvas = canvas;
                debug.carCamera = carCamera;
                // Each button calls its DebugMode method directly; the toggles need no argument.
                UiButton(canvasObject, "ShadowsButton", "Shadows", new Vector2(-500f, 300f)).onClick.AddListener(debug.ShadowToogle);
                UiButton(canvasObject, "SkidmarksButton", "Skidmarks", new Vector2(-500f, 240f)).onClick.AddListener(debug.UpdateSkidmark);
                debug.slider = UiSlider(canvasObject, "ShadowSlider", 0f, 150f, new Vector2(-300f, 300f));
                // The shadow slider spans 0 to 150; the listener drops the new value and calls a
                // handler that takes none.
                debug.slider.onValueChanged.AddListener(v => debug.ShadowRangeChange());
                // The camera slider spans 50 to 1200 and, like the shadow slider, drops the value
                // it is passed.
                debug.cameraSlider = UiSlider(canvasObject, "CameraSlider", 50f, 1200f, new Vector2(-300f, 240f));
                debug.cameraSlider.onValueChanged.AddListener(v => debug.CameraVievChange());
            }

            static UnityEngine.UI.Button UiButton(GameObject canvas, string name, string label, Vector2 at)
            {
                // Each button is a 160 x 50 rect placed by its anchored position on the debug
                // canvas, with its label on a child Text.
                var go = new GameObject(name, typeof(RectTransform));
                go.transform.SetParent(canvas.transform, false);
                ((RectTransform)go.transform).sizeDelta = new Vector2(160f, 50f);
                ((RectTransform)go.transform).anchoredPosition = at;
                var button = go.AddComponent<UnityEngine.UI.Button>();
                var text = new GameObject("Text", typeof(RectTransform));
                text.transform.SetParent(go.transform, false);
                text.AddComponent<UnityEngine.UI.Text>().text = label;
                return button;
            }

            static UnityEngine.UI.Slider UiSlider(GameObject canvas, string name, float min, float max, Vector2 at)
            {
                // The slider gets only its rect, 200 x 30, and its range; its value starts at
                // whatever Slider sets by default.
                var go = new GameObject(name, typeof(RectTransform));
                go.transform.SetParent(canvas.transform, false);
                ((RectTransform)go.transform).sizeDelta = new Vector2(200f, 30f);
                ((RectTransform)go.transform).anchoredPosition = at;
                var slider = go.AddComponent<UnityEngine.UI.Slider>();
                slider.minValue = min;
                slider.maxValue = max;
                return slider;
            }

            // Scene-jump buttons, the engine toggle and the gamepad overlay.
            static void DemoMenu()
            {
                // These names are the scenes Register adds at indices 2 and 3.
                new GameObject("LoadSceneGUI").AddComponent<LoadSceneGUI>().sceneName = new[] { "menu", "game" };
                new GameObject("Starter").AddComponent<Starter>();
                new GameObject("PadController").AddComponent<PadController>();
            }

            // Stands in for a gamepad attached to the machine: it shows the profile the game asks of it.
            sealed class HostPad : IInputDevice
            {
                /// <summary>
                /// The pad only logs the profile it is set to, for example "host gamepad: "
                /// followed by the state and " profile".
                /// </summary>
                public void SetProfileState(ProfileState profileState) { Debug.Log("host gamepad: " + profileState + " profile"); }
            }
        }
    }
}
