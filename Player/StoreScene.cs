using System;
using IAP;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The store's objects. Menu scene: the in-app shop "Shop" (opened from the main menu), the coin shop "Shop_Currency",
    /// the buy-with-coins popup of one item "CurrencyIAPMenu", the car-unlock menus the garage opens (CurrencyMenus), the
    /// cloud-save popup "CloudInfo" and the deluxe gift pack (uGUI, over the menus). Game scene: the end screen's
    /// car-unlock menus and its unlock and double-coins buttons. Buttons that need a purchase carry their condition
    /// (IAPCondition, CurrencyIAPCondition, CurrencyOnlyCondition) on a ConditionalButton, as the code's inspector has them.
    /// </summary>
    public static partial class Scenes
    {
        static partial void StoreMenus() { Store.Menu(); }
        static partial void StoreGameObjects() { Store.Game(); }

        static class Store
        {
            static readonly (string name, IAPItemID item, string coins)[] Packs =
            {
                ("1Button_3K_Pack", IAPItemID.iap_currency_pack_3k, "3000"),
                ("2Button_10K_Pack", IAPItemID.iap_currency_pack_10k, "10000"),
                ("3Button_25K_Pack", IAPItemID.iap_currency_pack_25k, "25000"),
                ("4Button_55K_Pack", IAPItemID.iap_currency_pack_55k, "55000"),
                ("5Button_100K_Pack", IAPItemID.iap_currency_pack_100k, "100000"),
                ("6Button_300K_Pack", IAPItemID.iap_currency_pack_300k, "300000"),
            };

            internal static void Menu()
            {
                // The main menu's way in (the edition hides the old coin-shop button there).
                GameObject play = GameObject.Find("Play");
                if (play != null) Open("ShopButton", play.transform, -400f, 40f, "Shop", "Shop");

                GameObject package = GiftPack();
                ShopWindow(package);
                CoinShopWindow();
                CurrencyIAPWindow();
                CurrencyMenusObject(CurrencyMenus.CommonEnoughCurrencyMenuName, CurrencyMenus.CommonNotEnoughCurrencyMenuName);
                CloudInfo();
            }

            internal static void Game()
            {
                CurrencyMenusObject(CurrencyMenus.EndScreenEnoughCurrencyMenuName, CurrencyMenus.EndScreenNotEnoughCurrencyMenuName);
                GameObject successButtons = GameObject.Find("SuccessButtons");
                if (successButtons == null) return;
                // The end screen offers the next car to unlock, and the coins of the run doubled after a video.
                Transform buttons = successButtons.transform;
                MenuButton<Button>("UnlockNextCarButton", buttons, 0f, -170f, "Unlock next car").gameObject.AddComponent<OpenCurrencyEndScreenMenu>();
                var reward = new GameObject("CurrencyReward");
                reward.transform.SetParent(buttons, false);
                Button doubleButton = MenuButton<Button>("DoubleCoinsButton", buttons, -350f, -170f, "Double coins");
                var doubleCoins = doubleButton.gameObject.AddComponent<DoubleCoins>();
                doubleCoins.endScreen = reward.AddComponent<ShowCurrencyRewardAtEndScreen>();
                doubleCoins.doubleBtn = doubleButton.gameObject;
            }

            // ---- Menu scene ----

            // In-app items: each buy button is fulfilled by its IAPCondition (the store's purchase, or a video first
            // for the items the condition sends through one); restore, the gift pack and the coin shop.
            static void ShopWindow(GameObject package)
            {
                Transform shop = MenuWindowObject("Shop").transform;
                SpriteText("Title", shop, 0f, 300f, "Shop");
                BuyButton("BuyNoAds", shop, -300f, 180f, "Remove ads", IAPItemID.iap_no_ads);
                BuyButton("BuyUnlimitedChances", shop, 0f, 180f, "Unlimited chances", IAPItemID.iap_unlimited_chances);
                BuyButton("BuyDeluxe", shop, 300f, 180f, "Deluxe", IAPItemID.iap_deluxe);
                BuyButton("BuyCar1", shop, -300f, 80f, "Unlock car 1", IAPItemID.iap_unlock_car_500);
                BuyButton("BuyCar2", shop, 0f, 80f, "Unlock car 2", IAPItemID.iap_unlock_car_800);
                BuyButton("BuyAllCars", shop, 300f, 80f, "Unlock all cars", IAPItemID.iap_unlock_all_cars);
                BuyButton("BuyUnlimitedRewindAds", shop, 0f, -140f, "Unlimited rewind", IAPItemID.iap_unlimited_ads);
                MenuButton<Button>("RestorePurchases", shop, 300f, -40f, "Restore").gameObject.AddComponent<RestorePurchaseCommand>();
                OpenMenuCommand gift = Open("GiftPackButton", shop, -300f, -40f, "Gift pack", "Package");
                gift.package = package;
                Open("CoinsButton", shop, 0f, -40f, "Coins", "Shop_Currency");
                MenuButton<Button>("ShopBack", shop, -500f, -300f, "Back", 150f).gameObject.AddComponent<MenuBackCommand>();
            }

            // The coin packs at the names the edition's relabelling looks for (it shows only the 25K pack, as a
            // free 500), free coins for a video, and the offer wall.
            static void CoinShopWindow()
            {
                Transform window = MenuWindowObject("Shop_Currency").transform;
                SpriteText("Title", window, 0f, 300f, "Coins");
                var buttons = new GameObject("Buttons") { layer = window.gameObject.layer };
                buttons.transform.SetParent(window, false);
                for (int i = 0; i < Packs.Length; i++)
                {
                    ConditionalButton pack = BuyButton(Packs[i].name, buttons.transform, -375f + 150f * i, 150f, null, Packs[i].item, 140f, 120f);
                    var graphics = new GameObject("Graphics") { layer = pack.gameObject.layer };
                    graphics.transform.SetParent(pack.transform, false);
                    SpriteText("Txt_COIN", graphics.transform, 0f, 30f, Packs[i].coins);
                    var buy = new GameObject("Buy") { layer = pack.gameObject.layer };
                    buy.transform.SetParent(graphics.transform, false);
                    buy.transform.localPosition = new Vector3(0f, -30f, 0f);
                    SpriteText("Txt", buy.transform, 0f, 0f, "Buy");
                }
                MenuButton<Button>("FreeCoinsButton", window, -200f, -50f, "Free coins").gameObject.AddComponent<FreeCions>();
                MenuButton<Button>("OfferWallButton", window, 200f, -50f, "Earn coins").gameObject.AddComponent<OpenOfferWall>();
                MenuButton<Button>("ShopCurrencyBack", window, -500f, -300f, "Back", 150f).gameObject.AddComponent<MenuBackCommand>();
            }

            // One item's price in coins, bought with coins or with money; a purchase closes it.
            static void CurrencyIAPWindow()
            {
                MenuWindow window = MenuWindowObject("CurrencyIAPMenu", MenuWindowType.PopupWindow);
                Transform t = window.transform;
                var menu = window.gameObject.AddComponent<CurrencyIAPMenu>();
                menu.iapName = SpriteText("IAPName", t, 0f, 200f, "").gameObject.AddComponent<Label>();
                menu.iapCurrencyCost = CostLabel(SpriteText("IAPCost", t, 0f, 100f, ""));
                ConditionalButton coins = Conditional("BuyWithCoins", t, -200f, -50f, "Buy with coins");
                menu.currencyIAPCondition = coins.gameObject.AddComponent<CurrencyIAPCondition>();
                coins.gameObject.AddComponent<CloseMenuCommand>().menu = window;
                ConditionalButton money = Conditional("BuyWithMoney", t, 200f, -50f, "Buy");
                menu.iapCondition = money.gameObject.AddComponent<IAPCondition>();
                money.gameObject.AddComponent<CloseMenuCommand>().menu = window;
                MenuButton<Button>("CurrencyIAPClose", t, 0f, -200f, "Close").gameObject.AddComponent<CloseMenuCommand>().menu = window;
            }

            // A car's unlock menus (the garage's in the menu scene, the end screen's in the game scene): the car's price
            // with its unlock button, or the coin pack that covers it. CurrencyMenus finds the close buttons under it.
            static void CurrencyMenusObject(string enoughName, string notEnoughName)
            {
                MenuWindow enough = MenuWindowObject(enoughName, MenuWindowType.PopupWindow);
                MenuWindow notEnough = MenuWindowObject(notEnoughName, MenuWindowType.PopupWindow);
                Transform menus = enough.transform.parent;
                var holder = new GameObject("CurrencyMenus") { layer = menus.gameObject.layer };
                holder.transform.SetParent(menus, false);
                enough.transform.SetParent(holder.transform, false);
                notEnough.transform.SetParent(holder.transform, false);
                var currencyMenus = holder.AddComponent<CurrencyMenus>();
                currencyMenus.EnoughCurrencyMenu = enough;
                currencyMenus.NotEnoughCurrencyMenu = notEnough;
                Transform e = enough.transform, n = notEnough.transform;

                SpriteText("UnlockCarTitle", e, 0f, 250f, "Unlock this car");
                var images = new GameObject("CarImages") { layer = enough.gameObject.layer };
                images.transform.SetParent(e, false);
                foreach (VehicleType vehicle in Enum.GetValues(typeof(VehicleType)))
                    SpriteText(vehicle.ToString(), images.transform, 0f, 150f, vehicle.ToString()).gameObject.SetActive(false);
                currencyMenus.imagesParent = images.transform;
                currencyMenus.unlockCarDisplayIAPCurrencyCount = CostLabel(SpriteText("UnlockCarCost", e, 0f, 80f, ""));
                currencyMenus.unlockCarCurrencyCondition = Conditional("UnlockCarButton", e, 0f, -50f, "Unlock").gameObject.AddComponent<CurrencyOnlyCondition>();
                MenuButton<Button>(enoughName + "Close", e, 0f, -200f, "Close").gameObject.AddComponent<CloseMenuCommand>().menu = enough;

                SpriteText("NotEnoughTitle", n, 0f, 250f, "Not enough coins");
                currencyMenus.notEnoughCurrencyIAPCurrencyCount = CostLabel(SpriteText("NotEnoughCost", n, 0f, 150f, ""));
                currencyMenus.buyCoinsPackIAPCondition = Conditional("BuyCoinsPackButton", n, 0f, -50f, "Buy coins").gameObject.AddComponent<IAPCondition>();
                MenuButton<Button>(notEnoughName + "Close", n, 0f, -200f, "Close").gameObject.AddComponent<CloseMenuCommand>().menu = notEnough;

                // Armed by the video unlocks.
                holder.AddComponent<UlockAds>();
            }

            // Told once that the coins are saved in the cloud, when the first coins are spent.
            static void CloudInfo()
            {
                MenuWindow window = MenuWindowObject("CloudInfo", MenuWindowType.PopupWindow);
                SpriteText("CloudText", window.transform, 0f, 50f, "Your coins are kept in your cloud save.");
                MenuButton<Button>("CloudInfoClose", window.transform, 0f, -150f, "OK").gameObject.AddComponent<CloseMenuCommand>().menu = window;
                new GameObject("CloudPopup").AddComponent<OpenCloudPopupAfterFirstPurchase>();
            }

            // The deluxe gift pack: a uGUI panel over the menus (the menus' buttons wait while it is shown), opened
            // by OpenMenuCommand "Package"; its buy button asks for a video, then buys the deluxe pack.
            static GameObject GiftPack()
            {
                GameObject canvas = GameObject.Find("Canvas");
                var holder = new GameObject("Package", typeof(RectTransform));
                holder.transform.SetParent(canvas.transform, false);
                var gift = holder.AddComponent<Package>();
                gift.packageBtn = new GameObject("PackageBadge", typeof(RectTransform));
                gift.packageBtn.transform.SetParent(holder.transform, false);
                gift.package = new GameObject("PackagePanel", typeof(RectTransform));
                gift.package.transform.SetParent(holder.transform, false);
                MUiText("PackageText", gift.package.transform, "Deluxe pack: all modes, all levels, all cars");
                MUiButton("BuyPackage", gift.package.transform, "Get it").onClick.AddListener(gift.Buy);
                MUiButton("ClosePackage", gift.package.transform, "No, thanks").onClick.AddListener(gift.Closed);
                gift.package.SetActive(false);
                return gift.package;
            }

            static ConditionalButton BuyButton(string name, Transform parent, float x, float y, string label, IAPItemID item, float width = 220f, float height = 60f)
            {
                ConditionalButton button = Conditional(name, parent, x, y, label, width, height);
                var condition = button.gameObject.AddComponent<IAPCondition>();
                condition.itemID = item;
                condition.informIfAlreadyPurchuased = true;
                return button;
            }

            static ConditionalButton Conditional(string name, Transform parent, float x, float y, string label, float width = 220f, float height = 60f)
            {
                var button = MenuButton<ConditionalButton>(name, parent, x, y, label, width, height);
                button.conditionFullfiledAction = ConditionalButton.ConditionFullfiledAction.Immediate;
                return button;
            }

            static OpenMenuCommand Open(string name, Transform parent, float x, float y, string label, string menuName)
            {
                var open = MenuButton<Button>(name, parent, x, y, label).gameObject.AddComponent<OpenMenuCommand>();
                open.menuName = menuName;
                return open;
            }

            static DisplayIAPCurrencyCost CostLabel(exSpriteFont font)
            {
                var cost = font.gameObject.AddComponent<DisplayIAPCurrencyCost>();
                cost.label = font.gameObject.AddComponent<Label>();
                return cost;
            }
        }
    }
}
