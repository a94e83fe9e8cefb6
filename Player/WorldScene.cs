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
    /// The garage of the menu scene (the "Garage" window with its car list, info panel, upgrade and paint buttons, and the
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

            var indicatorObject = new GameObject("GarageListIndicator") { layer = GuiLayer };
            indicatorObject.transform.SetParent(window, false);
            indicatorObject.transform.localPosition = new Vector3(0f, -280f, -1f);
            var indicator = indicatorObject.AddComponent<ElementIndicator>();
            indicator.slideList = slideList;
            SwitchButton dot = MenuButton<SwitchButton>("Dot", indicatorObject.transform, 0f, 0f, null, 30f, 30f);
            dot.buttonAnimationType = Button.ButtonAnimationType.None;
            dot.stateOn = SpriteText("On", dot.transform, 0f, 0f, "(*)").gameObject;
            dot.stateOff = SpriteText("Off", dot.transform, 0f, 0f, "( )").gameObject;
            dot.gameObject.SetActive(false);
            indicator.indicatorModel = dot;
            indicator.buttonNext = garageManager.switchCarNextButton = MenuButton<Button>("GarageNext", window, 330f, -180f, ">", 60f, 60f);
            indicator.buttonPrevius = garageManager.switchCarPreviousButton = MenuButton<Button>("GaragePrevious", window, -330f, -180f, "<", 60f, 60f);
            garageManager.cyclicList = false;

            // The info panel, the upgrade and paint buttons (clear of the list's touch blockers at its sides).
            var info = new GameObject("GarageInfo") { layer = GuiLayer };
            info.transform.SetParent(window, false);
            info.transform.localPosition = new Vector3(420f, 220f, -1f);
            GarageVehicleInfo panel = info.AddComponent<GarageVehicleInfo>();
            panel.nameText = SpriteText("InfoName", info.transform, 0f, 60f, "");
            panel.upgradeText = SpriteText("InfoUpgrade", info.transform, 0f, 20f, "");
            panel.paintText = SpriteText("InfoPaint", info.transform, 0f, -20f, "");
            MenuButton<Button>("UpgradeButton", window, 420f, 120f, "Upgrade", 180f).gameObject.AddComponent<UpgradeGarageVehicleCommand>();
            MenuButton<Button>("DowngradeButton", window, 420f, 50f, "Downgrade", 180f).gameObject.AddComponent<UpgradeGarageVehicleCommand>().downgrade = true;
            MenuButton<Button>("PaintButton", window, 420f, -20f, "Paint", 180f).gameObject.AddComponent<PaintGarageVehicleCommand>();
            MenuButton<Button>("GarageBack", window, -500f, -300f, "Back", 150f).gameObject.AddComponent<MenuBackCommand>();

            // Dragging over the garage view turns the platform; the garage camera zooms to each car.
            var touchArea = new GameObject("GarageTouchArea") { layer = GuiLayer };
            touchArea.transform.SetParent(window, false);
            touchArea.transform.localPosition = new Vector3(-60f, 60f, 1f);
            touchArea.AddComponent<BoxCollider>().size = new Vector3(800f, 360f, 1f);
            touchArea.AddComponent<ObserverCollider>();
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

        // ---- What `screen` shows of the world: the garage's cars, the player's vehicle and its effects, the camera ----

        static IEnumerable<string> WScreen()
        {
            var lines = new List<string>();
            foreach (GarageVehicle car in UnityEngine.Object.FindObjectsOfType<GarageVehicle>())
                if (Mathf.Abs(car.transform.localPosition.z - car.carShownZ) < 0.5f)
                    lines.Add("garage car: " + car.vehicleType + " paint " + WColor(car.bodyworkGarage.color));
            GameObject zoom = GameObject.Find("GarageCamera/Camera");
            if (zoom != null) lines.Add(WF("garage camera: zoom {0:0.0}", zoom.transform.localPosition.z));

            Vehicle vehicle = ParkingGame.Gameplay.GameManager.Instance != null ? ParkingGame.Gameplay.GameManager.Instance.Vehicle : null;
            if (vehicle == null) return lines;
            Drivetrain drivetrain = vehicle.GetComponent<Drivetrain>();
            Axles axles = vehicle.GetComponent<Axles>();
            if (drivetrain != null && axles != null)
                lines.Add(WF("vehicle: {0} power {1:0} torque {2:0} brake {3:0} grip {4:0.00}", vehicle.name, drivetrain.maxPower, drivetrain.maxTorque, axles.frontAxle.brakeFrictionTorque, axles.frontAxle.forwardGripFactor));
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
        }
    }
}
