/*
 * Drives the menu scene through a Run with taps, drags, keys and clicks. It checks the screen
 * lines, log, opened URLs, bridge calls and saved prefs that result. Saved and Bought write a
 * playerprefs.json into a fresh temporary folder before the start, so a test can begin with levels
 * finished or store items owned. Passing a finished run's DataPath to Menu restarts on whatever
 * that run saved. GameModePage builds on Bought to reach the pages of the game mode menu.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        // The menu after the start, the first cross-promo ad (when the config shows one) closed.
        static Run Menu(string dataPath = null)
        {
            // 60 frames cover the start-up, and the 2 frames after the close let the menu take the
            // next tap.
            return Run.Start(dataPath).Do("frames 60", "tap CrossPromoClose", "frames 2");
        }

        // A data folder with saved prefs ("key":["i"|"f"|"s","value"] entries).
        static string Saved(params string[] entries)
        {
            // A new GUID folder for each call keeps runs from sharing saved data.
            string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            // With no entries the file holds just "{}".
            File.WriteAllText(Path.Combine(path, "playerprefs.json"), "{" + string.Join(",", entries) + "}");
            return path;
        }

        // A data folder where the store has the items bought (the test's own purchase).
        static string Bought(params string[] items)
        {
            // The store keeps a bought item as the int pref 1 under the FastHash of its id, so
            // each id is written as "<hash>":["i","1"].
            return Saved(items.Select(i => "\"" + FastHash.GenerateFastUniqueHash(i) + "\":[\"i\",\"1\"]").ToArray());
        }

        // The game mode menu (opened since a level pack is bought), paged to the given pack.
        static Run GameModePage(int page)
        {
            Run run = Menu(Bought("iap_level_Baby")).Do("tap PlayButton", "frames 15");
            // Each ModeListNext gets 20 frames to finish its slide; page 0 leaves the first pack
            // shown.
            for (int i = 0; i < page; i++) run.Do("tap ModeListNext", "frames 20");
            return run;
        }

        [Fact]
        public void Tap_GoesThroughTheTouchLayerToTheButtonsCommand()
        {
            // The P key lets go of a held button only: in the menu it fires none.
            Run run = Menu().Do("key P", "frames 15");
            // No URL opened and no command handled show that the key fired no button.
            Assert.Empty(run.Urls);
            Assert.DoesNotContain("killer--ButtonCommand--HandlePressed", run.Log);

            run.Do("tap SettingsButton", "frames 15");
            Assert.Contains("killer--ButtonCommand--HandlePressed", run.Log);
            Assert.Contains("menu: Settings", run.Screen);
            Assert.DoesNotContain("menu: Play", run.Screen);
        }

        [Fact]
        public void ConditionalButtonWithAnd_AsksForEveryConditionBeforeItFires()
        {
            // Each Yes and OK pair buys one pack. The Levels menu opens only after the second
            // purchase, and the level then loads with the Fun difficulty.
            Run run = GameModePage(3).Do("tap FunButton", "frames 10", "click Yes", "frames 10", "click OK", "frames 20");
            // The Kids pack is bought; the Fun pack, the second condition, is asked for next.
            Assert.Contains("box: Would you like to unlock Fun Mode?", run.Screen);
            Assert.DoesNotContain("tracer--MenuManager--OpenMenu:Levels", run.Log);
            run.Do("click Yes", "frames 10", "click OK", "frames 30");
            Assert.Contains("menu: Levels", run.Screen);
            run.Do("tap level01", "frames 30");
            Assert.Contains(run.Log, l => l.StartsWith("Load level level01 Mode:Missions DifficultyFun"));
        }

        [Fact]
        public void ConditionalButtonWithOr_FiresWhenOneConditionHolds()
        {
            // On page 2 one purchase is enough: the Levels menu opens right after it, and the
            // level loads with the Kids difficulty.
            Run run = GameModePage(2).Do("tap KidsButton", "frames 10");
            Assert.Contains("box: Would you like to unlock Easy Mode?", run.Screen);
            // No menu at all is opened before the purchase is answered.
            Assert.DoesNotContain("tracer--MenuManager--OpenMenu:", run.Log);
            Assert.DoesNotContain("tracer--MenuManager--OpenMenu:Levels", run.Log);
            run.Do("click Yes", "frames 10", "click OK", "frames 30", "tap level01", "frames 30");
            Assert.Contains(run.Log, l => l.StartsWith("Load level level01 Mode:Missions DifficultyKids"));
        }

        [Fact]
        public void Window_OpensAnimatedWithTouchesLockedAndGoesBack()
        {
            // With no frames run yet, the window is still in its opening animation.
            Run run = Menu().Do("tap SettingsButton");
            Assert.Contains("menu: Settings (opening)", run.Screen);
            // Touches are locked while the window opens, so the back tap is lost and Settings
            // stays open.
            run.Do("tap SettingsBack", "frames 10");
            Assert.Contains("menu: Settings", run.Screen);
            // The open window puts its back button at (80, 660) and moves the logo up to y 800;
            // back in Play, the logo returns to y 660.
            Assert.Contains("position (80.0, 660.0", run.Find("BackButton"));
            Assert.Contains("position (640.0, 800.0", run.Find("Logo"));

            // Escape goes back one window, as SettingsBack does.
            run.Do("key Escape", "frames 10");
            Assert.Contains("menu: Play", run.Screen);
            Assert.DoesNotContain("menu: Settings", run.Screen);
            Assert.Contains("position (640.0, 660.0", run.Find("Logo"));
            run.Do("tap SettingsButton", "frames 15", "tap SettingsBack", "frames 15");
            Assert.Contains("menu: Play", run.Screen);

            // Escape in the Play menu, the first window, asks the bridge to exit.
            run.Do("key Escape");
            Assert.Contains(run.Bridge, c => c.StartsWith("[org.roid.sharp.ILBridge] exit("));
        }

        [Fact]
        public void Settings_AreSavedAndReadBackAfterARestart()
        {
            // Sound is turned off, the volume goes one step up, the left hand is chosen, the
            // steering type is dragged to tilt, sensitivity goes one step down, and Low quality is
            // tapped twice.
            Run run = Menu().Do("tap SettingsButton", "frames 15", "tap SoundSwitch", "press VolumeUp", "frames 2", "release",
                "tap SteeringHandSwitch", "drag SteeringTypeControl 40 0", "press SensitivityDown", "frames 2", "release", "tap QualityLow", "frames 20",
                "tap QualityLow", "frames 20");
            // The chosen quality stays marked when tapped again.
            Assert.Contains("text: [Low]", run.Screen);
            // Quit ends the run so that a new start can read the same data folder.
            run.Do("quit");

            Run again = Menu(run.DataPath).Do("tap SettingsButton", "frames 15");
            Assert.Equal("0", again.Prefs["Sound"]);
            // The VolumeBar below draws this 0.6 as six '#' out of ten cells.
            Assert.Equal("0.6", again.Prefs["Music"]);
            Assert.Equal("0", again.Prefs["QualitySelected"]);
            // Low is quality 0, whereas a first run chooses 4; the tilt steering type is saved as
            // 1.
            Assert.Equal("1", again.Prefs["SteeringTypeDefault"]);
            var screen = again.Screen;
            Assert.Contains("text: Sound: off", screen);
            Assert.Contains("text: Music: on", screen);
            Assert.Contains("bar: VolumeBar ######----", screen);
            Assert.Contains("text: Steering hand: left", screen);
            Assert.Contains("text: Steering: tilt", screen);
            Assert.Contains("bar: SensitivityBar ####------", screen);
            Assert.Contains("text: [Low]", screen);
            Assert.DoesNotContain(screen, l => l == "text: [Medium]" || l == "text: [High]");

            // The left hand mirrors the level's one-sided controls (throttle at the right, steering at the left for the right hand).
            again.Do("tap SettingsBack", "frames 15", "tap PlayButton", "frames 15", "tap level01", "frames 40");
            // The throttle sits at x 100 and the steering buttons at x 1090, so the controls have
            // swapped sides.
            Assert.Contains("position (100.0,", again.Find("ThrottleLever"));
            Assert.Contains("position (1090.0,", again.Find("SteerButtons"));
        }

        [Fact]
        public void Messages_ShowAndGoAwayOnTime()
        {
            // The hint, when the coins do not buy a car: two seconds.
            Run menu = Menu().Do("tap GarageButton", "frames 30", "tap GarageListNext", "frames 30", "tap UnlockCar2InGarage", "frames 3");
            // A new start has too few coins for the second car, so the hint appears within 3
            // frames of the tap.
            Assert.Contains("text: 金币不足", menu.Screen);
            menu.Do("frames 60");
            Assert.DoesNotContain("text: 金币不足", menu.Screen);

            // The toast, when the coins do not pay for unlimited rewinds: two seconds.
            menu.Do("tap GarageBack", "frames 30", "tap ShopButton", "frames 30", "tap BuyUnlimitedRewindAds", "frames 3");
            Assert.Contains("text: 金币不足，请选择观看视频永久复活", menu.Screen);
            menu.Do("frames 70");
            Assert.DoesNotContain("text: 金币不足，请选择观看视频永久复活", menu.Screen);

            // The driving warning on entering the parking spot: four seconds.
            Run drive = Menu().Do("tap PlayButton", "frames 15", "tap level01", "frames 40", "press ThrottleLever/Top", "frames 150", "release",
                "press ThrottleLever/Bottom", "frames 72", "release", "frames 10");
            // The same 150 throttle and 72 brake frames that park the car in level 1 bring it into
            // the spot 10 frames before this check.
            Assert.Contains("text: 完成路程!", drive.Screen);
            drive.Do("frames 120");
            Assert.DoesNotContain("text: 完成路程!", drive.Screen);

            // The floating message when the level's time runs out.
            Run run = Menu().Do("tap PlayButton", "frames 15", "tap level01", "frames 90", "press ThrottleLever");
            int frames = 0;
            // Polls in 10-frame steps, for at most 1500 frames (50 s), so the run cannot loop
            // forever if the message never comes.
            while (frames < 1500 && !run.Screen.Contains("text: 超时!"))
            {
                run.Do("frames 10");
                frames += 10;
            }
            Assert.Contains("text: 超时!", run.Screen);
            run.Do("frames 100");
            Assert.DoesNotContain("text: 超时!", run.Screen);
        }

        [Fact]
        public void SlideList_PagesOnDragWithItsDotsAndHidesTheOtherPages()
        {
            Run run = GameModePage(0);
            // A 300-unit drag to the left on the first pack's button pages on to the Baby pack.
            run.Do("drag NormalButton -300 0", "frames 30");
            var screen = run.Screen;
            Assert.Contains("text: Baby", screen);
            Assert.DoesNotContain("text: Normal", screen);
            Assert.DoesNotContain("text: Kids", screen);
            // Four dots, one per page, with the second marked; the back arrow shows once the first
            // page is left.
            Assert.Equal(new[] { "text: ( )", "text: (*)", "text: ( )", "text: ( )" }, screen.Where(l => l.StartsWith("text: (")));
            Assert.Contains("text: <", screen);
        }

        [Fact]
        public void About_ShowsTheAgreementTextsOverTheHiddenMenu()
        {
            // About is clicked rather than tapped, and its texts show within 5 frames while the
            // menu below is hidden.
            Run run = Menu().Do("click About", "frames 5");
            var screen = run.Screen;
            Assert.Contains("text: 璀璨互联", screen);
            Assert.Contains(screen, l => l.StartsWith("text: 用户协议"));
            Assert.Contains(screen, l => l.StartsWith("text: 隐私政策"));
            Assert.DoesNotContain("text: Settings", screen);
            // 35 frames let the panel close and the menu show again.
            run.Do("click Close", "frames 35");
            Assert.Contains("text: Settings", run.Screen);
            Assert.DoesNotContain(run.Screen, l => l.StartsWith("text: 用户协议"));
        }

        [Fact]
        public void Links_OpenTheirUrlOrDoWhatTheCodeDoesInstead()
        {
            // Four taps give three URLs in tap order: the website, then the store page twice,
            // because rating opens the store page and also sets WasAppRated. The Twitter button
            // asks for a login instead of opening a URL.
            Run run = Menu().Do("tap WebsiteButton", "tap StorePageButton", "tap RateButton", "tap TwitterButton", "frames 2");
            Assert.Equal(new[] { "https://support.example", "market://details?id=com.example.parking", "market://details?id=com.example.parking" }, run.Urls);
            Assert.Equal("1", run.Prefs["WasAppRated"]);
            Assert.Contains("box: Login required", run.Screen);
        }

        [Fact]
        public void LevelList_ShowsTheModesLevelsAndATapLoadsTheGameScene()
        {
            // Level 1 finished with two stars, level 2 open since.
            Run run = Menu(Saved("\"LevelScores/Missions/Normal/Car1\":[\"s\",\"2:2:500:15|1:0:0:0\"]")).Do("tap PlayButton", "frames 15");
            // Without a bought pack, PlayButton goes straight to the level list. The saved entry
            // gives level 1 two stars, opens level 2 and leaves level 3 locked.
            Assert.Contains("menu: Levels", run.Screen);
            Assert.Equal(new[] { "text: 1", "text: *", "text: *", "text: 2", "text: 3", "text: locked" }, run.Screen.SkipWhile(l => l != "text: 1").Take(6));
            // Tapping a locked level loads nothing within 30 frames, while the open level 2 does
            // load.
            run.Do("tap level03", "frames 30");
            Assert.DoesNotContain(run.Log, l => l.StartsWith("Load level"));
            run.Do("tap level02", "frames 30");
            Assert.Contains(run.Log, l => l.StartsWith("Load level level02 Mode:Missions DifficultyNormal"));
        }
    }
}
