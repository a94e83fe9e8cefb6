/*
 * GameObjects builds the play scene in one pass. It makes the GUI and car cameras, one GameManager
 * object carrying the gameplay components, the message display and a ground box, then the HUD,
 * on-screen controls and menus in that order. GamePrefabs pairs resource paths with builders for
 * the message label, the checkpoint text, the level elements, the route-marker visuals and one
 * vehicle per VehicleType; two of those paths are read back with Resources.Load. Objects are made
 * through GNew, which parents in local coordinates and copies the parent's layer, so GuiLayer set
 * on the HUD and controls roots carries down to their children.
 */
using System;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using ParkingGame.Waypoints;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The game scene (GameManager and what it finds: crash handling, route, comfort points, HUD, on-screen controls,
    /// end screen, pause and loading menus, cameras) and the prefabs the level system places (level elements, vehicles).
    /// The GUI lives in screen space (x 0..1280, y 0..720, menu windows waiting below it); the levels lie at x -2000, clear of it.
    /// </summary>
    public static partial class Scenes
    {
        // The HUD lies behind the menu windows (MenuScene's WindowZ, PopupZ); the world lies left of the screen area.
        const float HudZ = 60f;
        const float WorldX = -2000f;

        static partial void GameObjects()
        {
            // Cameras: the GUI camera (touches, ex2D HUD, Camera.main) and the car camera following the vehicle.
            var guiCam = new GameObject("GUICamera") { layer = GuiLayer };
            // The MainCamera tag makes this the camera that Camera.main returns.
            guiCam.tag = "MainCamera";
            // At (640, 360) with orthographic size 360, the view covers y 0 to 720, and on a 16:9
            // screen x 0 to 1280, matching the GUI space that every menu and HUD position uses.
            guiCam.transform.position = new Vector3(640f, 360f, -100f);
            Camera gui = guiCam.AddComponent<Camera>();
            gui.orthographic = true;
            gui.orthographicSize = 360f;
            guiCam.AddComponent<DragObserver>().Cam = gui;

            var carCam = new GameObject("CarCamera");
            // Depth -1 orders the car camera before the GUI camera, whose depth stays at Unity's
            // default of 0.
            carCam.AddComponent<Camera>().depth = -1f;
            CarCameras carCameras = carCam.AddComponent<CarCameras>();

            // Gameplay managers.
            var manager = new GameObject("GameManager");
            // The gameplay components all live on this one object. The only reference set here is
            // the car camera's CarCameras, given to CameraSettingsManager.
            manager.AddComponent<GameManager>();
            manager.AddComponent<EndGameAnimation>();
            manager.AddComponent<GameFinishMonitor>();
            manager.AddComponent<CrashHandling>();
            manager.AddComponent<WaypointManager>();
            manager.AddComponent<ComfortPoints>();
            manager.AddComponent<CameraSettingsManager>().carCamera = carCameras;
            manager.AddComponent<MessageManager>();
            manager.AddComponent<PlayerInput>();
            manager.AddComponent<BackButtonHandler>();

            // Messages sit at the screen's centre, one unit nearer the GUI camera than the popups'
            // z, so they show in front of open popups.
            var messages = GNew("Messages", null, new Vector3(640f, 360f, PopupZ - 1f));
            MessageDisplayManager display = messages.AddComponent<MessageDisplayManager>();
            // Resources.Load fetches the message label that GamePrefabs registers under
            // MessageLabelPath, and the display keeps that prefab's MessageLabel in display.label.
            display.label = ((GameObject)Resources.Load(MessageLabelPath)).GetComponent<MessageLabel>();

            // The scenery the levels are played in comes with the scene.
            var scenery = new GameObject("Scenery");
            // The ground box is centred at y -0.5 and is 1 high, so its top is at y 0. It spans x
            // -2100 to -1900 and z -100 to 200, well left of the 0 to 1280 GUI area.
            var ground = GNew("Ground", scenery, new Vector3(WorldX, -0.5f, 50f));
            ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 300f);

            GameHud();
            GameControls();
            GameMenus();
        }

        // Timer and live stars, comfort points, the red-light start, the parking countdown, the pause button.
        static void GameHud()
        {
            // The HUD root has no parent, so GNew leaves it on the default layer. Setting GuiLayer
            // here, before any child is made, lets GNew copy it into every HUD element.
            var hud = GNew("HUD", null, new Vector3(0f, 0f, HudZ));
            hud.layer = GuiLayer;

            // The bar sits at the top centre, with the elapsed time at its origin and the medal
            // time 30 below.
            var starsBarObject = GNew("StarsBar", hud, new Vector3(640f, 680f, 0f));
            StarsBar starsBar = starsBarObject.AddComponent<StarsBar>();
            starsBar.elapsedTime = GFont("TimeText", starsBarObject, new Vector3(0f, 0f, 0f));
            starsBar.medalTime = GFont("MedalTime", starsBarObject, new Vector3(0f, -30f, 0f));
            starsBar.stars = new StarsBar.Star[3];
            for (int i = 0; i < 3; i++)
            {
                // The stars sit right of the time text at x 60, 100 and 140. Each keeps its on and
                // off objects at the same spot under an object that carries its animation.
                var star = GNew("Star" + (i + 1), starsBarObject, new Vector3(60f + 40f * i, 0f, 0f));
                starsBar.stars[i] = new StarsBar.Star
                {
                    starAnimation = star.AddComponent<GameObjectAnimation>(),
                    starOn = GNew("Star" + (i + 1) + "On", star, Vector3.zero),
                    starOff = GNew("Star" + (i + 1) + "Off", star, Vector3.zero)
                };
            }

            var comfortBar = GNew("ComfortBar", hud, new Vector3(400f, 680f, 0f));
            comfortBar.AddComponent<ComfortBar>().scores = GFont("ComfortPoints", comfortBar, Vector3.zero);

            var lights = GNew("StartLights", hud, new Vector3(640f, 560f, 0f));
            DelayStart delayStart = lights.AddComponent<DelayStart>();
            delayStart.number = GFont("StartNumber", lights, Vector3.zero);
            delayStart.RedLights = new GameObject[3];
            delayStart.GreenLights = new GameObject[3];
            delayStart.LightFrames = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // The three frames sit at x -60, 0 and 60, 60 above the start number, and each
                // holds its red and green light at the frame's centre.
                var frame = GNew("LightFrame" + (i + 1), lights, new Vector3(-60f + 60f * i, 60f, 0f));
                delayStart.LightFrames[i] = frame;
                delayStart.RedLights[i] = GNew("RedLight" + (i + 1), frame, Vector3.zero);
                delayStart.GreenLights[i] = GNew("GreenLight" + (i + 1), frame, Vector3.zero);
            }

            var counter = GNew("CheckPointCounter", hud, new Vector3(640f, 460f, 0f));
            counter.AddComponent<CheckPointCounter>().font = GFont("CounterText", counter, Vector3.zero);

            // The 80 by 80 box centred at (1220, 660) covers x 1180 to 1260 and y 620 to 700. The
            // command opens the window by the name "PauseMenu", which GameMenus gives the pause
            // window.
            GButton("PauseButton", hud, new Vector3(1220f, 660f, 0f), new Vector3(80f, 80f, 1f)).gameObject.AddComponent<OpenMenuCommand>().menuName = "PauseMenu";
        }

        // The on-screen controls: throttle/brake lever, and the steering types the settings choose between
        // (0 buttons, 1 tilt, 2 lever), the helicopter's cyclic stick.
        static void GameControls()
        {
            // Placed from the screen's middle for the right hand; the left hand mirrors the one-sided controls.
            var controls = GNew("Controls", null, new Vector3(640f, 0f, HudZ));
            // The same layer rule applies as for the HUD: the layer is set before the children so
            // that GNew copies it.
            controls.layer = GuiLayer;

            // Measured from the root at x 640, the throttle lands at screen x 1180, the steer
            // buttons at 190 and the steer lever at 200.
            GameObject throttle = GLever("ThrottleLever", controls, new Vector3(540f, 200f, 0f), AnalogBarController.AnalogBarControllerType.vertical);

            var buttons = GNew("SteerButtons", controls, new Vector3(-450f, 120f, 0f));
            ButtonSteer buttonSteer = buttons.AddComponent<ButtonSteer>();
            // Component.name is its GameObject's name, so this renames the SteerButtons object to
            // "Steer". The tilt object below is renamed the same way, while the lever keeps
            // "SteerLever".
            buttonSteer.name = "Steer";
            buttonSteer.buttons = new ButtonSteer.Buttons
            {
                buttonLeft = GButton("SteerLeft", buttons, new Vector3(-90f, 0f, 0f), new Vector3(140f, 140f, 1f)),
                buttonRight = GButton("SteerRight", buttons, new Vector3(90f, 0f, 0f), new Vector3(140f, 140f, 1f))
            };

            var tilt = GNew("TiltSteering", controls, Vector3.zero);
            tilt.AddComponent<SteeringAccelerometer>().name = "Steer";

            GameObject lever = GLever("SteerLever", controls, new Vector3(-440f, 120f, 0f), AnalogBarController.AnalogBarControllerType.horizontal);

            var cyclic = GNew("CyclicStick", controls, new Vector3(-440f, 320f, 0f));
            DynamicDpad dpad = cyclic.AddComponent<DynamicDpad>();
            // The pad's area spans x 80 to 320 and y 200 to 440, a 240 square, with a radius of
            // 80.
            dpad.area = new Rect(80f, 200f, 240f, 240f);
            dpad.radius = 80f;
            cyclic.AddComponent<CyclicController>();

            var steering = new GameObject("SteeringOptions");
            SteeringOptionsManager options = steering.AddComponent<SteeringOptionsManager>();
            // typeObjects is indexed by the steering type number, so defaultType 0 starts with the
            // buttons. The tilt object and the cyclic stick are left out of handSideObjects.
            options.steeringSetups.Add(new SteeringSetup
            {
                setupName = "Default",
                defaultHand = SteeringHand.Right,
                defaultType = 0,
                typeObjects = new[] { buttons, tilt, lever },
                handSideObjects = new[] { throttle.transform, buttons.transform, lever.transform }
            });
            steering.AddComponent<SteeringButtonsControll>();
        }

        // An analog lever: its collider takes the touch; Top/Bottom (vertical) or Left/Right (horizontal) mark the ends.
        static GameObject GLever(string name, GameObject parent, Vector3 position, AnalogBarController.AnalogBarControllerType type)
        {
            // Any type other than horizontal is treated as vertical.
            bool vertical = type != AnalogBarController.AnalogBarControllerType.horizontal;
            var lever = GNew(name, parent, position);
            // The touch box is 300 long along the lever's axis and 120 across, so the throttle
            // gets 120 by 300 and the steer lever 300 by 120.
            lever.AddComponent<BoxCollider>().size = vertical ? new Vector3(120f, 300f, 1f) : new Vector3(300f, 120f, 1f);
            lever.AddComponent<ObserverCollider>().registerInAreaOnly = false;
            // Both ends sit 120 from the centre, inside the box's 150 half-length. Max shares the
            // positive end with Top or Right, and the knob starts at the centre.
            Vector3 end = vertical ? new Vector3(0f, 120f, 0f) : new Vector3(120f, 0f, 0f);
            GNew(vertical ? "Top" : "Right", lever, end);
            GNew(vertical ? "Bottom" : "Left", lever, -end);
            AnalogBarController bar = lever.AddComponent<AnalogBarController>();
            bar.type = type;
            bar.leverTrans = GNew("Knob", lever, Vector3.zero).transform;
            bar.leverTrans_MAX = GNew("Max", lever, end).transform;
            bar.barRedParent = GNew("RedBar", lever, Vector3.zero).transform;
            bar.barGreenParent = GNew("GreenBar", lever, Vector3.zero).transform;
            return lever;
        }

        // Menus the game opens by name: Loading (open at start, with the hints), PauseMenu, the end screen and its
        // background, the last-level congratulations and the unlock-level offer.
        static void GameMenus()
        {
            Transform loading = MenuWindowObject("Loading", MenuWindowType.PopupWindow, true).transform;
            SpriteText("Text", loading, 0f, 100f, "Loading...");
            // The hints sit 150 below the window's origin and one unit nearer the camera. The
            // loading icon is a child of the window, not of the hints.
            var hints = GNew("Hints", loading.gameObject, new Vector3(0f, -150f, -1f));
            HintsBox box = hints.AddComponent<HintsBox>();
            box.textInfo = GNew("HintText", hints, Vector3.zero).AddComponent<TextMesh>();
            box.hintFont = SpriteText("HintFont", hints.transform, 0f, 0f, "");
            box.border = GNew("HintBorder", hints, Vector3.zero).AddComponent<exSpriteBorder>();
            box.go = GNew("HintBubble", hints, Vector3.zero);
            box.load = GNew("LoadingIcon", loading.gameObject, new Vector3(0f, 0f, -1f));

            MenuWindow pause = MenuWindowObject("PauseMenu", MenuWindowType.PopupWindow);
            SpriteText("Title", pause.transform, 0f, 250f, "Paused");
            // Resume closes the pause window it sits in. The pause Menu button and both end-screen
            // Menu buttons load the menu scene by name.
            MenuButton<Button>("ResumeButton", pause.transform, 0f, 120f, "Resume").gameObject.AddComponent<CloseMenuCommand>().menu = pause;
            MenuButton<Button>("PauseRetryButton", pause.transform, 0f, 0f, "Retry").gameObject.AddComponent<RetryLevelCommand>();
            MenuButton<Button>("PauseMenuButton", pause.transform, 0f, -120f, "Menu").gameObject.AddComponent<LoadLevelCommand>().levelName = UnitySceneManager.MenuSceneName;

            // The end screen's background: a popup, but behind the end screen's window.
            MenuWindowObject("BackgroundMenu", MenuWindowType.PopupWindow).guiZPosition = WindowZ + 10f;

            // The end screen uses MenuWindowObject's default window type, unlike the popups around
            // it, and has its own ObserverCollider.
            Transform end = MenuWindowObject("EndGameMenu").transform;
            end.gameObject.AddComponent<ObserverCollider>();
            EndScreen endScreen = end.gameObject.AddComponent<EndScreen>();
            // Labels sit at x -450 and their values at -250, on rows 50 apart from 200 down to 0.
            // The value texts start empty and are kept in EndScreen's fields.
            endScreen.levelName = SpriteText("LevelName", end, 0f, 300f, "");
            SpriteText("TargetTimeLabel", end, -450f, 200f, "Target time");
            endScreen.targetTime = SpriteText("TargetTime", end, -250f, 200f, "");
            SpriteText("PersonalBestLabel", end, -450f, 150f, "Best time");
            endScreen.personalBest = SpriteText("PersonalBest", end, -250f, 150f, "");
            SpriteText("YourTimeLabel", end, -450f, 100f, "Your time");
            endScreen.timeFont = SpriteText("YourTime", end, -250f, 100f, "");
            SpriteText("ScoreLabel", end, -450f, 50f, "Score");
            endScreen.timeScoreFont = SpriteText("Score", end, -250f, 50f, "");
            SpriteText("WorldRankLabel", end, -450f, 0f, "World rank");
            endScreen.worldRank = SpriteText("WorldRank", end, -250f, 0f, "");
            endScreen.particleEmiter = GNew("HighscoreParticles", end.gameObject, Vector3.zero);
            endScreen.failSign = GNew("FailSign", end.gameObject, new Vector3(0f, 120f, -1f)).AddComponent<exSprite>();
            // The three end stars sit at x 200, 260 and 320 on the row at y 150.
            endScreen.stars = new EndScreen.Stars
            {
                star1 = GEndStar("EndStar1", end, 200f),
                star2 = GEndStar("EndStar2", end, 260f),
                star3 = GEndStar("EndStar3", end, 320f)
            };
            endScreen.elementsSuccess = GNew("SuccessElements", end.gameObject, Vector3.zero);
            SpriteText("SuccessText", endScreen.elementsSuccess.transform, 0f, 250f, "Level completed");
            endScreen.elementsFailure = GNew("FailureElements", end.gameObject, Vector3.zero);
            SpriteText("FailureText", endScreen.elementsFailure.transform, 0f, 250f, "Level failed");
            endScreen.buttonsSuccess = GNew("SuccessButtons", end.gameObject, Vector3.zero);
            // On success, the right column stacks Next at -250 and New car above it at -170. On
            // failure, the same slot at (350, -250) holds Unlock next.
            MenuButton<Button>("NextButton", endScreen.buttonsSuccess.transform, 350f, -250f, "Next").gameObject.AddComponent<LoadNextLevelCommand>();
            MenuButton<Button>("NewCarLevelButton", endScreen.buttonsSuccess.transform, 350f, -170f, "New car").gameObject.AddComponent<LoadNewCarLevelCommand>();
            MenuButton<Button>("RetryButton", endScreen.buttonsSuccess.transform, 0f, -250f, "Retry").gameObject.AddComponent<RetryLevelCommand>();
            MenuButton<Button>("MenuButton", endScreen.buttonsSuccess.transform, -350f, -250f, "Menu").gameObject.AddComponent<LoadLevelCommand>().levelName = UnitySceneManager.MenuSceneName;
            endScreen.buttonsFailure = GNew("FailureButtons", end.gameObject, Vector3.zero);
            MenuButton<Button>("FailRetryButton", endScreen.buttonsFailure.transform, 0f, -250f, "Retry").gameObject.AddComponent<RetryLevelCommand>();
            MenuButton<Button>("FailMenuButton", endScreen.buttonsFailure.transform, -350f, -250f, "Menu").gameObject.AddComponent<LoadLevelCommand>().levelName = UnitySceneManager.MenuSceneName;
            MenuButton<Button>("UnlockLevelButton", endScreen.buttonsFailure.transform, 350f, -250f, "Unlock next").gameObject.AddComponent<OpenUnlockLevelMenu>();

            MenuWindow congratulations = MenuWindowObject("CongratulationsMenu", MenuWindowType.PopupWindow);
            SpriteText("Text", congratulations.transform, 0f, 0f, "Congratulations! All levels completed");
            MenuButton<Button>("CongratulationsClose", congratulations.transform, 0f, -150f, "OK").gameObject.AddComponent<CloseMenuCommand>().menu = congratulations;

            // The unlock window takes its name from UnlockLevel.MenuName rather than a literal.
            MenuWindow unlock = MenuWindowObject(UnlockLevel.MenuName, MenuWindowType.PopupWindow);
            SpriteText("Text", unlock.transform, 0f, 0f, "Unlock the next level");
            MenuButton<Button>("UnlockLevelClose", unlock.transform, 0f, -150f, "Close").gameObject.AddComponent<CloseMenuCommand>().menu = unlock;
        }

        /// <summary>
        /// Each end star is a "*" sprite text at y 150, with a sprite animation whose default
        /// animation is named "star".
        /// </summary>
        static GameObject GEndStar(string name, Transform parent, float x)
        {
            GameObject star = SpriteText(name, parent, x, 150f, "*").gameObject;
            star.AddComponent<exSpriteAnimation>().defaultAnimation.name = "star";
            return star;
        }

        /// <summary>
        /// The box collider takes the touch, and the button's press animation is turned off.
        /// </summary>
        static Button GButton(string name, GameObject parent, Vector3 position, Vector3 size)
        {
            var go = GNew(name, parent, position);
            go.AddComponent<BoxCollider>().size = size;
            Button button = go.AddComponent<Button>();
            button.buttonAnimationType = Button.ButtonAnimationType.None;
            return button;
        }

        static exSpriteFont GFont(string name, GameObject parent, Vector3 position, string text = "")
        {
            exSpriteFont font = GNew(name, parent, position).AddComponent<exSpriteFont>();
            font.text = text;
            return font;
        }

        /// <summary>
        /// A child copies its parent's layer once, at creation, and keeps its local values when
        /// parented. With no parent, the object sits at the scene root on the default layer, and
        /// the position is a world position.
        /// </summary>
        static GameObject GNew(string name, GameObject parent, Vector3 localPosition)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.layer = parent.layer;
                go.transform.SetParent(parent.transform, false);
            }
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>
        /// Each path is used both to register a prefab in GamePrefabs and to load it with
        /// Resources.Load, so these constants keep the two uses in step.
        /// </summary>
        const string MessageLabelPath = "Player/Game/MessageLabel";
        const string CheckpointTextPath = "Player/Game/CheckpointText";

        static partial void GamePrefabs()
        {
            // A floating message of MessageDisplayManager's pool: a text with the warning icon (icons follow MessageIcon).
            Host.AddPrefab(MessageLabelPath, go =>
            {
                TextMesh text = go.AddComponent<TextMesh>();
                MessageLabel label = go.AddComponent<MessageLabel>();
                label.label = text;
                label.icons = new[] { GNew("NoIcon", go, Vector3.zero), GNew("WarningIcon", go, Vector3.zero) };
            });

            // The parking checkpoint's world-anchored text ("STOP!"): its first child holds the font.
            Host.AddPrefab(CheckpointTextPath, go => GFont("Text", go, Vector3.zero));

            // Level elements, placed by LevelDataManager from a level's element paths.
            Host.AddPrefab(LevelDataManager.ElementsPath + "Waypoint/WaypointGroup", go => go.AddComponent<WaypointGroup>());
            // The waypoint's box is a trigger, so vehicles pass through it; it is 8 wide, 4 high
            // and 1 deep.
            Host.AddPrefab(LevelDataManager.ElementsPath + "Waypoint/Waypoint", go =>
            {
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(8f, 4f, 1f);
                go.AddComponent<Waypoint>();
            });
            Host.AddPrefab(LevelDataManager.ElementsPath + "Waypoint/Checkpoint", go =>
            {
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.isTrigger = true;
                // The trigger is raised by half its 3-unit height, so it spans y 0 to 3 over a 5
                // by 8 footprint.
                box.center = new Vector3(0f, 1.5f, 0f);
                box.size = new Vector3(5f, 3f, 8f);
                Checkpoint checkpoint = go.AddComponent<Checkpoint>();
                // timerObj loads the CheckpointTextPath prefab, registered just before the level
                // elements.
                checkpoint.timerObj = (GameObject)Resources.Load(CheckpointTextPath);
                VehicleVisualPlacement placement = go.AddComponent<VehicleVisualPlacement>();
                // CabOutline and Frame hang under Placement, while the arrow sits 4 units up
                // directly on the checkpoint.
                placement.vehiclePlacement = GNew("Placement", go, Vector3.zero);
                placement.cabOutline = GNew("CabOutline", placement.vehiclePlacement, Vector3.zero);
                placement.pointerArrow = GNew("Arrow", go, new Vector3(0f, 4f, 0f));
                GNew("Frame", placement.vehiclePlacement, Vector3.zero).AddComponent<FrameVisual>();
            });
            Host.AddPrefab(LevelDataManager.ElementsPath + "Obstacles/Barrier", go =>
            {
                // The barrier's box is not a trigger, so it is solid to other colliders; it is 6
                // wide, 2 high and 1 deep.
                go.AddComponent<BoxCollider>().size = new Vector3(6f, 2f, 1f);
                go.AddComponent<LevelElement>();
            });

            // The route markers' visuals (Waypoint.waypointVisualPathTab, by WaypointVisualType).
            foreach (string visual in new[] { "waypoint", "WayPointRoundNew", "WayPointLetter", "WayPointColumn" })
                Host.AddPrefab("Prefabs/Particles/" + visual, go => go.AddComponent<WaypointVisual>().scaleTarget = GNew("Shape", go, Vector3.zero).transform);

            // Vehicles: a car on the Vehicle layer driven by the vehicle-physics stand-in from PlayerInput.
            foreach (VehicleType type in Enum.GetValues(typeof(VehicleType)))
                Host.AddPrefab(LevelDataManager.VehiclesPath + type, go =>
                {
                    // Every VehicleType is registered under VehiclesPath plus its enum name with
                    // this same builder, so all vehicle types are built alike.
                    go.layer = LayerMask.NameToLayer("Vehicle");
                    go.AddComponent<Rigidbody>().mass = 1200f;
                    BoxCollider body = go.AddComponent<BoxCollider>();
                    // The body box is raised by half its 1.5 height, so it spans y 0 to 1.5; it is
                    // 1.8 wide and 4.2 long along z.
                    body.center = new Vector3(0f, 0.75f, 0f);
                    body.size = new Vector3(1.8f, 1.5f, 4.2f);
                    go.AddComponent<Axles>();
                    go.AddComponent<TouchScreenCarController>();
                    go.AddComponent<Drivetrain>();
                    go.AddComponent<SoundController>();
                    go.AddComponent<CarDynamics>();
                    go.AddComponent<Car>();
                });
        }
    }
}
