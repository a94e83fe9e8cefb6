/*
 * Store and purchase tests that drive the game like a user and check the results through the saved
 * prefs, the screen lines and the log. Each test builds on Menu, which starts a fresh run and
 * answers the consent and cross-promo dialogs first. Coins decodes the saved store document for
 * the balance, and Count checks that a purchase event was logged exactly the expected number of
 * times. Tests that restart pass the first run's DataPath to Menu so that the second run loads the
 * same saved data.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        // The menu as a user finds it: consent answered, the cross-promo ad at start closed.
        static Run Menu(string dataPath = null)
        {
            // The frames between commands let each dialog open or close before the next tap or
            // click, which finds its target by name.
            return Run.Start(dataPath).Do("frames 100", "click Accept", "frames 10", "tap CrossPromoClose", "frames 10");
        }

        // The coin balance in the saved store data (base64 JSON in the prefs).
        static int Coins(Run run)
        {
            // Reading run.Prefs issues a fresh prefs command, so each call sees the balance as
            // saved at that moment.
            string data;
            // A missing key means the store has saved nothing yet, which counts as a balance of 0.
            if (!run.Prefs.TryGetValue("Store/StoreData", out data)) return 0;
            string json = Encoding.UTF8.GetString(Convert.FromBase64String(data));
            // The pattern needs exactly one space after the colon; if nothing matches, the group
            // value is empty and int.Parse throws.
            return int.Parse(Regex.Match(json, "\"CurrencyCount\": (\\d+)").Groups[1].Value);
        }

        /// <summary>
        /// Only exact line matches count, so a purchase handled twice would give 2 and fail an
        /// Equal(1, …).
        /// </summary>
        static int Count(Run run, string line) { return run.Log.Count(l => l == line); }

        [Fact]
        public void RemoveAds_BoughtThroughTheStoreIsSavedTurnsAdsOffAndIsNotBoughtAgain()
        {
            Run run = Menu().Do("tap ShopButton", "frames 30", "tap BuyNoAds", "frames 5");
            Assert.Contains("box: Remove Ads", run.Screen);
            run.Do("click Yes", "frames 5", "click OK", "frames 10");
            Assert.Equal(1, Count(run, "HandlePluginManagerPurchaseInappSucesfullEvent iap_no_ads"));
            // The flag is read back from prefs, which shows it was saved and not only applied in
            // memory.
            Assert.Equal("1", run.Prefs["PM_BLOCK_ADS_AFTER_INAPP"]);

            run.Do("quit");
            // The second run starts on the first run's folder, so the earlier purchase is already
            // known and no confirmation box appears.
            Run again = Menu(run.DataPath).Do("tap ShopButton", "frames 30", "tap BuyNoAds", "frames 30");
            Assert.DoesNotContain("box: Remove Ads", again.Screen);
            Assert.Equal(0, Count(again, "HandlePluginManagerPurchaseInappSucesfullEvent iap_no_ads"));
        }

        [Fact]
        public void Coins_BuyACarWhenEnoughNothingWhenTooFewAndTheBalanceSurvivesARestart()
        {
            Run run = Menu().Do("tap ShopButton", "frames 30", "tap CoinsButton", "frames 30",
                "tap FreeCoinsButton", "frames 5", "tap FreeCoinsButton", "frames 5", "tap ShopCurrencyBack", "frames 30",
                "tap BuyCar1", "frames 30", "tap BuyWithCoins", "frames 30");
            // Two free-coin videos add 500 each, making 1000, and the car's 500 price leaves 500.
            Assert.Equal(500, Coins(run));
            Assert.Equal(1, Count(run, "HandlePluginManagerPurchaseInappSucesfullEvent iap_unlock_car_500"));
            Assert.True(run.Prefs.ContainsKey("LevelScores/Missions/Normal/Car1"));

            run.Do("quit");
            Run again = Menu(run.DataPath).Do("tap ShopButton", "frames 30", "tap BuyCar2", "frames 30", "tap BuyWithCoins", "frames 30");
            // With 500 left, the Car2 coin purchase goes through no payment: the balance stays
            // 500, the currency purchase menu opens instead, and Car2's missions are never
            // written.
            Assert.Equal(500, Coins(again));
            Assert.Contains("menu: CurrencyIAPMenu", again.Screen);
            Assert.False(again.Prefs.ContainsKey("LevelScores/Missions/Normal/Car2"));
        }

        [Fact]
        public void GarageUnlock_HintWhenTooFewVideoForCar9CoinsThroughTheUnlockMenu()
        {
            Run run = Menu().Do("tap GarageButton", "frames 30", "tap GarageListNext", "frames 30", "tap UnlockCar2InGarage", "frames 3");
            // With 0 coins, the unlock shows the shortage hint instead of opening the confirmation
            // menu.
            Assert.Contains("text: 金币不足", run.Screen);
            Assert.DoesNotContain("menu: CommonCurrencyEnoughMenu", run.Screen);

            run.Do("tap GarageListNext", "frames 30", "tap GarageListNext", "frames 30", "tap UnlockCar9InGarage", "frames 5");
            // Car9 is unlocked without coins, so every level entry starts with "1:" and the
            // balance stays 0.
            Assert.All(run.Prefs["LevelScores/Missions/Normal/Car9"].Split('|'), level => Assert.StartsWith("1:", level));
            Assert.Equal(0, Coins(run));

            run.Do("tap GarageBack", "frames 30", "tap ShopButton", "frames 30", "tap CoinsButton", "frames 30", "tap FreeCoinsButton", "frames 5",
                "tap FreeCoinsButton", "frames 5", "tap ShopCurrencyBack", "frames 30", "tap ShopBack", "frames 30",
                "tap GarageButton", "frames 30", "tap GarageListNext", "frames 30", "tap UnlockCar2InGarage", "frames 30");
            // Two free-coin videos give 1000, which covers the shown price of 800, so the
            // confirmation menu opens this time.
            Assert.Contains("menu: CommonCurrencyEnoughMenu", run.Screen);
            Assert.Contains("text: 800", run.Screen);
            run.Do("tap UnlockCarButton", "frames 30");
            // 1000 − 800 = 200.
            Assert.Equal(200, Coins(run));
            Assert.DoesNotContain("menu: CommonCurrencyEnoughMenu", run.Screen);
            Assert.Equal("1", run.Prefs["Garage/CurrentVehicleType"]);
        }

        [Fact]
        public void EndScreenUnlock_TooFewOpensTheCoinPackOfferThenTheUnlockBuysTheNextCar()
        {
            // The press and release timings drive the first level to its end screen before the
            // unlock button is tapped.
            Run run = Menu().Do("tap PlayButton", "frames 15", "tap level01", "frames 40",
                "press ThrottleLever/Top", "frames 150", "release", "press ThrottleLever/Bottom", "frames 72", "release", "press ThrottleLever", "release",
                "frames 210",
                "tap UnlockNextCarButton", "frames 30");
            Assert.Contains("menu: EndScreenCurrencyNotEnoughMenu", run.Screen);
            Assert.Contains("text: 800", run.Screen);
            run.Do("tap BuyCoinsPackButton", "frames 5", "click OK", "frames 30");
            // The run starts at 0 coins, so after the coin pack the balance equals the pack's
            // 3000.
            Assert.Equal(3000, Coins(run));
            Assert.Contains("menu: EndScreenCurrencyEnoughMenu", run.Screen);
            run.Do("tap UnlockCarButton", "frames 30");
            // 3000 − 800 = 2200, and the event logs the 800 price in its id.
            Assert.Equal(2200, Coins(run));
            Assert.Equal(1, Count(run, "HandlePluginManagerPurchaseInappSucesfullEvent iap_unlock_car_800"));
            Assert.Equal("1", run.Prefs["Garage/CurrentVehicleType"]);
        }

        [Fact]
        public void Restore_ReportsSuccessAndTheBoughtItemStaysBought()
        {
            Run run = Menu().Do("tap ShopButton", "frames 30", "tap BuyNoAds", "frames 5", "click Yes", "frames 5", "click OK", "frames 10",
                "tap RestorePurchases", "frames 5");
            Assert.Contains("box: Restore Successful", run.Screen);
            // The dim texture shows that a modal box covers the shop while the restore message is
            // open.
            Assert.Contains("texture: Dimm", run.Screen);
            run.Do("click OK", "frames 5", "tap BuyNoAds", "frames 30");
            Assert.DoesNotContain("texture: Dimm", run.Screen);
            Assert.DoesNotContain("box: Remove Ads", run.Screen);
        }

        [Fact]
        public void FreeCoins_PayFiveHundredWhenTheBridgeReportsTheVideoWatched()
        {
            Run run = Menu().Do("tap ShopButton", "frames 30", "tap CoinsButton", "frames 30", "tap FreeCoinsButton");
            // The balance is read before any frames pass, so the bridge has registered the
            // callback but the reward is not yet paid.
            Assert.Equal(0, Coins(run));
            Assert.Contains(run.Bridge, c => c.Contains("setVideoCompleteCallback(UnityCallSDK, WatchVideoFinish, rewardId)"));
            run.Do("frames 2");
            // The log line shows that the bridge's callback ran during these two frames, and only
            // after that does the balance reach 500.
            Assert.Contains("killer--UnityCallSDK--WatchVideoFinish", run.Log);
            Assert.Equal(500, Coins(run));
        }

        [Fact]
        public void DeluxeGiftPack_AfterTheVideoAndThePurchaseUnlocksEveryLevel()
        {
            Run run = Menu().Do("tap ShopButton", "frames 30", "tap GiftPackButton", "frames 5", "click Get it", "frames 5");
            Assert.Contains("box: Would you like to unlock the Deluxe Pack?", run.Screen);
            run.Do("click Yes", "frames 5", "click OK", "frames 10");
            Assert.Equal(1, Count(run, "HandlePluginManagerPurchaseInappSucesfullEvent iap_deluxe"));
            Assert.All(run.Prefs["LevelScores/Missions/Kids/KenworthW900"].Split('|'), level => Assert.StartsWith("1:", level));
        }

        [Fact]
        public void CloudInfo_OpensOnceWhenCoinsAreFirstSpent()
        {
            Run run = Menu().Do("tap ShopButton", "frames 30", "tap CoinsButton", "frames 30", "tap FreeCoinsButton", "frames 5",
                "tap ShopCurrencyBack", "frames 30");
            // Earning coins alone does not open the info menu; it opens only when coins are first
            // spent.
            Assert.DoesNotContain("menu: CloudInfo", run.Screen);
            run.Do("tap BuyCar1", "frames 30", "tap BuyWithCoins", "frames 30");
            Assert.Contains("menu: CloudInfo", run.Screen);
            Assert.Equal("1", run.Prefs["WasCloudInfoDisplayed"]);
        }
    }
}
