/*
 * Builds the ad side of the scene in code. AdPrefabs pairs each plugin-manager resource path with
 * a builder that dresses a given root object. AdMenuObjects and AdGameObjects place icon spots and
 * video-ad popups directly, and AdScreen reports what the overlays show. Each builder assigns
 * freshly made children into its components' fields right after adding them, so every component
 * receives the object tree it reads. AdLayer ties the house-ads camera's culling mask, the
 * touchable parts and AdScreen's filter together. The house-ads overlay is sized from the screen
 * at build time, while icon places use the 1280 by 720 GUI space.
 */
using System.Collections.Generic;
using PM.MoreGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>The ad objects: the plugin manager's overlay prefabs (house ads, cross-promo, interactive icons, more games), icon places on menus, video menus.</summary>
    public static partial class Scenes
    {
        // The plugin manager's overlays sit on layer 31, the only layer its touch raycasts look at.
        const int AdLayer = 31;

        static partial void AdPrefabs()
        {
            Host.AddPrefab("PluginManager/ValvitixBannerAll", ValvitixBannerAll);
            Host.AddPrefab("PluginManager/CrossPromo/CrossPromo", CrossPromoOverlay);
            Host.AddPrefab("PluginManager/InteractiveIcons/InteractiveIcon", InteractiveIconObject);
            // The landscape and portrait canvases share one builder, as do the two app tiles.
            // MoreGamesCanvas picks its orientation from the root's name, so the landscape path
            // must keep its ending.
            Host.AddPrefab("PluginManager/ValvitixMoreGames/ValvitixMoreGamesCanvasLandscape", MoreGamesCanvas);
            Host.AddPrefab("PluginManager/ValvitixMoreGames/ValvitixMoreGamesCanvasPortrait", MoreGamesCanvas);
            Host.AddPrefab("PluginManager/ValvitixMoreGames/AppLandscape", MoreGamesApp);
            Host.AddPrefab("PluginManager/ValvitixMoreGames/AppPortrait", MoreGamesApp);
            // AdScreen is an iterator, so the scan runs each time the provider is enumerated, not
            // once here.
            Host.ScreenProviders.Add(AdScreen);
        }

        /// <summary>
        /// SetParent with worldPositionStays false keeps the child's local values, so the
        /// localPosition set next is measured in the parent's frame.
        /// </summary>
        static GameObject AdPart(string name, Transform parent, Vector3 localPosition)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        // A touchable overlay part: a box of the given size on layer 31 with a renderer for its picture.
        static GameObject AdTouchable(string name, Transform parent, Vector3 localPosition, Vector3 size)
        {
            GameObject go = AdPart(name, parent, localPosition);
            // The layer is set before the caller adds its overlay scripts, so every touchable part
            // falls within the house-ads camera's mask and AdScreen's filter.
            go.layer = AdLayer;
            go.AddComponent<BoxCollider>().size = size;
            go.AddComponent<MeshRenderer>();
            return go;
        }

        // The house ads' overlay, with the plugin manager's overlay camera "ValvitixCamera" (one world unit a pixel, looking at the screen's middle).
        static void ValvitixBannerAll(GameObject root)
        {
            // The camera sits at the screen's centre in pixels, for example (640, 360, -100) on a
            // 1280 by 720 screen. Its children at local z 10 to 20 lie in front of it along its
            // view.
            GameObject cameraObject = AdPart("ValvitixCamera", root.transform, new Vector3(Screen.width / 2f, Screen.height / 2f, -100f));
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = Screen.height / 2f;
            // Clearing only depth keeps the game image underneath. Depth 100 draws after cameras
            // of lower depth, and the mask 1 << 31 limits the view to AdLayer objects.
            camera.clearFlags = CameraClearFlags.Depth;
            camera.depth = 100f;
            camera.cullingMask = 1 << AdLayer;
            cameraObject.AddComponent<ValvitixCameraScript>();
            ValvitixBanner banner = cameraObject.AddComponent<ValvitixBanner>();
            banner.ValvitixCamera = camera;
            Transform t = cameraObject.transform;
            // Local z sets the stacking this camera sees: the screen at 20 is farthest, then the
            // lights at 15, then the banners at 10, with the close button one unit in front of its
            // banner.
            banner.ValvitixScreen = AdPart("ValvitixScreen", t, new Vector3(0f, 0f, 20f));
            banner.ValvitixScreen.AddComponent<MeshRenderer>();
            banner.ValvitixFullScreenBanner = AdTouchable("FullScreenBanner", t, new Vector3(0f, 0f, 10f), new Vector3(Screen.width, Screen.height, 1f));
            // As a child of the full-screen banner, the close button shows and hides with it. Its
            // centre sits 40 pixels in from the top-right corner, for example (600, 320) on 1280
            // by 720, with a 60 by 60 touch box.
            banner.ValvitixCloseButton = AdTouchable("CloseButton", banner.ValvitixFullScreenBanner.transform, new Vector3(Screen.width / 2f - 40f, Screen.height / 2f - 40f, -1f), new Vector3(60f, 60f, 1f));
            banner.ValvitixSmallBanner = AdPart("SmallBanner", t, new Vector3(0f, 0f, 10f));
            // Both top-left markers sit at the screen's top-left corner in the camera's frame, for
            // example (-640, 360). Only the small-banner marker is touchable, with a one-unit box.
            banner.ValvitixSmallBannerTopLeftPoint = AdTouchable("SmallBannerTopLeftPoint", t, new Vector3(-Screen.width / 2f, Screen.height / 2f, 10f), Vector3.one);
            banner.TopLeftPoint = AdPart("TopLeftPoint", t, new Vector3(-Screen.width / 2f, Screen.height / 2f, 10f));
            banner.Lights = AdPart("Lights", t, new Vector3(0f, 0f, 15f));
            banner.Lights.AddComponent<MeshRenderer>();
        }

        // The cross-promo overlay: the creative, its red cross in front and the dimmed background behind.
        static void CrossPromoOverlay(GameObject root)
        {
            PMCrossPromoObject overlay = root.AddComponent<PMCrossPromoObject>();
            // All three parts get one-unit boxes. Their z offsets stack them with the close part
            // at -1 nearest, the creative at 0 and the dimness at +1 farthest, and each observer
            // goes to the overlay's matching field.
            overlay.getItCollider = AdTouchable("CrossPromoCreative", root.transform, Vector3.zero, Vector3.one).AddComponent<ObserverColliderPMGUI>();
            overlay.closeCollider = AdTouchable("CrossPromoClose", root.transform, new Vector3(0f, 0f, -1f), Vector3.one).AddComponent<ObserverColliderPMGUI>();
            overlay.dimnessCollider = AdTouchable("CrossPromoDimness", root.transform, new Vector3(0f, 0f, 1f), Vector3.one).AddComponent<ObserverColliderPMGUI>();
            // Reading renderer.material gives this renderer its own material instance, so the 80
            // percent opaque black tint stays on the dimness part.
            overlay.dimnessCollider.GetComponent<MeshRenderer>().material.color = new Color(0f, 0f, 0f, 0.8f);
        }

        // One interactive icon: a 128-pixel picture that scales in from nothing.
        static void InteractiveIconObject(GameObject root)
        {
            root.layer = AdLayer;
            GameObjectAnimationPMGUI animation = root.AddComponent<GameObjectAnimationPMGUI>();
            animation.animationTime = 0.35f;
            // Scale runs x and y from 0 to 1 over 0.35 seconds while z holds at 1.
            animation.animationData = new[] { new AnimationDataPMGUI { animationType = AnimationData.AnimationType.Scale, scaleFrom = new Vector3(0f, 0f, 1f), scaleTo = Vector3.one } };
            PMInteractiveIconController controller = root.AddComponent<PMInteractiveIconController>();
            // The 128 by 128 touch box matches the 128-unit bounds that AdIconPlace gives each
            // icon place.
            controller.colliderPMGUI = AdTouchable("InteractiveIconTexture", root.transform, Vector3.zero, new Vector3(128f, 128f, 1f)).AddComponent<ObserverColliderPMGUI>();
        }

        /// <summary>
        /// The added RectTransform replaces the plain Transform. With its default middle anchors,
        /// sizeDelta equals the rectangle's size, for example 240 by 270 for an app tile.
        /// </summary>
        static RectTransform AdRect(string name, Transform parent, Vector2 size)
        {
            var go = new GameObject(name);
            RectTransform rect = go.AddComponent<RectTransform>();
            rect.SetParent(parent, false);
            rect.sizeDelta = size;
            return rect;
        }

        // The more-games window: dimmer, banner on top, the apps' list below, an exit button.
        static void MoreGamesCanvas(GameObject root)
        {
            // Any name not ending in Landscape gives portrait, 720 by 1280. The banner then takes
            // a third of the height (240 or about 426.7) and the scroll view takes half (360 or
            // 640).
            bool landscape = root.name.EndsWith("Landscape");
            Vector2 screen = landscape ? new Vector2(1280f, 720f) : new Vector2(720f, 1280f);
            root.AddComponent<RectTransform>().sizeDelta = screen;
            Canvas canvas = root.AddComponent<Canvas>();
            // The canvas and the EventSystem start off, so the window neither draws nor takes UI
            // input until both are turned on.
            canvas.enabled = false;
            ValvitixMoreGamesWindowManager window = root.AddComponent<ValvitixMoreGamesWindowManager>();
            window.AMMoreGamecCanvas = canvas;
            window.Dimmer = AdRect("Dimmer", root.transform, screen).gameObject.AddComponent<Image>();
            window.EventSystem = AdPart("EventSystem", root.transform, Vector3.zero).AddComponent<EventSystem>();
            window.EventSystem.gameObject.SetActive(false);
            window.MoreGamesParent = AdRect("MoreGamesParent", root.transform, screen);
            // The banner holder is screen-wide but zero high, and the banner is nested under it.
            // window.banner is the AppBanner on that nested rectangle, not on the holder.
            RectTransform bannerHolder = AdRect("BannerHolder", window.MoreGamesParent, new Vector2(screen.x, 0f));
            bannerHolder.gameObject.AddComponent<LayoutElement>();
            RectTransform banner = AdRect("MoreGamesBanner", bannerHolder, new Vector2(screen.x, screen.y / 3f));
            AdRect("Banner", banner, new Vector2(screen.x, screen.y / 3f));
            window.banner = banner.gameObject.AddComponent<AppBanner>();
            RectTransform scrollView = AdRect("ScrollView", window.MoreGamesParent, new Vector2(screen.x, screen.y / 2f));
            window.ScrollView = scrollView.gameObject.AddComponent<ScrollRect>();
            window.ScrollViewLayout = scrollView.gameObject.AddComponent<LayoutElement>();
            window.MoreGamesListTransform = AdRect("MoreGamesList", scrollView, new Vector2(screen.x, screen.y / 2f));
            RectTransform exit = AdRect("MoreGamesExit", root.transform, new Vector2(80f, 80f));
            // The exit button is a child of the root, outside MoreGamesParent. The fully qualified
            // type keeps it apart from the game's own Button, which has a ButtonAnimationType.
            exit.gameObject.AddComponent<UnityEngine.UI.Button>();
            window.exitButton = exit.gameObject;
        }

        // One app of the more-games list: its picture, title and price, a frame with the installed / not installed marks and ten stars (empty 0-4, filled 5-9).
        static void MoreGamesApp(GameObject root)
        {
            root.AddComponent<RectTransform>().sizeDelta = new Vector2(240f, 270f);
            RectTransform frame = AdRect("Frame", root.transform, new Vector2(240f, 270f));
            AdRect("HasApp", frame, new Vector2(240f, 40f));
            AdRect("DontHaveApp", frame, new Vector2(240f, 40f));
            RectTransform stars = AdRect("Stars", frame, new Vector2(200f, 40f));
            // The ten stars get no positions here, so all of them start at the Stars box's centre
            // and differ only by their names Star0 to Star9.
            for (int i = 0; i < 10; i++) AdRect("Star" + i, stars, new Vector2(40f, 40f)).gameObject.AddComponent<Image>();
            AppIcon app = root.AddComponent<AppIcon>();
            app.icon = AdRect("Icon", frame, new Vector2(200f, 200f)).gameObject.AddComponent<RawImage>();
            app.appName = AdRect("Title", frame, new Vector2(240f, 30f)).gameObject.AddComponent<Text>();
            app.price = AdRect("Price", frame, new Vector2(240f, 30f)).gameObject.AddComponent<Text>();
        }

        // Icon places on the menus the advert icon manager follows (an icon 128 pixels high at the GUI camera's scale).
        static partial void AdMenuObjects()
        {
            // The two play-menu places mirror each other across the 1280-wide screen, 110 from the
            // left edge and 110 from the right (1170). y 600 is near the top and y 110 near the
            // bottom.
            AdIconPlace("IconPlacePlayLeft", IconPlacementVariant.MenuScenePlayMenu, 110f, 600f);
            AdIconPlace("IconPlacePlayRight", IconPlacementVariant.MenuScenePlayMenu, 1170f, 600f);
            AdIconPlace("IconPlaceLevels", IconPlacementVariant.CommonSceneLevelsMenu, 1170f, 110f);
            AdIconPlace("IconPlaceGarage", IconPlacementVariant.MenuSceneGarageMenu, 1170f, 110f);
        }

        // The free-drive auto advert with its countdown popup, the crash and out-of-time video menus, an icon place on the end screen.
        static partial void AdGameObjects()
        {
            MenuWindow popup = MenuWindowObject("AutoAdPopup", MenuWindowType.PopupWindow);
            SpriteText("AutoAdTitle", popup.transform, 0f, 60f, "VIDEO AD IN");
            // The countdown text starts empty, and its Label is handed to the auto advert as
            // timeUntilAdLabel.
            Label countdown = SpriteText("AutoAdCountdown", popup.transform, 0f, 0f, "").gameObject.AddComponent<Label>();
            AutoAdvertMenu autoAdvert = new GameObject("AutoAdvertMenu").AddComponent<AutoAdvertMenu>();
            autoAdvert.removeAdsIAP = IAP.IAPItemID.iap_no_ads;
            autoAdvert.enabledGameModes = new[] { GameMode.Sandbox };
            autoAdvert.videoAdVariant = VideoAdRequest.VideoAdVariant.FREE_ROAM_AUTO_AD;
            autoAdvert.timeUntilAdLabel = countdown;

            foreach (string name in new[] { "CrashVideoAdMenu", "ContinueVideoAdMenu" })
            {
                MenuWindow videoMenu = MenuWindowObject(name, MenuWindowType.PopupWindow);
                SpriteText("VideoOffer", videoMenu.transform, 0f, 0f, "WATCH A VIDEO TO CONTINUE");
                videoMenu.gameObject.AddComponent<RegisterVideoAdMenuWindow>().videoAdVariant = VideoAdRequest.VideoAdVariant.CRASH;
            }

            AdIconPlace("IconPlaceEndGame", IconPlacementVariant.GameSceneEndGameMenu, 1170f, 600f);
        }

        /// <summary>
        /// The place has no parent, so its position is in GUI space. For (1170, 110), the 128 by
        /// 128 bounds centred there cover x 1106 to 1234 and y 46 to 174.
        /// </summary>
        static void AdIconPlace(string name, IconPlacementVariant variant, float x, float y)
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, y, 0f);
            go.AddComponent<DrawBounds>().bounds = new Bounds(Vector3.zero, new Vector3(128f, 128f, 1f));
            go.AddComponent<AdvertIconPlacement>().iconVariant = variant;
        }

        // What `screen` shows of the plugin manager's overlays: each shown picture on layer 31 with its texture's size.
        static IEnumerable<string> AdScreen()
        {
            // Each pass scans every active renderer. Disabled renderers and those scaled to zero
            // width or height are skipped, so an interactive icon still at the start of its
            // scale-in from 0 is not listed.
            foreach (Renderer renderer in Object.FindObjectsOfType<Renderer>())
            {
                Vector3 scale = renderer.transform.lossyScale;
                if (renderer.gameObject.layer != AdLayer || !renderer.enabled || scale.x == 0f || scale.y == 0f) continue;
                // Reading sharedMaterial creates no instance. With no material or texture the size
                // is left off, giving lines such as "ad: CloseButton" or "ad: FullScreenBanner
                // 1024x512".
                Texture texture = renderer.sharedMaterial != null ? renderer.sharedMaterial.mainTexture : null;
                yield return "ad: " + renderer.name + (texture != null ? " " + texture.width + "x" + texture.height : "");
            }
        }
    }
}
