/*
 * Builds the menu scene in code. MenuObjects makes the orthographic GUI camera with its
 * DragObserver, the uGUI event system and the helper managers, then the "MenuManager" root and the
 * uGUI canvas, and calls each window builder in turn; MenuPrefabs registers MMenuScreen with the
 * host. MenuWindowObject and MenuButton are the shared pieces: the windows and ex2D buttons below
 * come from them, and behaviour is attached as ButtonCommand components on the button's own
 * object. MMenuScreen later reads the state back as text lines: the windows not closed, then the
 * sprite-font texts and bars the GUI camera shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IAP;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The menu scene: the GUI camera with its touch dispatcher, the menu windows under "MenuManager" (main menu "Play",
    /// "Settings", "GameMode", "Levels", "Loading"), the header with logo and back button, the uGUI canvas (About screen),
    /// the toast and hint, the back-key handler. Other parts add their windows with Scenes.MenuWindowObject and their buttons with
    /// Scenes.MenuButton.
    /// </summary>
    public static partial class Scenes
    {
        // The screen is 1280x720 pixels, one world unit a pixel; the GUI camera looks along +z from z -100. Windows open
        // centred on the camera at their guiZPosition and wait closed beyond the bottom edge; a smaller z is nearer.
        public const float WindowZ = 40f, PopupZ = 10f;
        /// <summary>
        /// With smaller z nearer, 20 puts the header in front of normal windows at 40 and behind
        /// popups at 10.
        /// </summary>
        const float HeaderZ = 20f;
        /// <summary>
        /// The ex2D objects built here go on this layer (SpriteText copies its parent's), and
        /// MShown reports an object only if the camera's culling mask includes its layer.
        /// </summary>
        const int GuiLayer = 10;

        static partial void MenuObjects()
        {
            var cameraObject = new GameObject("GUICamera") { layer = GuiLayer };
            // The centre of the 1280x720 screen, so the world rectangle 0..1280 by 0..720 fills
            // the view.
            cameraObject.transform.position = new Vector3(640f, 360f, -100f);
            var cam = cameraObject.AddComponent<Camera>();
            cam.orthographic = true;
            // Half the 720-pixel height, which gives the one-unit-a-pixel scale that the positions
            // below assume.
            cam.orthographicSize = 360f;
            // Draws every layer except "GUIInvisible"; an object put on that layer disappears, and
            // MShown also stops listing it.
            cam.cullingMask = ~(1 << LayerMask.NameToLayer("GUIInvisible"));
            // MMenuScreen finds this camera through DragObserver.Instance, so the screen report
            // depends on this component.
            cameraObject.AddComponent<DragObserver>().Cam = cam;

            // uGUI needs an EventSystem in the scene for clicks on the About, Close and other
            // canvas buttons to be delivered.
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            new GameObject("BackButtonHandler").AddComponent<BackButtonHandler>();
            // The steering setup must be there before the settings' sensitivity bar starts.
            new GameObject("SteeringOptionsManager").AddComponent<SteeringOptionsManager>();
            new GameObject("SteeringButtonsControll").AddComponent<SteeringButtonsControll>();

            // Created before any window, so MenuWindowObject finds it by name instead of making
            // its own. MHeader looks it up with no fallback and relies on it too.
            GameObject menus = new GameObject("MenuManager") { layer = GuiLayer };
            GameObject canvas = MCanvas("Canvas");
            canvas.AddComponent<UnityEngine.UI.CanvasScaler>();

            // The header and About screen are built after the windows. About is given the
            // MenuManager transform as the object it shrinks, so the header under that root
            // shrinks along with the windows.
            MMainMenu();
            MSettingsWindow();
            MGameModeWindow();
            MLevelsWindow();
            MLoadingWindow();
            MHeader();
            MAboutScreen(canvas, menus.transform);
            MMessages(canvas);
        }

        static partial void MenuPrefabs()
        {
            // Adds MMenuScreen to the host's screen providers, so its lines become part of what
            // the host reports for the screen.
            Host.ScreenProviders.Add(MMenuScreen);
        }

        // ---- Building blocks other parts use too ----

        /// <summary>
        /// A menu window under "MenuManager": it registers itself with MenuManager at its Start, slides in from the bottom
        /// edge when opened (touches locked meanwhile) and out when closed. Popups go in front of normal windows.
        /// </summary>
        public static MenuWindow MenuWindowObject(string name, MenuWindowType type = MenuWindowType.Normal, bool isDefault = false)
        {
            // GameObject.Find returns null when nothing has that name, so a window built before
            // MenuObjects still gets a root; once one exists, later windows join it.
            GameObject menus = GameObject.Find("MenuManager") ?? new GameObject("MenuManager") { layer = GuiLayer };
            var go = new GameObject(name) { layer = GuiLayer };
            go.transform.SetParent(menus.transform, false);
            go.AddComponent<BoxCollider>();
            var slide = go.AddComponent<GameObjectAnimation>();
            slide.animationTime = 0.3f;
            // A single Move step from just outside the bottom edge to the window's own position
            // (relative, local position compensated), played over 0.3 seconds.
            slide.animationData = new[]
            {
                new AnimationData
                {
                    animationType = AnimationData.AnimationType.Move,
                    positionFromType = AnimationData.PositionType.ScreenEdgeOutside,
                    positionFromEdge = ScreenEdgePosition.Bottom,
                    positionToType = AnimationData.AnimationPositionToType.Relative,
                    compensateLocalPosition = true
                }
            };
            var window = go.AddComponent<MenuWindow>();
            window.windowType = type;
            window.isDefault = isDefault;
            // Popups get the nearer z of 10, so the Loading popup covers a normal window at 40
            // when both are open.
            window.guiZPosition = type == MenuWindowType.PopupWindow ? PopupZ : WindowZ;
            return window;
        }

        /// <summary>
        /// A touchable ex2D button at a position local to its parent (a window: from its centre), with its label and a short
        /// press animation; T is Button or a subclass, the command goes on the same object.
        /// </summary>
        public static T MenuButton<T>(string name, Transform parent, float x, float y, string label, float width = 220f, float height = 60f) where T : Button
        {
            var go = new GameObject(name) { layer = GuiLayer };
            go.transform.SetParent(parent, false);
            // z -1 under the parent puts the button just in front of its window's plane. x and y
            // are offsets from the window centre: (400, 40) is 400 right and 40 up.
            go.transform.localPosition = new Vector3(x, y, -1f);
            // The touch area matches the given size, which is 220 by 60 unless the caller passes
            // its own.
            go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1f);
            go.AddComponent<ObserverCollider>();
            var press = go.AddComponent<GameObjectAnimation>();
            press.animationTime = 0.1f;
            // A press shrinks the button to 90% in x and y over 0.1 seconds, leaving z at 1.
            press.animationData = new[] { new AnimationData { animationType = AnimationData.AnimationType.Scale, scaleFrom = Vector3.one, scaleTo = new Vector3(0.9f, 0.9f, 1f) } };
            T button = go.AddComponent<T>();
            button.buttonAnimationType = Button.ButtonAnimationType.GameObjectAnimation;
            button.gameObjectAnimation = press;
            // A null label adds no text. The switch buttons pass null and add their own on and off
            // texts instead.
            if (label != null) SpriteText("Label", go.transform, 0f, 0f, label);
            return button;
        }

        public static exSpriteFont SpriteText(string name, Transform parent, float x, float y, string text)
        {
            // Takes the parent's layer, so texts stay on whatever layer their button or window
            // uses. With no parent, the text goes on GuiLayer at the scene root.
            var go = new GameObject(name) { layer = parent != null ? parent.gameObject.layer : GuiLayer };
            go.transform.SetParent(parent, false);
            // z -0.5 sits in front of the parent: a label is half a unit before its button, which
            // is itself one unit before its window.
            go.transform.localPosition = new Vector3(x, y, -0.5f);
            var font = go.AddComponent<exSpriteFont>();
            font.text = text;
            return font;
        }

        static TCommand MCommand<TCommand>(Button button) where TCommand : ButtonCommand
        {
            // Returns the added command so the caller can set its fields, as MOpenButton does with
            // menuName.
            return button.gameObject.AddComponent<TCommand>();
        }

        static OpenMenuCommand MOpenButton(string name, Transform parent, float x, float y, string label, string menuName)
        {
            var open = MCommand<OpenMenuCommand>(MenuButton<Button>(name, parent, x, y, label));
            open.menuName = menuName;
            return open;
        }

        static GameObject MCanvas(string name)
        {
            // Created with a RectTransform from the start, since uGUI objects lay out through one.
            var go = new GameObject(name, typeof(RectTransform));
            go.AddComponent<Canvas>();
            return go;
        }

        static UnityEngine.UI.Text MUiText(string name, Transform parent, string text)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var ui = go.AddComponent<UnityEngine.UI.Text>();
            ui.text = text;
            return ui;
        }

        static UnityEngine.UI.Button MUiButton(string name, Transform parent, string label)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var button = go.AddComponent<UnityEngine.UI.Button>();
            // The label is a child Text named "Text"; the button itself gets no graphic here.
            MUiText("Text", go.transform, label);
            return button;
        }

        // ---- The windows ----

        // The main menu, the default window. The edition hides the shop button and moves the settings button below
        // "SettingsButton (1)" (MenuWindow's localisation), so those three are where it looks for them.
        static void MMainMenu()
        {
            Transform play = MenuWindowObject("Play", isDefault: true).transform;
            // The larger 300x90 Play button sits 120 above the window centre.
            MCommand<OpenGameModeMenuOrSkipToLevelsMenu>(MenuButton<Button>("PlayButton", play, 0f, 120f, "Play", 300f, 90f));
            // A plain holder at (-400, -60) with the shop button at its centre, so hiding or
            // moving the holder takes the button with it.
            var shop = new GameObject("2ShopButton") { layer = GuiLayer };
            shop.transform.SetParent(play, false);
            shop.transform.localPosition = new Vector3(-400f, -60f, 0f);
            MOpenButton("ButtonShop", shop.transform, 0f, 0f, "Shop", "Shop_Currency");
            MOpenButton("SettingsButton (1)", play, 400f, -40f, "More", "More");
            // At (400, 40), 80 above "SettingsButton (1)" at (400, -40).
            MOpenButton("SettingsButton", play, 400f, 40f, "Settings", "Settings");
            MCommand<RateThisAppCommand>(MenuButton<Button>("RateButton", play, -400f, -180f, "Rate"));
            MCommand<OpenAppStorePageCommand>(MenuButton<Button>("StorePageButton", play, -150f, -180f, "Review"));
            MCommand<OpenLeaderbordsCommand>(MenuButton<Button>("LeaderboardsButton", play, 100f, -180f, "Leaderboards"));
            MCommand<OpenURLCommand>(MenuButton<Button>("WebsiteButton", play, 350f, -180f, "Website")).url = " https://support.example ";
            MCommand<OpenFacebookCommand>(MenuButton<Button>("FacebookButton", play, -150f, -270f, "Facebook"));
            MCommand<OpenTwitterCommand>(MenuButton<Button>("TwitterButton", play, 100f, -270f, "Twitter"));
        }

        // Sound and music switches, the music volume bar, the steering hand switch and type stepper, the wheel
        // sensitivity bar and the three quality buttons.
        static void MSettingsWindow()
        {
            Transform settings = MenuWindowObject("Settings").transform;
            SpriteText("Title", settings, 0f, 300f, "Settings");
            MAudioSwitch("SoundSwitch", settings, -300f, 200f, PrefNames.Sound, "Sound");
            MAudioSwitch("MusicSwitch", settings, 0f, 200f, PrefNames.Music, "Music");

            ElementsBar volume = MBar("VolumeBar", settings, 0f, 100f);
            var slider = volume.gameObject.AddComponent<AudioSlider>();
            // The bar follows the music preference, the same one the music switch uses.
            slider.pref = PrefNames.Music;
            var steps = volume.gameObject.AddComponent<ElementsBarSlider>();
            // The step buttons are listed up first, then down, and sit 300 right and left of the
            // bar's centre. The sensitivity bar below uses the same order.
            steps.buttons = new[] { MenuButton<Button>("VolumeUp", settings, 300f, 100f, "+", 60f), MenuButton<Button>("VolumeDown", settings, -300f, 100f, "-", 60f) };

            SwitchButton hand = MenuButton<SwitchButton>("SteeringHandSwitch", settings, -300f, 0f, null);
            // Starts on, which shows the "right" text.
            hand.defaultState = true;
            // The two state texts share the button's centre, one for each state of the switch.
            hand.stateOn = SpriteText("Right", hand.transform, 0f, 0f, "Steering hand: right").gameObject;
            hand.stateOff = SpriteText("Left", hand.transform, 0f, 0f, "Steering hand: left").gameObject;
            hand.gameObject.AddComponent<SteeringHandSwitchCommand>().pref = PrefNamesInt.SteeringHand;

            // Built by hand rather than with MenuButton, so it has a 300x60 touch area but no
            // Button component and no press animation.
            var type = new GameObject("SteeringTypeControl") { layer = GuiLayer };
            type.transform.SetParent(settings, false);
            type.transform.localPosition = new Vector3(100f, 0f, -1f);
            type.AddComponent<BoxCollider>().size = new Vector3(300f, 60f, 1f);
            type.AddComponent<ObserverCollider>();
            var stepper = type.AddComponent<EnablingStateControll>();
            stepper.minState = 0;
            stepper.maxState = 2;
            // The states run from 0 to 2 and wrap around past either end.
            stepper.allowRotateState = true;
            // Three texts in the same order as states 0 to 2: "buttons", "tilt", "lever". All sit
            // at the control's centre.
            stepper.states = new[] { "buttons", "tilt", "lever" }.Select(s => SpriteText(s, type.transform, 0f, 0f, "Steering: " + s).gameObject).ToArray();
            type.AddComponent<SteeringTypeStateCommand>().pref = PrefNamesInt.SteeringType;

            ElementsBar sensitivity = MBar("SensitivityBar", settings, 0f, -100f);
            // Sensitivity has its own preference. It uses the same step-button arrangement as the
            // volume bar, one row lower at -100.
            sensitivity.gameObject.AddComponent<WheelSensitivitySlider>().pref = PrefNames.SteeringSensitivity;
            sensitivity.gameObject.AddComponent<ElementsBarSlider>().buttons = new[] { MenuButton<Button>("SensitivityUp", settings, 300f, -100f, "+", 60f), MenuButton<Button>("SensitivityDown", settings, -300f, -100f, "-", 60f) };

            // Three 200-wide buttons, 300 apart. Each sets one performance class, and its on text
            // shows the label in brackets, such as "[Low]".
            MQualityButton("QualityLow", settings, -300f, -200f, "Low", Performance.DevicePerformanceClass.Slow);
            MQualityButton("QualityMedium", settings, 0f, -200f, "Medium", Performance.DevicePerformanceClass.Medium_Fast);
            MQualityButton("QualityHigh", settings, 300f, -200f, "High", Performance.DevicePerformanceClass.Fast);
            // The back button sits at (-500, -300) and is 150 wide, the same place and width as in
            // the other windows.
            MCommand<MenuBackCommand>(MenuButton<Button>("SettingsBack", settings, -500f, -300f, "Back", 150f));
        }

        static void MAudioSwitch(string name, Transform parent, float x, float y, PrefNames pref, string label)
        {
            SwitchButton button = MenuButton<SwitchButton>(name, parent, x, y, null);
            // Starts on, so a fresh setting reads "Sound: on" or "Music: on".
            button.defaultState = true;
            button.stateOn = SpriteText("On", button.transform, 0f, 0f, label + ": on").gameObject;
            button.stateOff = SpriteText("Off", button.transform, 0f, 0f, label + ": off").gameObject;
            button.gameObject.AddComponent<AudioSwitchButtonCommand>().pref = pref;
        }

        static void MQualityButton(string name, Transform parent, float x, float y, string label, Performance.DevicePerformanceClass quality)
        {
            // No defaultState is set here, unlike the audio switches.
            SwitchButton button = MenuButton<SwitchButton>(name, parent, x, y, null, 200f);
            button.stateOn = SpriteText("On", button.transform, 0f, 0f, "[" + label + "]").gameObject;
            button.stateOff = SpriteText("Off", button.transform, 0f, 0f, label).gameObject;
            button.gameObject.AddComponent<QualityChangeButtonCommand>().setPerformanceTo = quality;
        }

        // A bar of ten sprites laid out in the editor (so its elements are assigned, as a saved scene has them).
        static ElementsBar MBar(string name, Transform parent, float x, float y)
        {
            var go = new GameObject(name) { layer = GuiLayer };
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, -1f);
            var bar = go.AddComponent<ElementsBar>();
            // Ten, matching the ten sprites created below.
            bar.elementCount = 10;
            bar.bounds = new Bounds(Vector3.zero, new Vector3(400f, 40f, 1f));
            bar.elements = new exSprite[10];
            for (int i = 0; i < 10; i++)
            {
                var element = new GameObject("Element" + i) { layer = GuiLayer };
                element.transform.SetParent(go.transform, false);
                // Elements sit 40 apart from -180 to 180 (element 0 at -180, element 9 at -180 +
                // 360 = 180), inside the 400-wide bounds centred on the bar.
                element.transform.localPosition = new Vector3(-180f + 40f * i, 0f, 0f);
                bar.elements[i] = element.AddComponent<exSprite>();
            }
            return bar;
        }

        // The level packs as pages of a slide list, with paging dots and previous/next buttons. A pack that is not bought
        // asks for its conditions first: Baby its purchase; Kids stars or its purchase (OR); Fun the Kids pack and its own
        // purchase (AND).
        static void MGameModeWindow()
        {
            Transform window = MenuWindowObject("GameMode").transform;
            SpriteText("Title", window, 0f, 300f, "Game mode");
            SlideList list = MSlideList("ModeList", window, new Vector2(560f, 350f));
            // Each name must be a GameDifficulty member, because Enum.Parse throws for a name it
            // cannot match and that would stop the window from being built.
            string[] modes = { "Normal", "Baby", "Kids", "Fun" };
            foreach (string mode in modes)
            {
                var page = new GameObject(mode + "Page") { layer = GuiLayer };
                page.transform.SetParent(list.transform, false);
                // Each page is 500x300, inside the list's 560x350 visible area.
                page.AddComponent<ListElement>().size = new Vector3(500f, 300f, 1f);
                SpriteText("Name", page.transform, 0f, 100f, mode);
                var difficulty = (GameDifficulty)Enum.Parse(typeof(GameDifficulty), mode);
                Button button;
                // Normal gets a plain button; the other modes get a ConditionalButton with IAP
                // conditions.
                if (difficulty == GameDifficulty.Normal)
                {
                    button = MenuButton<Button>(mode + "Button", page.transform, 0f, -60f, "Choose");
                }
                else
                {
                    var conditional = MenuButton<ConditionalButton>(mode + "Button", page.transform, 0f, -60f, "Choose");
                    conditional.conditionFullfiledAction = ConditionalButton.ConditionFullfiledAction.Immediate;
                    if (difficulty == GameDifficulty.Kids)
                    {
                        conditional.logicMerger = ConditionalButton.ConditionLogicMerger.OR;
                        // Kids merges its conditions with OR; the Kids purchase is added here with
                        // priority 1.
                        MCondition(conditional, IAPItemID.iap_level_Kids, 1);
                    }
                    else if (difficulty == GameDifficulty.Fun)
                    {
                        conditional.logicMerger = ConditionalButton.ConditionLogicMerger.AND;
                        // Fun needs the Kids purchase (priority 0) and its own purchase (priority
                        // 1) together.
                        MCondition(conditional, IAPItemID.iap_level_Kids, 0);
                        MCondition(conditional, IAPItemID.iap_level_Fun, 1);
                    }
                    else
                    {
                        // Baby leaves the merger at its default and has only its own purchase,
                        // with priority 0.
                        MCondition(conditional, IAPItemID.iap_level_Baby, 0);
                    }
                    button = conditional;
                }
                // Each page's button, plain or conditional, carries the difficulty it selects.
                MCommand<SelectGameDifficultyCommand>(button).gameDifficulty = difficulty;
            }
            // The dots and paging buttons sit 250 below the window centre.
            MIndicator(window, list, -250f);
            MCommand<MenuBackCommand>(MenuButton<Button>("GameModeBack", window, -500f, -300f, "Back", 150f));
        }

        static void MCondition(ConditionalButton button, IAPItemID item, int priority)
        {
            // Each call adds another IAPCondition to the button's object, so one button can hold
            // several, each with its own priority.
            var condition = button.gameObject.AddComponent<IAPCondition>();
            condition.itemID = item;
            condition.conditionPriority = priority;
        }

        // The levels of the chosen mode and pack, six to a page; the list's pages can be dragged.
        static void MLevelsWindow()
        {
            Transform window = MenuWindowObject("Levels").transform;
            SpriteText("Title", window, 0f, 300f, "Levels");
            var manager = new GameObject("LevelList") { layer = GuiLayer };
            manager.transform.SetParent(window, false);
            SlideList list = MSlideList("LevelSlideList", manager.transform, new Vector2(1000f, 420f));
            // Turned off here, unlike the game-mode list, whose pages are built as its children.
            // Instead, LevelListManager is handed the list.
            list.addChildElementsOnStart = false;
            var levels = manager.AddComponent<LevelListManager>();
            levels.list = list;
            // Three columns by two rows make six buttons a page.
            levels.columns = 3;
            levels.rows = 2;
            // Three 250-wide buttons with two 50 gaps come to 850 across. Two 150-high rows with
            // one gap come to 350 down. Both fit within the list's 1000x420 visible area.
            levels.spacing = new Vector2(50f, 50f);

            // The level button the list makes its pool from (the inspector's prefab), kept aside.
            var template = new GameObject("LevelButton") { layer = GuiLayer };
            template.transform.SetParent(manager.transform, false);
            // Inactive, so the template itself is neither drawn nor touched.
            template.SetActive(false);
            template.AddComponent<BoxCollider>().size = new Vector3(250f, 150f, 1f);
            template.AddComponent<ObserverCollider>();
            template.AddComponent<BoundsObject>().size = new Vector3(250f, 150f, 1f);
            var button = template.AddComponent<LevelButton>();
            // Level buttons have no press animation.
            button.buttonAnimationType = Button.ButtonAnimationType.None;
            // The number text starts empty, with a Label added on the same object.
            button.numberLabel = SpriteText("Number", template.transform, 0f, 20f, "").gameObject.AddComponent<Label>();
            button.lockObject = SpriteText("Lock", template.transform, 0f, -20f, "locked").gameObject;
            // Three star texts, 50 below the button centre, at x -20, 20 and 60 (-60 + 40i for i =
            // 1 to 3).
            button.stars = Enumerable.Range(1, 3).Select(i => SpriteText("Star" + i, template.transform, -60f + 40f * i, -50f, "*").gameObject).ToArray();
            // The manager gets the template through its BoundsObject, whose 250x150 size matches
            // the collider.
            levels.listElement = template.GetComponent<BoundsObject>();

            MIndicator(window, list, -280f);
            MCommand<MenuBackCommand>(MenuButton<Button>("LevelsBack", window, -500f, -300f, "Back", 150f));
        }

        static SlideList MSlideList(string name, Transform parent, Vector2 visibleArea)
        {
            var go = new GameObject(name) { layer = GuiLayer };
            go.transform.SetParent(parent, false);
            // Lifted 20 above the parent's centre and one unit in front of it.
            go.transform.localPosition = new Vector3(0f, 20f, -1f);
            go.AddComponent<BoxCollider>();
            go.AddComponent<ObserverCollider>();
            var list = go.AddComponent<SlideList>();
            list.visibleArea = visibleArea;
            // Pages are laid out side by side.
            list.alignment = Alignment.Horizontal;
            go.AddComponent<SlideListElementHider>();
            return list;
        }

        // One dot a page (lit on the page shown), with previous and next buttons.
        static ElementIndicator MIndicator(Transform window, SlideList list, float y)
        {
            // Named after the list, giving "ModeListIndicator" and "LevelSlideListIndicator".
            var go = new GameObject(list.name + "Indicator") { layer = GuiLayer };
            go.transform.SetParent(window, false);
            go.transform.localPosition = new Vector3(0f, y, -1f);
            var indicator = go.AddComponent<ElementIndicator>();
            indicator.slideList = list;
            // A 30x30 model dot, showing "(*)" when on and "( )" when off. It has no press
            // animation and is left inactive.
            SwitchButton dot = MenuButton<SwitchButton>("Dot", go.transform, 0f, 0f, null, 30f, 30f);
            dot.buttonAnimationType = Button.ButtonAnimationType.None;
            dot.stateOn = SpriteText("On", dot.transform, 0f, 0f, "(*)").gameObject;
            dot.stateOff = SpriteText("Off", dot.transform, 0f, 0f, "( )").gameObject;
            dot.gameObject.SetActive(false);
            indicator.indicatorModel = dot;
            // The button names also follow the list, as in "ModeListNext". Both are 50x50, with a
            // picture from MPageButton.
            indicator.buttonNext = MPageButton(list.name + "Next", go.transform, ">", 50f);
            indicator.buttonPrevius = MPageButton(list.name + "Previous", go.transform, "<", 50f);
            return indicator;
        }

        // A paging button with a picture of its size: ElementIndicator places its buttons beside the dots by their renderers' bounds.
        static Button MPageButton(string name, Transform parent, string label, float size)
        {
            Button button = MenuButton<Button>(name, parent, 0f, 0f, label, size, size);
            var picture = new GameObject("Picture") { layer = GuiLayer };
            picture.transform.SetParent(button.transform, false);
            // Scaled to the button's size, 50x50 for the paging buttons.
            picture.transform.localScale = new Vector3(size, size, 1f);
            picture.AddComponent<MeshRenderer>();
            return button;
        }

        static void MLoadingWindow()
        {
            // A popup, so it opens at z 10, in front of normal windows.
            Transform loading = MenuWindowObject("Loading", MenuWindowType.PopupWindow).transform;
            SpriteText("Text", loading, 0f, 0f, "Loading...");
        }

        // The logo shows on the main menu; on the other windows it goes up and the back button comes down. It belongs to
        // the ex2D menu (under "MenuManager"), which the About screen shrinks away.
        static void MHeader()
        {
            var header = new GameObject("Header") { layer = GuiLayer };
            // There is no fallback here: "MenuManager" must already exist, as MenuObjects ensures.
            header.transform.SetParent(GameObject.Find("MenuManager").transform, false);
            header.transform.localPosition = new Vector3(0f, 0f, HeaderZ);
            // The root sits at the origin, so these are screen coordinates. The logo waits at y
            // 800, above the 720-high screen, and its animation brings it down to 660.
            var logo = SpriteText("Logo", header.transform, 640f, 800f, "Parking").gameObject;
            var logoSlide = logo.AddComponent<GameObjectAnimation>();
            logoSlide.animationData = new[] { new AnimationData { animationType = AnimationData.AnimationType.Move, positionFrom = new Vector3(640f, 800f, 0f), positionTo = new Vector3(640f, 660f, 0f) } };
            // The back button waits off screen at (80, 800) and comes down to (80, 660) in the
            // top-left corner.
            Button back = MenuButton<Button>("BackButton", header.transform, 80f, 800f, "Back", 120f);
            MCommand<MenuBackCommand>(back);
            var backSlide = back.gameObject.AddComponent<GameObjectAnimation>();
            backSlide.animationData = new[] { new AnimationData { animationType = AnimationData.AnimationType.Move, positionFrom = new Vector3(80f, 800f, 0f), positionTo = new Vector3(80f, 660f, 0f) } };
            // The switch holds both animations, moving the logo and the back button between them.
            var swap = header.AddComponent<BackButtonAndLogoSwitch>();
            swap.logo = logoSlide;
            swap.backButton = backSlide;
        }

        // The About screen is uGUI over the menu: its button opens it, sets About.isOpen (the ex2D menu shrinks away
        // meanwhile) and loads the agreement and privacy texts of the publisher from the shipped files; Close hides it.
        static void MAboutScreen(GameObject canvas, Transform menus)
        {
            var aboutObject = new GameObject("About", typeof(RectTransform));
            aboutObject.transform.SetParent(canvas.transform, false);
            var about = aboutObject.AddComponent<About>();
            // The ex2D root to shrink while About is open.
            about.mask = menus;
            var content = new GameObject("AboutContent", typeof(RectTransform));
            content.transform.SetParent(aboutObject.transform, false);
            // The content starts inactive; the About button shows it and Close hides it again.
            content.SetActive(false);
            about.company = MUiText("Company", content.transform, "");
            // Each text is nested in a view object. That view's RectTransform is stored next to
            // it: _yhRect for the agreement, _ysRect for the privacy text.
            about.yh = MUiText("UserAgreement", MUiText("UserAgreementView", content.transform, "").transform, "");
            about._yhRect = about.yh.transform.parent.GetComponent<RectTransform>();
            about.ys = MUiText("PrivacyPolicy", MUiText("PrivacyPolicyView", content.transform, "").transform, "");
            about._ysRect = about.ys.transform.parent.GetComponent<RectTransform>();
            about.iphon = new GameObject("iphone", typeof(RectTransform));
            about.iphon.transform.SetParent(content.transform, false);
            about.moreBtn = MUiButton("MoreGames", content.transform, "More games").gameObject;

            // A file URL to Resources/raw under the data path. It ends in a slash so a file name
            // can follow, and it is built once here.
            string texts = "file://" + Path.Combine(Application.dataPath, "Resources", "raw") + "/";
            UnityEngine.UI.Button open = MUiButton("AboutButton", canvas.transform, "About");
            // The listeners run in the order added: the content is shown, About is marked open,
            // then the texts are loaded from that folder.
            open.onClick.AddListener(() => content.SetActive(true));
            open.onClick.AddListener(about.OpenBool);
            open.onClick.AddListener(() => about.Load(texts, "cchl"));
            UnityEngine.UI.Button close = MUiButton("CloseAbout", content.transform, "Close");
            // Close runs the reverse: About is marked closed, then the content is hidden.
            close.onClick.AddListener(about.HideBool);
            close.onClick.AddListener(() => content.SetActive(false));
        }

        // The toast (MessageMgr, kept across scenes) and the hint (TiShiMgr).
        static void MMessages(GameObject canvas)
        {
            // The toast gets its own canvas at the scene root, not one under "Canvas".
            GameObject toast = MCanvas("MessageMgr");
            var mgr = toast.AddComponent<MessageMgr>();
            mgr.dialog = new GameObject("Dialog", typeof(RectTransform));
            mgr.dialog.transform.SetParent(toast.transform, false);
            mgr.text = MUiText("Text", mgr.dialog.transform, "");
            // The dialog starts hidden.
            mgr.dialog.SetActive(false);

            var hint = new GameObject("TiShiMgr", typeof(RectTransform));
            hint.transform.SetParent(canvas.transform, false);
            var tishi = hint.AddComponent<TiShiMgr>();
            // The hint text starts hidden, held by TiShiMgr.
            tishi.Tishi = MUiText("Tishi", hint.transform, "金币不足").gameObject;
            tishi.Tishi.SetActive(false);
        }

        // ---- What `screen` shows of the ex2D menus ----

        // The menu windows not closed, then the sprite-font texts and bars the GUI camera shows: on an active object, on
        // a layer the camera draws, not shrunk to nothing and inside the screen.
        static IEnumerable<string> MMenuScreen()
        {
            var lines = new List<string>();
            // Windows come from MenuManager's registry, which each window joins at its Start. A
            // destroyed window compares equal to null and is skipped.
            foreach (MenuWindow window in MenuManager.Instance.MenuWindows.Values)
                if (window != null && window.CurrentMenuState != global::MenuWindow.MenuState.Closed)
                    lines.Add("menu: " + window.name + (window.CurrentMenuState == global::MenuWindow.MenuState.Open ? "" : " (" + window.CurrentMenuState.ToString().ToLowerInvariant() + ")"));
            Camera cam = DragObserver.Instance != null ? DragObserver.Instance.Cam : null;
            // Without the drag observer's camera, only the window lines are returned.
            if (cam == null) return lines;
            foreach (exSpriteFont font in UnityEngine.Object.FindObjectsOfType<exSpriteFont>())
                if (font.enabled && font.text.Length > 0 && MShown(cam, font.transform)) lines.Add("text: " + font.text);
            foreach (ElementsBar bar in UnityEngine.Object.FindObjectsOfType<ElementsBar>())
                if (bar.elements != null && MShown(cam, bar.transform))
                    lines.Add("bar: " + bar.name + " " + new string(bar.elements.Select(e => e != null && e.enabled ? '#' : '-').ToArray()));
            return lines;
        }

        static bool MShown(Camera cam, Transform t)
        {
            // The object's layer is outside the culling mask, such as GUIInvisible.
            if ((cam.cullingMask & (1 << t.gameObject.layer)) == 0) return false;
            Vector3 scale = t.lossyScale;
            // A zero x or y in the world scale, as when the About screen shrinks the ex2D menu,
            // counts as not shown.
            if (scale.x == 0f || scale.y == 0f) return false;
            Vector3 p = cam.WorldToScreenPoint(t.position);
            // Only the object's pivot is tested, with edges included. On a 720-pixel-high screen,
            // the logo waiting at y 800 maps above the top edge and is left out.
            return p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
        }
    }
}
