using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The garage (browse, paint, turn, zoom, upgrade) and the world levels, played with a car unlocked in
    /// the garage for a video (which opens all its levels): level 3 in the city (traffic from the south to a crossroad, on
    /// north to road works or east; pavements near the start and 110-140 m north), level 4 in the port (a low-camera zone at
    /// z 12-18, a gate whose box is around z 30, a lift at z 47 up to the deck 8 m up), level 5 at the port's forklift
    /// checkpoints (z 31 and 47). Full throttle for 150 frames from the level's start and 72 frames of brakes stop a car at
    /// z 30.7; from there 45 and 55 frames stop it at z 46.8.
    /// </summary>
    public class WorldTests
    {
        static Run Menu(string dataPath = null)
        {
            return Run.Start(dataPath).Do("frames 100", "click Accept", "frames 10", "tap CrossPromoClose", "frames 10");
        }

        // In the garage: `steps` cars on from the first, unlock that car for a video, back to the main menu.
        static Run Unlock(Run run, int steps, string car)
        {
            run.Do("tap GarageButton", "frames 30");
            for (int i = 0; i < steps; i++) run.Do("tap GarageListNext", "frames 20");
            return run.Do("frames 10", "tap Unlock" + car + "InGarage", "frames 10", "tap GarageBack", "frames 30");
        }

        static Run Level(Run run, string level)
        {
            return run.Do("tap PlayButton", "frames 15", "tap " + level, "frames 40");
        }

        // Full throttle, then the brakes, then the lever back to the middle.
        static Run Drive(Run run, int throttle, int brake)
        {
            return run.Do("press ThrottleLever/Top", "frames " + throttle, "release", "press ThrottleLever/Bottom", "frames " + brake, "release",
                "press ThrottleLever", "release");
        }

        static float[] Vector(Run run, string name, string what = "position")
        {
            Match m = Regex.Match(run.Find(name), what + @" \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)");
            return Enumerable.Range(1, 3).Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
        }

        static bool Active(Run run, string name)
        {
            string found = run.Find(name);
            return found != null && found.Contains("active True");
        }

        static string Line(Run run, string start)
        {
            return run.Screen.FirstOrDefault(l => l.StartsWith(start));
        }

        // The turn from one yaw to the next, -180..180.
        static float Turn(float from, float to)
        {
            return (to - from + 540f) % 360f - 180f;
        }

        [Fact]
        public void Garage_TheListFollowsTheCarShownThePaintIsSavedAndTheChosenCarDrivesTheNextLevel()
        {
            Run run = Menu().Do("tap GarageButton", "frames 30");
            Assert.Contains("garage car: Car1 paint (0.8, 0.8, 0.8)", run.Screen);
            // The first page's dot is lit from the start; `<` back to the first car brings the list back to its page.
            Assert.Equal("text: (*)", run.Screen.First(l => l.StartsWith("text: (")));
            run.Do("tap GarageListNext", "frames 40", "tap GarageListPrevious", "frames 40");
            Assert.Equal(640f, Vector(run, "GarageList/Parent")[0]);
            Assert.Contains("garage car: Car1 paint (0.8, 0.8, 0.8)", run.Screen);

            run.Do("tap GarageListNext", "frames 40");
            Assert.Contains("garage car: Car2 paint (0.8, 0.8, 0.8)", run.Screen);
            // The list's page names the car shown.
            Assert.Contains("text: Car2", run.Screen);

            run.Do("drag UnlockCar2InGarage -400 0", "frames 60");
            Assert.Contains("garage car: Car3 paint (0.8, 0.8, 0.8)", run.Screen);
            // A tap on the first dot reaches it (the `<` beside it doesn't cover it).
            run.Do("tap GarageListIndicator/Dot(Clone)", "frames 60");
            Assert.Contains("garage car: Car1 paint (0.8, 0.8, 0.8)", run.Screen);
            run.Do("tap GarageListNext", "frames 40", "tap PaintButton", "frames 5");
            Assert.Contains("garage car: Car2 paint (1, 0, 0)", run.Screen);
            Assert.Equal("1", run.Prefs["Garage/Color/Car2"]);

            Level(run.Do("tap GarageBack", "frames 30"), "level01");
            Assert.Contains("Load level level01 Mode:Missions DifficultyNormal Vehicle:Car2", run.Log);
            Assert.NotNull(run.Find("Car2(Clone)"));

            run.Do("quit");
            Run again = Menu(run.DataPath).Do("tap GarageButton", "frames 30");
            Assert.Contains("garage car: Car2 paint (1, 0, 0)", again.Screen);
        }

        [Fact]
        public void Garage_DragTurnsThePlatformWhichThenSettlesBackToItsIdleTurnAndTheCameraZoomsToEachCar()
        {
            Run run = Menu().Do("tap GarageButton", "frames 30");
            Assert.Contains("garage camera: zoom -6.0", run.Screen);

            Func<int, float> turn = frames =>
            {
                float from = Vector(run, "GaragePlatform", "rotation")[1];
                run.Do("frames " + frames);
                return Turn(from, Vector(run, "GaragePlatform", "rotation")[1]);
            };
            float idle = turn(10);
            float before = Vector(run, "GaragePlatform", "rotation")[1];
            run.Do("drag GarageTouchArea -500 0");
            float dragged = Turn(before, Vector(run, "GaragePlatform", "rotation")[1]);
            run.Do("frames 400");

            // Idle it drifts slowly one way (0.15 degrees a frame); a drag to the left turns it the other way, at most 10
            // degrees a frame, and once let go it comes back to the idle drift.
            Assert.Equal(-1.5f, idle, 1);
            Assert.InRange(dragged, 10f, 70f);
            Assert.Equal(-1.5f, turn(10), 1);

            run.Do("tap GarageListNext", "frames 30");
            Assert.Contains("garage camera: zoom -6.5", run.Screen);
        }

        [Fact]
        public void Upgrade_IsSavedUpToTheLastSettingsFileAndItsSettingsDriveTheCarInTheLevel()
        {
            Run run = Menu().Do("tap GarageButton", "frames 30", "tap UpgradeButton", "frames 5");
            Assert.Equal("1", run.Prefs["Garage/UpgradeLevel/Car1"]);
            run.Do("tap UpgradeButton", "frames 5", "tap UpgradeButton", "frames 5");
            Assert.Equal("2", run.Prefs["Garage/UpgradeLevel/Car1"]);
            run.Do("tap DowngradeButton", "frames 5");
            Assert.Equal("1", run.Prefs["Garage/UpgradeLevel/Car1"]);

            Level(run.Do("tap GarageBack", "frames 30"), "level01");
            Assert.Contains("vehicle: Car1(Clone) power 250 torque 410 brake 1100 grip 1.10 gear N", run.Screen);
        }

        [Fact]
        public void Traffic_CarsFollowTheLanesWaitAtTheRoadWorksChooseAtTheCrossroadAndLeave()
        {
            Run run = Level(Unlock(Menu(), 3, "Car9"), "level03");
            Assert.Contains("position (-3938.0, 0.0, -20.0)", run.Find("Car(Clone) Car0"));
            Drive(run, 120, 40);

            // Each car's track (null while it is off the road), every 30 frames.
            var cars = Enumerable.Range(0, 10).Select(i => "Car(Clone) Car" + i).Where(n => run.Find(n) != null).ToList();
            var tracks = cars.ToDictionary(n => n, n => new List<float[]>());
            for (int frame = 0; frame < 1500; frame += 30)
            {
                run.Do("frames 30");
                foreach (string car in cars) tracks[car].Add(Active(run, car) ? Vector(run, car) : null);
            }

            var points = tracks.Values.SelectMany(t => t).Where(p => p != null).ToList();
            // On the lane from the south and on to the north (x -3938), on the crossroad (x -3940, z 60), or east from it (z 62).
            Assert.All(points, p => Assert.True(Math.Abs(p[0] + 3938f) < 0.5f || Math.Abs(p[2] - 62f) < 0.5f || Math.Abs(p[0] + 3940f) < 6f && Math.Abs(p[2] - 60f) < 6f));
            // Nobody passes the road works (z 119.5); someone waits in front of them.
            Assert.All(points, p => Assert.True(p[2] < 119f));
            Assert.Contains(tracks.Values, t => Enumerable.Range(0, t.Count - 3).Any(i => t[i] != null && t[i][2] > 100f && t[i + 3] != null && Math.Abs(t[i + 3][2] - t[i][2]) < 1f));
            // Past the crossroad, on either way.
            Assert.Contains(points, p => p[2] > 70f || p[0] > -3930f);
            // Cars leave the road and come back on it.
            Assert.Contains(tracks.Values, t => Enumerable.Range(1, t.Count - 2).Any(i => t[i - 1] != null && t[i] == null && t.Skip(i).Any(p => p != null)));
        }

        [Fact]
        public void Pedestrians_AsManyAsTheDeviceClassAllowsComeAndGoInARingAroundThePlayer()
        {
            Func<Run, List<float[]>> walking = r => Enumerable.Range(0, 10).Select(i => "Pedestrian(Clone) 0" + i).Where(n => Active(r, n)).Select(n => Vector(r, n)).ToList();

            Run slow = Menu().Do("tap SettingsButton", "frames 30", "tap QualityLow", "frames 5", "tap SettingsBack", "frames 30");
            Level(Unlock(slow, 3, "Car9"), "level03");
            Assert.Equal(2, walking(slow).Count);

            Run fast = Menu().Do("tap SettingsButton", "frames 30", "tap QualityHigh", "frames 5", "tap SettingsBack", "frames 30");
            Level(Unlock(fast, 3, "Car9"), "level03");
            Assert.Equal(5, walking(fast).Count);
            Assert.All(walking(fast), p => Assert.True(p[2] < 40f));

            fast.Do("press ThrottleLever/Top", "frames 300");
            Assert.True(Vector(fast, "Car9(Clone)")[2] > 120f);
            Assert.NotEmpty(walking(fast));
            Assert.All(walking(fast), p => Assert.True(p[2] > 100f));
        }

        [Fact]
        public void Port_TheGateOpensWhileTheCarStandsInItsBoxAndTheLiftCarriesItUp()
        {
            Run run = Level(Unlock(Menu(), 3, "Car9"), "level04");
            Assert.Equal(0f, Vector(run, "GateBar", "rotation")[2]);

            Drive(run, 150, 72).Do("frames 45");
            Assert.InRange(Vector(run, "Car9(Clone)")[2], 28f, 33f);
            Assert.Equal(80f, Vector(run, "GateBar", "rotation")[2], 0);

            Drive(run, 45, 55).Do("frames 80");
            Assert.Equal(0f, Vector(run, "GateBar", "rotation")[2]);
            Assert.EndsWith(", lift camera", Line(run, "camera:"));
            float middle = Vector(run, "LiftPlatform")[1];
            Assert.InRange(middle, 0.5f, 7.5f);
            Assert.InRange(Vector(run, "Car9(Clone)")[1], middle - 0.3f, middle);

            run.Do("frames 150");
            Assert.Equal(8f, Vector(run, "LiftPlatform")[1]);
            Assert.Equal(new[] { -6000f, 8f, 47f }, Vector(run, "Car9(Clone)"));
            Assert.DoesNotContain("lift camera", Line(run, "camera:"));
        }

        [Fact]
        public void Forklift_LiftsTheCrateAtTheFirstCheckpointAndSetsItDownAtTheNext()
        {
            Run run = Level(Unlock(Menu(), 5, "FlatbedTwoTruck"), "level05");
            Assert.Contains("crate: alpha 0.00 hidden", run.Screen);

            Drive(run, 150, 72).Do("frames 75");
            Assert.Contains("crate: alpha 1.00 shown", run.Screen);
            Assert.Equal(2.7f, Vector(run, "Forklift")[1], 1);

            Drive(run, 45, 55).Do("frames 90");
            Assert.Contains("crate: alpha 0.00 hidden", run.Screen);
            Assert.Equal(1.2f, Vector(run, "Forklift")[1], 1);
        }

        [Fact]
        public void Cameras_TheButtonSwitchesViewsTheMirrorsShowInTheCabinAndALowZoneLowersTheChaseCamera()
        {
            Run run = Level(Unlock(Menu(), 4, "SORcn12Bus"), "level04");
            Assert.Contains("camera: Camera Back pitch 25.0", run.Screen);
            Assert.False(Active(run, "Mirrors"));

            run.Do("tap CameraButton", "frames 2");
            Assert.Contains("camera: Camera Outside pitch 25.0", run.Screen);
            run.Do("tap CameraButton", "frames 2");
            Assert.Contains("camera: Cabin Center pitch 25.0", run.Screen);
            Assert.True(Active(run, "Mirrors"));
            run.Do("tap CameraButton", "frames 2");
            Assert.False(Active(run, "Mirrors"));

            run.Do("press ThrottleLever/Top", "frames 150");
            Assert.True(float.Parse(Regex.Match(Line(run, "camera:"), @"pitch ([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture) < 24f);
            Drive(run, 0, 72).Do("frames 120");
            Assert.Contains("camera: Camera Back pitch 25.0", run.Screen);
        }

        [Fact]
        public void Rewind_PlaysTheCarAndTheLiftBackWithTheButtonsFadedThenPlayGoesOnFromThere()
        {
            Run run = Level(Unlock(Menu(), 3, "Car9"), "level04");
            Drive(run, 150, 72).Do("frames 45");
            Drive(run, 45, 55).Do("frames 190");
            Assert.Equal(8f, Vector(run, "Car9(Clone)")[1]);

            run.Do("tap RewindButton", "frames 10");
            Assert.Contains("recorder: Rewinding, buttons alpha 0.30", run.Screen);
            run.Do("frames 25");
            Assert.StartsWith("recorder: Recording", Line(run, "recorder:"));
            float lift = Vector(run, "LiftPlatform")[1], car = Vector(run, "Car9(Clone)")[1];
            Assert.InRange(lift, 1f, 5f);
            Assert.Equal(lift, car, 0);

            run.Do("frames 30");
            Assert.True(Vector(run, "LiftPlatform")[1] > lift + 1f);
            Assert.True(Vector(run, "Car9(Clone)")[1] > car + 1f);
            Assert.Contains("recorder: Recording, buttons alpha 1.00", run.Screen);
        }

        [Fact]
        public void Effects_WipersExhaustLightsAndReverseFollowTheDriverAndTheDamageOfACrashIsSaved()
        {
            Run run = Level(Unlock(Menu(), 4, "SORcn12Bus"), "level01");
            Assert.Contains("wipers: off", run.Screen);
            Assert.Contains("exhaust: rate 3.4 alpha 0.24", run.Screen);
            bool lights = Active(run, "LightOn");
            run.Do("frames 16");
            Assert.NotEqual(lights, Active(run, "LightOn"));

            run.Do("tap WipersButton", "frames 2");
            Assert.Contains("wipers: on", run.Screen);

            run.Do("press ThrottleLever/Top", "frames 120");
            Assert.Contains("exhaust: rate 14.0 alpha 1.00", run.Screen);

            // Brakes at a standstill put it in reverse, backing into the barrier behind the start.
            Drive(run, 0, 20).Do("press ThrottleLever/Bottom", "frames 180", "release");
            Assert.Contains(" gear R", Line(run, "vehicle:"));
            string crash = run.Log.First(l => l.StartsWith("collision penalty "));
            run.Do("press ThrottleLever", "release", "tap PauseButton", "frames 20");
            Assert.Equal(crash.Substring(18), run.Prefs["VehicleDamageState_SORcn12Bus"]);
        }

        [Fact]
        public void Propeller_TurnsFastAsThePlaneSpeedsUp()
        {
            Run run = Level(Unlock(Menu(), 6, "Car16"), "level01");
            Assert.Contains("propeller: SlowPropeller", run.Screen);
            run.Do("press ThrottleLever/Top", "frames 100");
            Assert.Contains("propeller: FastPropeller1", run.Screen);
        }
    }
}
