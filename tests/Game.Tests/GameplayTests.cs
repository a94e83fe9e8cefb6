/*
 * Plays level 1 of Missions through a Run. Each test reaches the menu, taps into the level and
 * works the throttle lever, steering buttons, gamepad axes or tilt frame by frame. It then reads
 * the car's transform, the HUD lines, the log and the saved prefs. Menu, Level, Drive, Park and
 * WaitFor each return the same Run, so they nest in that order. Frame counts stand for time, so
 * every count below depends on the fixed frame rate and on the level layout in the class summary.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A level tapped in the menu's level list is played in the game scene: loaded, driven through its
    /// route into the parking spot, timed and scored, ended on the end screen, restarted, paused, with the loading hints.
    /// Level 1 of Missions: the car starts at z 0 facing +z, markers at z 10 and 20, the parking spot at z 31 (precision
    /// 0.9, a 3 s countdown), a barrier behind the start at z -10; target time 20 s, so a 30 s limit. The red-light
    /// countdown lets the car go about 97 frames after Level().
    /// </summary>
    public class GameplayTests
    {
        /// <summary>
        /// 60 frames cover the start-up, and the 2 frames after the close let the menu take the
        /// next tap. Passing a finished run's DataPath starts again on the prefs it saved.
        /// </summary>
        static Run Menu(string dataPath = null)
        {
            return Run.Start(dataPath).Do("frames 60", "tap CrossPromoClose", "frames 2");
        }

        // Taps the first level of the list and lets the game scene load it.
        static Run Level(Run run)
        {
            // 15 frames open the level list; the 40 frames after the tap cover the Loading menu,
            // which is still up 2 frames after it.
            return run.Do("tap PlayButton", "frames 15", "tap level01", "frames 40");
        }

        // Full throttle for `throttle` frames (pressed during the red lights, the car goes at green), the brakes until
        // the car stands, the lever back to the middle.
        static Run Drive(Run run, int throttle)
        {
            // Only the throttle count sets where the car stops: 150 frames from Level() reach the
            // outline, while 146 stop it at z 26 to 28.
            return run.Do("press ThrottleLever/Top", "frames " + throttle, "release", "press ThrottleLever/Bottom", "frames 72", "release",
                "press ThrottleLever", "release");
        }

        // Drives level 1 into the parking spot's outline (z 30.7) and waits for the end screen: from the start (the lever
        // pressed during the red lights) or, with `afterGreen`, from standing after the start.
        static Run Park(Run run, bool afterGreen = false)
        {
            // About 97 of the 150 frames fall in the red lights; from standstill after green, 60
            // frames reach the same outline.
            return WaitFor(Drive(run, afterGreen ? 60 : 150), "menu: EndGameMenu", 300);
        }

        // Runs frames until the screen shows the line (at most `frames` frames).
        static Run WaitFor(Run run, string line, int frames)
        {
            // Checks before each 5-frame step, so a limit of 90 allows at most 18 steps. It never
            // fails by itself, so the caller must assert the line.
            for (int i = 0; i < frames && !run.Screen.Contains(line); i += 5) run.Do("frames 5");
            return run;
        }

        static float[] Vector(string found, string name)
        {
            // "position (-2000.0, 0.0, 31.0)" gives {-2000, 0, 31}. If the name is missing, the
            // groups are empty and float.Parse throws.
            Match m = Regex.Match(found, name + @" \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)");
            // InvariantCulture keeps '.' as the decimal point whatever the machine's culture.
            return Enumerable.Range(1, 3).Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
        }

        static float Z(Run run) { return Vector(run.Find("Car1(Clone)"), "position")[2]; }
        // The car's heading in degrees, right of +z positive.
        static float Heading(Run run)
        {
            float y = Vector(run.Find("Car1(Clone)"), "rotation")[1];
            // Euler angles come back in the range 0 to 360, so 350 becomes -10 and a left turn
            // reads negative.
            return y > 180f ? y - 360f : y;
        }

        // The level clock as the HUD shows it (mm:ss.cc), in seconds.
        static float Clock(Run run)
        {
            string line = run.Screen.First(l => Regex.IsMatch(l, @"^text: \d\d:\d\d\.\d\d$"));
            // For "text: 01:05.25" the minutes sit at index 6, after the six-character prefix, and
            // the seconds start at index 9, giving 60 + 5.25 = 65.25.
            return int.Parse(line.Substring(6, 2)) * 60 + float.Parse(line.Substring(9), CultureInfo.InvariantCulture);
        }

        [Fact]
        public void LoadLevel_TappedLevelIsBuiltWithItsVehicleAndTheLoadingMenuCloses()
        {
            Run run = Menu().Do("tap PlayButton", "frames 15", "tap level01", "frames 2");
            Assert.Contains("menu: Loading", run.Screen);
            // By 40 frames the car stands at x -2000 with the parking checkpoint 31 ahead, and the
            // clock shows the full 30 s limit.
            run.Do("frames 38");
            Assert.Contains("Load level level01 Mode:Missions DifficultyNormal Vehicle:Car1", run.Log);
            Assert.DoesNotContain("menu: Loading", run.Screen);
            Assert.Contains("position (-2000.0, 0.0, 0.0)", run.Find("Car1(Clone)"));
            Assert.Contains("position (-2000.0, 0.0, 31.0)", run.Find("Checkpoint(Clone)"));
            Assert.Contains("text: 00:30.00", run.Screen);
            run.Do("frames 15");
            Assert.Contains("text: 3", run.Screen);
        }

        [Fact]
        public void Drive_TheCountdownHoldsTheCarThenLeverButtonsAndGamepadDriveIt()
        {
            // 30 frames in, the held lever has neither moved the car nor started the clock.
            Run run = Level(Menu()).Do("press ThrottleLever/Top", "frames 30");
            Assert.Contains("text: 2", run.Screen);
            Assert.Equal(0f, Z(run));
            Assert.Equal(30f, Clock(run));

            // 120 frames is past the roughly 97 after which the car may go.
            run.Do("frames 90");
            Assert.True(Z(run) > 0.5f);
            Assert.True(Clock(run) < 30f);

            run.Do("release", "press SteerRight", "frames 20");
            float right = Heading(run);
            Assert.True(right > 10f);

            run.Do("release", "axis Horizontal -1", "frames 60");
            Assert.True(Heading(run) < right - 10f);

            run.Do("axis Horizontal 0", "press ThrottleLever", "release", "frames 30");
            float coasting = Z(run);
            // The lever is in neutral, so the gain of over 10 in z during these 30 frames comes
            // from the gamepad's vertical axis.
            run.Do("axis Vertical 1", "frames 30");
            Assert.True(Z(run) - coasting > 10f);
        }

        [Fact]
        public void ClockAndCrash_ACrashContinuesWithTheTimeBonusAndTheTimeOutFailsTheLevel()
        {
            // 850 - 97 = 753 frames, about 25 s of the 30 s limit, which leaves 3 to 6 s on the
            // clock.
            Run run = Level(Menu()).Do("frames 850");
            float left = Clock(run);
            Assert.InRange(left, 3f, 6f);

            // Braking from standstill sends the car back into the barrier at z -10. The crash
            // continues the level with the time bonus, so the clock rises above 8 s and no end
            // screen appears.
            run.Do("press ThrottleLever/Bottom", "frames 60");
            Assert.True(Clock(run) > 8f);
            Assert.DoesNotContain("menu: EndGameMenu", run.Screen);

            // With the lever in neutral the car stands still until the clock runs out.
            WaitFor(run.Do("release", "press ThrottleLever", "release"), "text: 超时!", 600);
            Assert.Contains("text: 超时!", run.Screen);
            var screen = WaitFor(run, "menu: EndGameMenu", 120).Screen;
            Assert.Contains("menu: EndGameMenu", screen);
            Assert.Contains("text: Level failed", screen);
            // A failed level offers unlocking the next one in place of Next.
            Assert.Contains("text: Unlock next", screen);
            Assert.DoesNotContain("text: Next", screen);
        }

        [Fact]
        public void RouteAndParking_MarkersInOrderThenAPreciseStopCountsDownAndFinishesTheLevel()
        {
            // 30 frames after the car stops, the 3 s countdown shows 3; 75 frames later it has
            // reached GO!.
            Run run = Drive(Level(Menu()), 150).Do("frames 30");
            Assert.Contains("text: 3", run.Screen);
            run.Do("frames 75");
            Assert.Contains("text: GO!", run.Screen);
            var screen = WaitFor(run, "menu: EndGameMenu", 90).Screen;
            Assert.Contains("menu: EndGameMenu", screen);
            Assert.Contains("text: Level completed", screen);
        }

        [Fact]
        public void Parking_AStopShortOfTheOutlineIsNotPreciseEnoughToCountDown()
        {
            // Four throttle frames fewer than Park stop the car short of the outline at 30.7, so 5
            // s of waiting start no countdown.
            Run run = Drive(Level(Menu()), 146).Do("frames 30");
            Assert.InRange(Z(run), 26f, 28f);
            run.Do("frames 150");
            var screen = run.Screen;
            Assert.DoesNotContain("text: 3", screen);
            Assert.DoesNotContain("menu: EndGameMenu", screen);
        }

        [Fact]
        public void Score_ASlowRunLosesTheTopStarOnTheBarAndScoresTwoStars()
        {
            Run run = Level(Menu());
            Assert.Contains("active True", run.Find("Star3On"));
            // After 730 frames the clock is past what the bar allows for three stars, so two stars
            // remain lit.
            run.Do("frames 730");
            Assert.Contains("active False", run.Find("Star3On"));
            Assert.Contains("active True", run.Find("Star2On"));

            var screen = Park(run, true).Do("frames 150").Screen;
            Assert.Equal(2, screen.Count(l => l == "text: *"));
            string time = screen[screen.IndexOf("text: Your time") + 1].Substring(6);
            float seconds = float.Parse(time.Substring(3), CultureInfo.InvariantCulture);
            int score = int.Parse(screen[screen.IndexOf("text: Score") + 1].Substring(6));
            // The score is 1000 × the target 20 / the seconds taken, e.g. 20000 / 7.8333 = 2553.
            // The time is shown to hundredths, hence the +0.01 in the lower bound; a score of 500
            // to 999 means 20 to 40 s.
            Assert.InRange(score, 1000f * 20f / (seconds + 0.01f) - 1f, 1000f * 20f / seconds + 1f);
            Assert.InRange(score, 500, 999);
            // The saved entry begins 2:2: for a two-star run, as it begins 3:3: for three stars,
            // and the score follows.
            Assert.StartsWith("2:2:" + score + ":", run.Prefs["LevelScores/Missions/Normal/Car1"]);
        }

        [Fact]
        public void EndScreen_ShowsTheRunSavesTheBestAndUnlocksTheNextLevelForTheNextStart()
        {
            // Parking from the start takes 7.83 s against the 20 s target, which scores 2553 and
            // three stars.
            Run run = Park(Level(Menu())).Do("frames 150");
            var screen = run.Screen;
            Assert.Contains("text: MISSION 1", screen);
            Assert.Contains("text: Level completed", screen);
            Assert.Contains("text: 00:20.00", screen);
            Assert.Contains("text: 00:07.83", screen);
            Assert.Contains("text: 2553", screen);
            Assert.Equal(3, screen.Count(l => l == "text: *"));
            // The sound after the third star's, once the stars are all shown.
            Assert.Contains("star4", SupportTests.Played(run));
            Assert.Contains("text: Next", screen);
            Assert.Contains(run.Log, l => l.Contains("NOT IMPLEMENTED FOR EDITOR"));
            // The entry holds one '|'-separated record per level: level 1 done, with its unrounded
            // time; level 2 marked open by its 1; level 3 still all 0.
            Assert.StartsWith("3:3:2553:7.8333273|1:0:0:0|0:0:0:0", run.Prefs["LevelScores/Missions/Normal/Car1"]);

            // The level list of a new start: level 1 with its three stars, level 2 open, level 3 still locked.
            var levels = Menu(run.DataPath).Do("tap PlayButton", "frames 15").Screen;
            int first = levels.IndexOf("text: 1");
            Assert.Equal(new[] { "text: 1", "text: *", "text: *", "text: *", "text: 2", "text: 3", "text: locked" }, levels.Skip(first).Take(7));
        }

        [Fact]
        public void RetryAndNext_RetryPutsTheCarBackAtTheStartAndNextLoadsLevelTwo()
        {
            // Only one Load level line appears, so retry resets the level in place: z 0 and a full
            // clock.
            Run run = Park(Level(Menu())).Do("frames 150", "tap RetryButton", "frames 10");
            Assert.DoesNotContain("menu: EndGameMenu", run.Screen);
            Assert.Equal(0f, Z(run));
            Assert.Equal(30f, Clock(run));
            Assert.Single(run.Log, l => l.StartsWith("Load level "));

            // GO! is awaited first so that the 60-frame drive from standstill applies.
            Park(WaitFor(run, "text: GO!", 200), true).Do("frames 150", "tap NextButton", "frames 40");
            Assert.Contains("Load level level02 Mode:Missions DifficultyNormal Vehicle:Car1", run.Log);
            Assert.Contains("position (-2000.0, 0.0, 0.0)", run.Find("Car1(Clone)"));
        }

        [Fact]
        public void Route_ASkippedMarkerKeepsTheParkingSpotFromCounting()
        {
            Run run = Park(Level(Menu())).Do("frames 150", "tap NextButton", "frames 40");
            WaitFor(run, "text: GO!", 200);
            // Level 2 is driven from standstill. The car enters the spot at z 29 to 33 and the
            // warning shows, yet with a marker skipped no countdown starts within 5 s.
            Drive(run, 60).Do("frames 10");
            Assert.InRange(Z(run), 29f, 33f);
            Assert.Contains("text: 完成路程!", run.Screen);
            run.Do("frames 150");
            Assert.DoesNotContain("text: 3", run.Screen);
            Assert.DoesNotContain("menu: EndGameMenu", run.Screen);
        }

        // The settings' steering type stepper: one tap from buttons chooses the lever, two taps tilt.
        static Run SteeringType(int taps)
        {
            Run run = Menu().Do("tap SettingsButton", "frames 15");
            // Each stepper tap gets 2 frames; the settings window gets 15 frames to open and 15 to
            // close.
            for (int i = 0; i < taps; i++) run.Do("tap SteeringTypeControl", "frames 2");
            return Level(run.Do("tap SettingsBack", "frames 15"));
        }

        [Fact]
        public void Steering_TheLeverChosenInTheSettingsSteers()
        {
            Run run = SteeringType(1);
            Assert.Contains("active False", run.Find("SteerButtons"));
            Assert.Contains("active True", run.Find("SteerLever"));
            // The lever is held through the red lights and 20 frames past GO!, so the car is
            // moving when the lever's right side is pressed.
            WaitFor(run.Do("press ThrottleLever/Top"), "text: GO!", 150).Do("frames 20", "release", "press SteerLever/Right", "frames 20");
            Assert.True(Heading(run) > 10f);
        }

        [Fact]
        public void Steering_TiltChosenInTheSettingsSteers()
        {
            Run run = SteeringType(2);
            Assert.Contains("active False", run.Find("SteerButtons"));
            Assert.Contains("active True", run.Find("TiltSteering"));
            // A tilt of -0.5 on x steers left, so the heading drops below -10°.
            WaitFor(run.Do("press ThrottleLever/Top"), "text: GO!", 150).Do("frames 20", "tilt -0.5 0 0", "frames 20");
            Assert.True(Heading(run) < -10f);
        }

        [Fact]
        public void NewCar_TheFirstLevelOfTheCarsFiveIsLoaded()
        {
            Run run = Park(Level(Menu())).Do("frames 150", "tap NewCarLevelButton", "frames 40");
            // The new-car button logs its attempt at level16, then loads it with the same mode,
            // difficulty and car.
            Assert.Contains(run.Log, l => l.Contains("trying to load level16"));
            Assert.Contains("Load level level16 Mode:Missions DifficultyNormal Vehicle:Car1", run.Log);
            Assert.Contains("position (-2000.0, 0.0, 0.0)", run.Find("Car1(Clone)"));
        }

        [Fact]
        public void UnlockLevel_AFailedRunOffersTheNextLevelsUnlockMenu()
        {
            // With no input the 30 s run out; 1200 frames cover the countdown, the clock and the
            // time-out message before the end screen appears.
            Run run = WaitFor(Level(Menu()), "menu: EndGameMenu", 1200).Do("frames 60", "tap UnlockLevelButton", "frames 10");
            Assert.Contains("menu: UnlockLevel", run.Screen);
            Assert.Contains("Unlock level 2 and play it", run.Log);
        }

        [Fact]
        public void Score_TheBestIsKeptWhenAWorseRunFollows()
        {
            Run run = Park(Level(Menu())).Do("frames 150", "tap RetryButton", "frames 10");
            // 300 idle frames after GO! make the second run about 10 s slower, yet the save and
            // the end screen keep the first run's best.
            WaitFor(run, "text: GO!", 200).Do("frames 300");
            Park(run, true).Do("frames 150");
            Assert.StartsWith("3:3:2553:7.8333273|", run.Prefs["LevelScores/Missions/Normal/Car1"]);
            Assert.Contains("text: 00:07.83", run.Screen);
        }

        [Fact]
        public void Pause_EscapeOpensThePauseMenuOverTheLevelAndResumeClosesIt()
        {
            Run run = WaitFor(Level(Menu()), "text: GO!", 150).Do("key Escape", "frames 15");
            Assert.Contains("menu: PauseMenu", run.Screen);
            Assert.Contains("text: Resume", run.Screen);
            // Unlike Escape in the menu scene, this Escape sends no exit call through the bridge.
            Assert.DoesNotContain(run.Bridge, c => c.Contains("exit("));
            run.Do("tap ResumeButton", "frames 15");
            Assert.DoesNotContain("menu: PauseMenu", run.Screen);
            run.Do("tap PauseButton", "frames 15");
            Assert.Contains("menu: PauseMenu", run.Screen);
        }

        [Fact]
        public void Hints_TheLoadingScreenShowsTheModesHintAndNextStepsToAnother()
        {
            Run run = Menu().Do("tap PlayButton", "frames 15", "tap level01", "frames 1");
            Assert.Contains("menu: Loading", run.Screen);
            string first = "text: Missions: finish a level to unlock the next one.";
            Assert.Contains(first, run.Screen);
            // NEXT is clicked at most three times, stopping once the first hint is gone.
            for (int i = 0; i < 3 && run.Screen.Contains(first); i++) run.Do("click NEXT");
            Assert.Contains("text: Stop inside the parking spot and wait for the countdown.", run.Screen);
        }
    }
}
