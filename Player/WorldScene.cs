using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Garage;
using ParkingGame.Garage.Data;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The garage of the menu scene (the "Garage" window with its car list, upgrade and paint buttons, and the
    /// 3D garage: cars on a turning platform, the garage camera), and the world of the game scene the world levels are
    /// played in (traffic and pedestrians, the port with its lift, gates and forklift, cameras, the rewind recorder,
    /// vehicle effects), with the prefabs they place.
    /// </summary>
    public static partial class Scenes
    {
        // The cars the garage shows, in list order, with the distance the garage camera keeps from each.
        static readonly (VehicleType type, float cameraZ)[] GarageCars =
        {
            (VehicleType.Car1, -6f), (VehicleType.Car2, -6.5f), (VehicleType.Car3, -7f), (VehicleType.Car9, -7.5f),
            (VehicleType.SORcn12Bus, -12f), (VehicleType.FlatbedTwoTruck, -11f), (VehicleType.Car16, -9f)
        };

        // The 3D garage lies left of the GUI's screen area.
        static readonly Vector3 GaragePosition = new Vector3(-1000f, 0f, 0f);

        static partial void GarageObjects()
        {
            // The garage camera rig (GarageVehicle moves it to each car's anchor) and the camera in it that zooms per car.
            var rig = new GameObject("GarageCamera");
            rig.transform.position = GaragePosition + new Vector3(0f, 3f, -8f);
            var cameraObject = new GameObject("Camera");
            cameraObject.transform.SetParent(rig.transform, false);
            Camera outsideCamera = cameraObject.AddComponent<Camera>();
            outsideCamera.depth = -2f;
            var zoom = cameraObject.AddComponent<GameObjectAnimation>();
            zoom.animationTime = 0.5f;
            zoom.useRealTime = true;
            zoom.animationData = new[] { new AnimationData { animationType = AnimationData.AnimationType.Move } };

            // The platform turning under the cars, each car slid in when shown.
            var platform = new GameObject("GaragePlatform");
            platform.transform.position = GaragePosition;
            foreach (var car in GarageCars)
                GarageCar(car.type, car.cameraZ, platform.transform);
            platform.AddComponent<GarageVehiclesList>();

            Transform window = MenuWindowObject("Garage").transform;
            SpriteText("Title", window, 0f, 300f, "Garage");

            var manager = new GameObject("GarageManager");
            GarageManager garageManager = manager.AddComponent<GarageManager>();

            // The car list: one page a car with its name and its unlock button; it follows the garage's current car and
            // makes the car it rests on the current one. Its previous/next buttons are the garage's.
            SlideList slideList = MSlideList("GarageList", window, new Vector2(500f, 160f));
            slideList.transform.localPosition = new Vector3(0f, -180f, -1f);
            foreach (var car in GarageCars)
            {
                var page = new GameObject(car.type + "Page") { layer = GuiLayer };
                page.transform.SetParent(slideList.transform, false);
                page.AddComponent<ListElement>().size = new Vector3(500f, 160f, 1f);
                page.AddComponent<GarageVehicleTypeID>().vehicleType = car.type;
                SpriteText("Name", page.transform, 0f, 40f, car.type.ToString());
                MenuButton<Button>("Unlock" + car.type + "InGarage", page.transform, 0f, -30f, "Unlock").gameObject.AddComponent<OpenCurrencyCommonMenu>().vehicleType = car.type;
            }
            slideList.gameObject.AddComponent<CurrentGarageVehicleTypeOnSlideListElementChangeCommand>();
            slideList.gameObject.AddComponent<RefreshCurrentGarageVehicleOnSlideListWhenItWasChangedOutside>().slideList = slideList;

            ElementIndicator indicator = MIndicator(window, slideList, -280f);
            garageManager.switchCarNextButton = indicator.buttonNext;
            garageManager.switchCarPreviousButton = indicator.buttonPrevius;

            // The upgrade and paint buttons (clear of the list's touch blockers at its sides).
            MenuButton<Button>("UpgradeButton", window, 420f, 120f, "Upgrade", 180f).gameObject.AddComponent<UpgradeGarageVehicleCommand>();
            MenuButton<Button>("DowngradeButton", window, 420f, 50f, "Downgrade", 180f).gameObject.AddComponent<UpgradeGarageVehicleCommand>().downgrade = true;
            MenuButton<Button>("PaintButton", window, 420f, -20f, "Paint", 180f).gameObject.AddComponent<PaintGarageVehicleCommand>();
            MenuButton<Button>("GarageBack", window, -500f, -300f, "Back", 150f).gameObject.AddComponent<MenuBackCommand>();

            // Dragging over the garage view turns the platform; the garage camera zooms to each car.
            var touchArea = new GameObject("GarageTouchArea") { layer = GuiLayer };
            touchArea.transform.SetParent(window, false);
            touchArea.transform.localPosition = new Vector3(-60f, 60f, -0.5f);
            touchArea.AddComponent<BoxCollider>().size = new Vector3(800f, 360f, 1f);
            // A drag goes on turning the platform when it leaves the view.
            touchArea.AddComponent<ObserverCollider>().registerInAreaOnly = false;
            GarageRotation rotation = touchArea.AddComponent<GarageRotation>();
            rotation.rotableObject = GarageRotation.RotableObjects.Platform;
            rotation.platformParent = platform.transform;
            rotation.outsideCamera = outsideCamera;

            // The main menu's way into the garage.
            Transform play = GameObject.Find("MenuManager/Play").transform;
            MenuButton<Button>("GarageButton", play, 0f, 10f, "Garage").gameObject.AddComponent<OpenMenuCommand>().menuName = "Garage";
        }

        // A garage car: hidden behind the platform until shown, four wheels, its bodywork material and the camera's anchor.
        static GarageVehicle GarageCar(VehicleType type, float cameraZ, Transform platform)
        {
            var go = new GameObject(type + "Garage");
            go.transform.SetParent(platform, false);
            var anchor = new GameObject("CameraAnchor");
            anchor.transform.SetParent(go.transform, false);
            anchor.transform.localPosition = new Vector3(0f, 3f, -8f);
            var wheels = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                var wheel = new GameObject("Wheel" + i);
                wheel.transform.SetParent(go.transform, false);
                wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.35f, i < 2 ? 1.3f : -1.3f);
                wheels[i] = wheel.transform;
            }
            GarageVehicle vehicle = go.AddComponent<GarageVehicle>();
            vehicle.vehicleType = type;
            vehicle.cameraZPos = cameraZ;
            vehicle.cameraAnchor = anchor.transform;
            vehicle.wheels = wheels;
            vehicle.defaultColor = new Color(0.8f, 0.8f, 0.8f);
            vehicle.bodyworkGarage = new Material(Shader.Find("Standard")) { name = type + "Bodywork" };
            vehicle.carHiddenZ = -30f;
            return vehicle;
        }

        // ---- The game scene: the world the world levels are played in ----

        // The city (roads with a crossroad, pavements) and the port (gate, lift) lie far left of the other levels' area.
        static readonly Vector3 CityOrigin = new Vector3(-4000f, 0f, 0f);
        static readonly Vector3 PortOrigin = new Vector3(-6000f, 0f, 0f);
        const string TrafficCarPath = "Traffic/Car";
        const string PedestrianPath = "Traffic/Pedestrian";

        static partial void WorldGameObjects()
        {
            // The recorder of the run (rewind), the traffic and the pedestrians around the player, the low-camera zones.
            var world = new GameObject("World");
            GameStateRecorder recorder = world.AddComponent<GameStateRecorder>();
            recorder.bufferLengthSeconds = 10f;
            recorder.rewindSeconds = 3f;
            recorder.rewindDuration = 1f;

            var traffic = world.AddComponent<ParkingGame.Traffic_v2.TrafficManager>();
            traffic.minSpawnDistance = 20f;
            traffic.spawnDistance = 80f;
            traffic.despawnDistance = 150f;
            traffic.vehiclePoolData.Add(new ParkingGame.Traffic_v2.Pool.TrafficVehiclePoolData
            {
                vehicleType = ParkingGame.TrafficCommon.TrafficVehicleType.Car,
                vehiclePrefab = (GameObject)Resources.Load(TrafficCarPath),
                defaultVehiclePool = 3,
                vehiclePool = WPools((p, n) => new ParkingGame.Traffic_v2.Pool.VehiclePool { devicePerformance = p, vehiclePoolSize = n }, 2, 3, 4, 6)
            });

            var pedestrians = new GameObject("Pedestrians").AddComponent<ParkingGame.Traffic_v2.PedestrianManager>();
            pedestrians.spawnFromDinstance = 25f;
            pedestrians.spawnRange = 15f;
            pedestrians.despawnDistance = 50f;
            pedestrians.pedestrianData.Add(new ParkingGame.Traffic_v2.Pool.PedestrianPoolData
            {
                pedestrianPrefab = (GameObject)Resources.Load(PedestrianPath),
                defaultPedestrianPool = 2,
                pedestrianPool = WPools((p, n) => new ParkingGame.Traffic_v2.Pool.PedestrianPool { devicePerformance = p, pedestrianPoolSize = n }, 2, 3, 4, 5)
            });

            world.AddComponent<LowCameraTriggerManager>();

            // The lift camera (shows the lift at work instead of the car camera).
            var liftCamera = new GameObject("LiftCamera");
            liftCamera.AddComponent<Camera>().enabled = false;
            liftCamera.AddComponent<ParkingGame.Core.LiftCameraController>();

            WHud();
            WCity(new GameObject("City"));
            WPort(new GameObject("Port"));
        }

        static List<T> WPools<T>(Func<Performance.DevicePerformanceClass, int, T> pool, params int[] sizes)
        {
            return sizes.Select((n, i) => pool((Performance.DevicePerformanceClass)i, n)).ToList();
        }

        // The HUD's rewind, camera and wipers buttons (they fade while the run is rewound), and the traffic minimap.
        static void WHud()
        {
            Transform hud = GameObject.Find("HUD").transform;
            var buttons = new GameObject("WorldButtons") { layer = GuiLayer };
            buttons.transform.SetParent(hud, false);
            MenuButton<Button>("RewindButton", buttons.transform, 1220f, 560f, "Rewind", 110f).gameObject.AddComponent<StartRewindCommand>();
            MenuButton<Button>("CameraButton", buttons.transform, 1220f, 480f, "Camera", 110f).gameObject.AddComponent<SwitchCameraCommand>();
            MenuButton<Button>("WipersButton", buttons.transform, 1220f, 400f, "Wipers", 110f).gameObject.AddComponent<WipersCommand>();
            foreach (Transform button in buttons.transform)
                new GameObject("Background") { layer = GuiLayer }.AddComponent<exSprite>().transform.SetParent(button, false);
            var fade = buttons.AddComponent<GameObjectAnimation>();
            fade.animationTime = 0.3f;
            fade.animationData = new[] { new AnimationData { animationType = AnimationData.AnimationType.Alpha, alphaFrom = 1f, alphaTo = 0.3f } };
            buttons.AddComponent<MakeSpriteTransparentWithGameRecorderState>().stateTransparent = GameStateRecorder.RecorderState.Rewinding;

            var gps = new GameObject("TrafficGPS") { layer = GuiLayer };
            gps.transform.SetParent(hud, false);
            gps.transform.localPosition = new Vector3(110f, 600f, 0f);
            var minimap = new GameObject("Minimap") { layer = GuiLayer };
            minimap.transform.SetParent(gps.transform, false);
            gps.AddComponent<ParkingGame.UI.TrafficGPS>().minimap = minimap.AddComponent<ParkingGame.UI.Minimap>();
        }

        // The city: a road from the south to a crossroad with traffic lights, going on north (closed by road works) or east,
        // and pavements along the player's street, near the start and farther north.
        static void WCity(GameObject city)
        {
            city.transform.position = CityOrigin;
            var crossing = WChild("Crossing", city.transform, new Vector3(60f, 0f, 60f)).AddComponent<ParkingGame.TrafficCommon.TrafficCrossing>();
            crossing.greenTime = 10f;

            var north = WLine("LaneNorth", city.transform, ParkingGame.Traffic_v2.PointType.Road, WPoints(62f, 66f, 62f, 160f, 4));
            north.outgoingSide = ParkingGame.TrafficCommon.CrossroadSide.North;
            var east = WLine("LaneEast", city.transform, ParkingGame.Traffic_v2.PointType.Road, WPoints(66f, 62f, 180f, 62f, 4));
            east.outgoingSide = ParkingGame.TrafficCommon.CrossroadSide.East;
            var south = WLine("LaneFromSouth", city.transform, ParkingGame.Traffic_v2.PointType.Road, WPoints(62f, -20f, 62f, 54f, 4));
            south.endCrossing = crossing;
            south.incomingSide = ParkingGame.TrafficCommon.CrossroadSide.South;
            south.connections.Add(new ParkingGame.Traffic_v2.GroupConnection { group = north });
            south.connections.Add(new ParkingGame.Traffic_v2.GroupConnection { group = east });

            // Road works across the north lane: the cars stop in front of them.
            var works = WChild("RoadWorks", city.transform, new Vector3(62f, 1f, 120f));
            works.AddComponent<BoxCollider>().size = new Vector3(4f, 2f, 1f);

            WLine("PavementWest", city.transform, ParkingGame.Traffic_v2.PointType.Pavement, WPoints(-6f, 0f, -6f, 30f, 7));
            WLine("PavementEast", city.transform, ParkingGame.Traffic_v2.PointType.Pavement, WPoints(6f, 0f, 6f, 30f, 7));
            WLine("PavementNorth", city.transform, ParkingGame.Traffic_v2.PointType.Pavement, WPoints(-6f, 110f, -6f, 140f, 7));
        }

        // n points evenly from (x0, z0) to (x1, z1), local to the line.
        static List<ParkingGame.Traffic_v2.TrafficPointData> WPoints(float x0, float z0, float x1, float z1, int n)
        {
            return Enumerable.Range(0, n).Select(i => new ParkingGame.Traffic_v2.TrafficPointData
            {
                position = Vector3.Lerp(new Vector3(x0, 0f, z0), new Vector3(x1, 0f, z1), i / (float)(n - 1)),
                transitionType = ParkingGame.Traffic_v2.TransitionType.Linear
            }).ToList();
        }

        static ParkingGame.Traffic_v2.TrafficLineGroup WLine(string name, Transform parent, ParkingGame.Traffic_v2.PointType type, List<ParkingGame.Traffic_v2.TrafficPointData> points)
        {
            var line = WChild(name, parent, Vector3.zero).AddComponent<ParkingGame.Traffic_v2.TrafficLineGroup>();
            line.pointType = type;
            line.points = points;
            return line;
        }

        static GameObject WChild(string name, Transform parent, Vector3 localPosition)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        // The port: a gate that opens while a car stands in its box, then a lift up to the upper deck (floor 1, 8 m up)
        // and back down, with its camera points.
        static void WPort(GameObject port)
        {
            port.transform.position = PortOrigin;

            // The trigger takes its collider's size as the half-extents of the box it checks: this one checks 8 x 4 x 6 m.
            var gate = WChild("PortGate", port.transform, new Vector3(0f, 0f, 30f));
            BoxCollider gateBox = gate.AddComponent<BoxCollider>();
            gateBox.center = new Vector3(0f, 2f, 0f);
            gateBox.size = new Vector3(4f, 2f, 3f);
            gate.AddComponent<PortCustoms.PortScriptAnimationTrigger>();
            var bar = WChild("GateBar", gate.transform, new Vector3(-3f, 1f, 2f));
            var barAnimation = bar.AddComponent<PortCustoms.PortScriptAnimations>();
            barAnimation.transformType = PortCustoms.PortAnimationTransformType.Rotation;
            barAnimation.axisToMoveIn = PortCustoms.PortAnimationAxis.Z;
            barAnimation.distanceToCover = 80f;
            barAnimation.animationSpeed = 1f;
            bar.AddComponent<PortScriptAnimationStateRecorder>();

            var liftArea = WChild("Lift", port.transform, new Vector3(0f, 0f, 47f));
            var config = new ParkingGame.Vehicles.LiftLevelConfig
            {
                liftIdentifier = ParkingGame.Vehicles.LiftIdentifier.Lift1,
                sequenceOfLift = new[] { new ParkingGame.Vehicles.LiftLevelSequence { startingFloor = 0, endFloor = 1 }, new ParkingGame.Vehicles.LiftLevelSequence { startingFloor = 1, endFloor = 0 } }
            };
            liftArea.AddComponent<ParkingGame.Vehicles.LiftLevelManager>().liftConfigs.Add(config);
            liftArea.AddComponent<ParkingGame.Vehicles.LiftFloorSwitcher>().floors = new[]
            {
                WChild("Floor0Barrier", liftArea.transform, new Vector3(0f, 0.5f, 6f)),
                WChild("Floor1Barrier", liftArea.transform, new Vector3(0f, 8.5f, -6f))
            };

            // The platform: a kinematic body whose solid top lies just under the car's wheels, so it carries the car.
            var platform = WChild("LiftPlatform", liftArea.transform, Vector3.zero);
            Rigidbody platformBody = platform.AddComponent<Rigidbody>();
            platformBody.isKinematic = true;
            BoxCollider deck = platform.AddComponent<BoxCollider>();
            deck.center = new Vector3(0f, -0.26f, 0f);
            deck.size = new Vector3(6f, 0.5f, 9f);
            var trigger = WChild("LiftTrigger", platform.transform, Vector3.zero);
            BoxCollider triggerBox = trigger.AddComponent<BoxCollider>();
            triggerBox.isTrigger = true;
            triggerBox.center = new Vector3(0f, 1.5f, 0f);
            triggerBox.size = new Vector3(5f, 3f, 8f);
            trigger.AddComponent<ParkingGame.Vehicles.LiftAnimationTrigger>().myVisualizer = WChild("LiftMarker", trigger.transform, Vector3.zero);
            InGameLift lift = platform.AddComponent<InGameLift>();
            lift.floorYPosition = new[] { 0f, 8f };
            lift.speed = 0.25f;
            lift.myLiftIdentifier = ParkingGame.Vehicles.LiftIdentifier.Lift1;
            lift.aboveLiftCameraPosition = WChild("AboveLiftCamera", liftArea.transform, new Vector3(0f, 20f, -12f)).transform;
            lift.liftCameraPositions = new[] { WChild("Floor0Camera", liftArea.transform, new Vector3(0f, 3f, -12f)).transform, WChild("Floor1Camera", liftArea.transform, new Vector3(0f, 11f, -12f)).transform };
            platform.AddComponent<InGameLiftStateRecorder>();
        }

        // ---- What `screen` shows of the world: the garage's cars, the player's vehicle and its effects, the camera ----

        static IEnumerable<string> WScreen()
        {
            var lines = new List<string>();
            MenuWindow menu = MenuManager.Instance.CurrentMenu;
            if (menu != null && menu.name == "Garage")
            {
                foreach (GarageVehicle shown in UnityEngine.Object.FindObjectsOfType<GarageVehicle>())
                    if (Mathf.Abs(shown.transform.localPosition.z - shown.carShownZ) < 0.5f)
                        lines.Add("garage car: " + shown.vehicleType + " paint " + WColor(shown.bodyworkGarage.color));
                GameObject zoom = GameObject.Find("GarageCamera/Camera");
                if (zoom != null) lines.Add(WF("garage camera: zoom {0:0.0}", zoom.transform.localPosition.z));
            }

            Vehicle vehicle = ParkingGame.Gameplay.GameManager.Instance != null ? ParkingGame.Gameplay.GameManager.Instance.Vehicle : null;
            if (vehicle == null) return lines;
            Drivetrain drivetrain = vehicle.GetComponent<Drivetrain>();
            Axles axles = vehicle.GetComponent<Axles>();
            if (drivetrain != null && axles != null)
                lines.Add(WF("vehicle: {0} power {1:0} torque {2:0} brake {3:0} grip {4:0.00} gear {5}", vehicle.name, drivetrain.maxPower, drivetrain.maxTorque,
                    axles.frontAxle.brakeFrictionTorque, axles.frontAxle.forwardGripFactor, drivetrain.gear == 0 ? "R" : drivetrain.gear == 1 ? "N" : (drivetrain.gear - 1).ToString()));
            Car car = vehicle as Car;
            if (car != null && car.insideWipers != null)
                lines.Add("wipers: " + (car.insideWipers.GetBool("IsOn") ? "on" : "off"));
            foreach (ExhaustParticleController exhaust in vehicle.GetComponentsInChildren<ExhaustParticleController>())
                lines.Add(WF("exhaust: rate {0:0.0} alpha {1:0.00}", exhaust.particle.emissionRate, exhaust.particle.startColor.a));
            foreach (Propeller propeller in vehicle.GetComponentsInChildren<Propeller>())
                lines.Add("propeller: " + string.Join(" ", propeller.GetComponentsInChildren<Renderer>().Where(r => r.enabled).Select(r => r.name)));
            foreach (PortCustoms.CrateAnimation crate in vehicle.GetComponentsInChildren<PortCustoms.CrateAnimation>())
                lines.Add(WF("crate: alpha {0:0.00}{1}", crate.currentValue.a, crate.isVisible ? " shown" : " hidden"));

            var cameras = ParkingGame.Cameras.CameraSettingsManager.Instance;
            if (cameras != null && cameras.CarCamera != null)
                lines.Add(WF("camera: {0} {1} pitch {2:0.0}{3}", cameras.CurrentCamType, cameras.CarCamera.Position, cameras.CarCamera.pitchAngle,
                    ParkingGame.Core.LiftCameraController.IsActive ? ", lift camera" : ""));
            if (GameStateRecorder.Instance != null)
            {
                exSprite sprite = GameObject.Find("WorldButtons") != null ? GameObject.Find("WorldButtons").GetComponentInChildren<exSprite>() : null;
                lines.Add(WF("recorder: {0}{1}", GameStateRecorder.Instance.State, sprite != null ? WF(", buttons alpha {0:0.00}", sprite.color.a) : ""));
            }
            return lines;
        }

        static string WF(string format, params object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }

        static string WColor(Color c)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", c.r, c.g, c.b);
        }

        static partial void WorldPrefabs()
        {
            Host.ScreenProviders.Add(WScreen);

            // A traffic car: a body on the TrafficCar layer on four wheels (the front two steer), its horn, its body's
            // visibility; it looks out for cars, the player's vehicle and road works, and slows to the curve's speed for
            // the distance to them.
            Host.AddPrefab(TrafficCarPath, go =>
            {
                go.layer = LayerMask.NameToLayer("TrafficCar");
                go.AddComponent<Rigidbody>().mass = 1000f;
                BoxCollider body = go.AddComponent<BoxCollider>();
                body.center = new Vector3(0f, 0.75f, 0f);
                body.size = new Vector3(1.8f, 1.5f, 4.2f);
                go.AddComponent<AudioSource>().playOnAwake = false;
                var wheels = new List<WheelCollider>();
                for (int i = 0; i < 4; i++)
                {
                    WheelCollider wheel = WChild("Wheel" + i, go.transform, new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.35f, i < 2 ? 1.3f : -1.3f)).AddComponent<WheelCollider>();
                    wheel.radius = 0.35f;
                    wheels.Add(wheel);
                }
                WChild("Body", go.transform, Vector3.zero).AddComponent<ParkingGame.Traffic_v2.TrafficCarBody>();
                var car = go.AddComponent<ParkingGame.Traffic_v2.TrafficCarBehaviour>();
                car.wheelColliders = wheels;
                car.crashLayer = LayerMask.GetMask("Default", "TrafficCar", "Vehicle");
                car.brakingCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(30f, 15f));
            });

            // A pedestrian walking a pavement, off the layers the traffic looks out for.
            Host.AddPrefab(PedestrianPath, go =>
            {
                go.layer = LayerMask.NameToLayer("Ignore Raycast");
                CapsuleCollider body = go.AddComponent<CapsuleCollider>();
                body.center = new Vector3(0f, 0.9f, 0f);
                body.height = 1.8f;
                body.radius = 0.3f;
                go.AddComponent<ParkingGame.Traffic_v2.PedestrianBehaviour>();
                go.AddComponent<GameStateRecording.PedestrianStateRecorder>();
            });

            // Level elements: the zone lowering the chase camera, the forklift's checkpoint.
            Host.AddPrefab(ParkingGame.Levels.LevelDataManager.ElementsPath + "Cameras/LowCameraZone", go =>
            {
                BoxCollider zone = go.AddComponent<BoxCollider>();
                zone.isTrigger = true;
                zone.center = new Vector3(0f, 2f, 0f);
                zone.size = new Vector3(8f, 4f, 6f);
                go.AddComponent<LowCameraTriggerPerLevel>();
            });
            Host.AddPrefab(ParkingGame.Levels.LevelDataManager.ElementsPath + "Waypoint/ForkliftCheckpoint", go =>
            {
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.center = new Vector3(0f, 1.5f, 0f);
                box.size = new Vector3(5f, 3f, 8f);
                var checkpoint = go.AddComponent<ParkingGame.Waypoints.ForkliftCheckpoint>();
                checkpoint.timerObj = (GameObject)Resources.Load("Player/Game/CheckpointText");
                var placement = go.AddComponent<ParkingGame.Waypoints.VehicleVisualPlacement>();
                placement.vehiclePlacement = WChild("Placement", go.transform, Vector3.zero);
                placement.cabOutline = WChild("CabOutline", placement.vehiclePlacement.transform, Vector3.zero);
                placement.pointerArrow = WChild("Arrow", go.transform, new Vector3(0f, 4f, 0f));
                WChild("Frame", placement.vehiclePlacement.transform, Vector3.zero).AddComponent<ParkingGame.Waypoints.FrameVisual>();
            });

            // Vehicles with their effects: the bus (wipers, exhaust, roof lights, cabin mirrors), the flatbed truck with its
            // forklift and crate, the propeller plane.
            Host.AddPrefab(ParkingGame.Levels.LevelDataManager.VehiclesPath + VehicleType.SORcn12Bus, go =>
            {
                Car bus = WCar(go, new Vector3(2.5f, 3f, 11f));
                bus.insideWipers = WChild("InsideWipers", go.transform, new Vector3(0f, 2f, 5f)).AddComponent<Animator>();
                bus.outsideWipers = WChild("OutsideWipers", go.transform, new Vector3(0f, 2f, 5.5f)).AddComponent<Animator>();
                var exhaust = WChild("Exhaust", go.transform, new Vector3(0.8f, 0.3f, -5.5f)).AddComponent<ExhaustParticleController>();
                exhaust.particle = exhaust.gameObject.AddComponent<ParticleSystem>();
                exhaust.drivetrain = go.GetComponent<Drivetrain>();
                var lights = WChild("RoofLights", go.transform, new Vector3(0f, 3.1f, 4f)).AddComponent<DeluxeLightAnim>();
                lights.lightOn = WChild("LightOn", lights.transform, Vector3.zero);
                lights.lightOff = WChild("LightOff", lights.transform, Vector3.zero);
                WChild("Mirrors", go.transform, new Vector3(0f, 2f, 5f)).AddComponent<EnableInCabView>();
            });
            Host.AddPrefab(ParkingGame.Levels.LevelDataManager.VehiclesPath + VehicleType.FlatbedTwoTruck, go =>
            {
                WCar(go, new Vector3(2.4f, 2.8f, 9f));
                var forklift = WChild("Forklift", go.transform, new Vector3(0f, 1.2f, -2f));
                var fork = forklift.AddComponent<PortCustoms.PortScriptAnimations>();
                fork.axisToMoveIn = PortCustoms.PortAnimationAxis.Y;
                fork.distanceToCover = 1.5f;
                fork.animationSpeed = 1f;
                var crate = WChild("Crate", forklift.transform, new Vector3(0f, 0.6f, 0f));
                crate.AddComponent<BoxCollider>().isTrigger = true;
                crate.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { name = "Crate" };
                forklift.AddComponent<PortCustoms.CrateAnimation>().crate = crate.transform;
                forklift.GetComponent<PortCustoms.CrateAnimation>().animationSpeed = 1f;
                forklift.AddComponent<PortCustoms.ForkliftController>();
            });
            Host.AddPrefab(ParkingGame.Levels.LevelDataManager.VehiclesPath + VehicleType.Car16, go =>
            {
                WCar(go, new Vector3(8f, 2.5f, 7f));
                go.AddComponent<FlyScript>().maxSpeed = 150f;
                var propeller = WChild("Propeller", go.transform, new Vector3(0f, 1.2f, 3.6f)).AddComponent<Propeller>();
                propeller.SlowPropeller = WPart("SlowPropeller", propeller.transform);
                propeller.FastPropeller1 = WPart("FastPropeller1", propeller.transform);
                propeller.FastPropeller2 = WPart("FastPropeller2", propeller.transform);
                propeller.FastPropeller3 = WPart("FastPropeller3", propeller.transform);
            });
        }

        // The base of a vehicle as the game drives it (a Car on the Vehicle layer, moved by the vehicle-physics stand-in
        // from PlayerInput, as the game part's vehicles are) with a body of the size given.
        static Car WCar(GameObject go, Vector3 size)
        {
            go.layer = LayerMask.NameToLayer("Vehicle");
            go.AddComponent<Rigidbody>().mass = 1200f;
            BoxCollider body = go.AddComponent<BoxCollider>();
            body.center = new Vector3(0f, size.y / 2f, 0f);
            body.size = size;
            go.AddComponent<Axles>();
            go.AddComponent<TouchScreenCarController>();
            go.AddComponent<Drivetrain>();
            go.AddComponent<SoundController>();
            go.AddComponent<CarDynamics>();
            // The engine's sound, rewound with the run.
            go.AddComponent<AudioSource>();
            go.AddComponent<AudioSourceStateRecorder>();
            return go.AddComponent<Car>();
        }

        static GameObject WPart(string name, Transform parent)
        {
            GameObject part = WChild(name, parent, Vector3.zero);
            part.AddComponent<MeshRenderer>();
            return part;
        }
    }
}
