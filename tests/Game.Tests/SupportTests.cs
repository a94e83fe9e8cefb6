using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Game.Tests
{
    // Audio, tweens, A/B variants, data managers, input profiles, graphics helpers, state controls, debug helpers.
    public class SupportTests
    {
        // The menu after the start, the first cross-promo ad closed.
        static Run Menu(string dataPath = null)
        {
            return Run.Start(dataPath).Do("frames 60", "tap CrossPromoClose", "frames 2");
        }

        // The first level, driving not started yet.
        static Run Level()
        {
            return Menu().Do("tap PlayButton", "frames 20", "tap level01", "frames 150");
        }

        // ---- What the host holds that the printouts don't show: played sounds, a component's state, the engine's settings ----

        static Type Host(Run run)
        {
            return (Type)typeof(Run).GetField("host", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run);
        }

        internal static List<string> Played(Run run)
        {
            return (List<string>)Host(run).GetField("PlayedSounds").GetValue(null);
        }

        static object Component(Run run, string objectName, string type)
        {
            object go = Host(run).GetMethod("Named").Invoke(null, new object[] { objectName });
            return go.GetType().GetMethod("GetComponent", new[] { typeof(string) }).Invoke(go, new object[] { type });
        }

        // A member path on an object ("clip.name"), public or not.
        static object Get(object o, string path)
        {
            foreach (string member in path.Split('.'))
            {
                Type t = o.GetType();
                const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
                PropertyInfo p = null;
                FieldInfo f = null;
                for (Type s = t; s != null && p == null && f == null; s = s.BaseType)
                {
                    p = s.GetProperty(member, all | BindingFlags.DeclaredOnly);
                    f = p == null ? s.GetField(member, all | BindingFlags.DeclaredOnly) : null;
                }
                o = p != null ? p.GetValue(o) : f.GetValue(o);
            }
            return o;
        }

        // A static property (or a method without arguments) of the engine.
        static object Engine(Run run, string type, string member)
        {
            Type t = Host(run).Assembly.GetType("UnityEngine." + type);
            PropertyInfo p = t.GetProperty(member);
            return p != null ? p.GetValue(null) : t.GetMethod(member, Type.EmptyTypes).Invoke(null, null);
        }

        static object Source(Run run, int index)
        {
            return ((IList)Get(Component(run, "AudioManager", "AudioManager"), "sources"))[index];
        }

        // Runs frames until the condition holds (at most a minute of game time).
        static void Until(Run run, Func<bool> condition)
        {
            for (int i = 0; i < 360 && !condition(); i++) run.Do("frames 5");
            Assert.True(condition());
        }

        static string StoreDocument(Run run)
        {
            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(run.Prefs["Store/StoreData"]));
        }

        // The menu's music loops on the first source; a button's sound is loaded once and played from the cache; the sound
        // switch turned off silences the effects, also after a new start.
        [Fact]
        public void Audio_MenuMusic_EffectsFromCache_SoundSwitchSilences()
        {
            Run run = Menu();
            Assert.Equal("menu", Get(Source(run, 0), "clip.name"));
            Assert.True((bool)Get(Source(run, 0), "isPlaying") && (bool)Get(Source(run, 0), "loop"));
            run.Do("tap CoinsButtonVariants", "frames 20", "tap ShopCurrencyBack", "frames 20", "tap CoinsButtonVariants", "frames 20");
            Assert.Equal(2, Played(run).Count(s => s == "button"));
            Assert.Single((IDictionary)Get(Component(run, "AudioManager", "AudioManager"), "resources"));

            run.Do("tap ShopCurrencyBack", "frames 20", "tap SettingsButton", "frames 20", "tap SoundSwitch", "frames 5", "tap SettingsBack", "frames 20");
            Assert.Equal(0f, (float)Engine(run, "AudioListener", "volume"));
            run.Do("tap CoinsButtonVariants", "frames 20");
            Assert.Equal(2, Played(run).Count(s => s == "button"));

            Run again = Menu(run.DataPath).Do("tap CoinsButtonVariants", "frames 20");
            Assert.DoesNotContain("button", Played(again));
            Assert.Equal("menu", Get(Source(again, 0), "clip.name"));
        }

        // The level plays the game music; when the level ends the end screen pauses the level: the listener's volume fades
        // out over half a second of real time and then the listener pauses (its volume set back for the resume); the fail
        // sound still plays (it ignores the pause); a retry resumes the audio.
        [Fact]
        public void Audio_GameMusic_PauseFadesOut_RetryResumes()
        {
            Run run = Level();
            Assert.Equal("game", Get(Source(run, 0), "clip.name"));
            Until(run, () => (float)Engine(run, "AudioListener", "volume") < 1f);
            Assert.False((bool)Engine(run, "AudioListener", "pause"));
            Assert.True((float)Engine(run, "AudioListener", "volume") > 0f);
            Until(run, () => (bool)Engine(run, "AudioListener", "pause"));
            Assert.Equal(1f, Engine(run, "AudioListener", "volume"));
            Until(run, () => Played(run).Contains("fail"));

            run.Do("tap FailRetryButton", "frames 100");
            Assert.False((bool)Engine(run, "AudioListener", "pause"));
        }

        // A button's press plays its animation (the look moves down and back on release); an interactive icon's press
        // runs an AnimMaster scale to its end value, and the end is reported with the animation's id.
        [Fact]
        public void Tweens_ButtonPressAnimation_AnimMasterScaleEndsAndReportsItsId()
        {
            Run run = Menu().Do("press CoinsButtonVariants", "frames 3");
            object look = Component(run, "Look0", "Transform");
            Assert.Equal("(0.0, -6.0, -0.5)", Get(look, "localPosition").ToString());
            run.Do("release");
            Assert.Equal("(0.0, 0.0, -0.5)", Get(look, "localPosition").ToString());

            run = Run.Start().Do("frames 200", "click Accept", "frames 300", "key Escape", "frames 30", "tap SettingsButton", "frames 30", "key Escape", "frames 60");
            object icon = Get(Component(run, "InteractiveIconTexture", "Transform"), "parent.gameObject");
            object controller = icon.GetType().GetMethod("GetComponent", new[] { typeof(string) }).Invoke(icon, new object[] { "PMInteractiveIconController" });
            run.Do("press InteractiveIconTexture");
            Assert.Equal(1, Get(controller, "scaleDownId"));
            run.Do("frames 2");
            Assert.Equal("(0.9, 0.9, 1.0)", Get(controller, "transform.localScale").ToString());
            Assert.Equal(-1, Get(controller, "scaleDownId"));
            Assert.NotNull(run.Find("animMaster"));
        }

        // When the level ends (its time runs out) the HUD's timer bar slides up off the screen and comes back with the end
        // screen; the end screen's fail sign shrinks from three times its size and fades in (the Animator's real-time tweens).
        [Fact]
        public void Tweens_HudHidesAtTheEndOfTheGame_FailSignScalesAndFadesIn()
        {
            Run run = Level();
            Until(run, () => run.Find("StarsBar").Contains("position (640.0, 880.0"));
            Until(run, () => run.Find("StarsBar").Contains("position (640.0, 680.0"));
            Assert.Contains("menu: EndGameMenu", run.Screen);
            Until(run, () => Get(Component(run, "FailSign", "Transform"), "localScale").ToString() == "(3.0, 3.0, 3.0)");
            Assert.Equal(0f, Get(Component(run, "FailSign", "exSprite"), "color.a"));
            run.Do("frames 20");
            Assert.Equal("(1.0, 1.0, 1.0)", Get(Component(run, "FailSign", "Transform"), "localScale").ToString());
            Assert.Equal(1f, Get(Component(run, "FailSign", "exSprite"), "color.a"));
        }

        // The coin shop button's look is picked from the config (no variant set there: the first), saved under the
        // button's and scene's name and picked the same on the next start; a press is logged ("Sended") and sent to the plugin
        // manager with the variant.
        [Fact]
        public void Variants_PickedFromTheConfig_SavedKeptOnNextStart_ClickLogged()
        {
            Run run = Menu();
            Assert.Contains("Look0: active True", run.Find("Look0"));
            Assert.Contains("Look1: active False", run.Find("Look1"));
            Assert.Contains("Look2: active False", run.Find("Look2"));
            Assert.Equal("0", run.Prefs["CoinsButtonVariantsmenu"]);
            run.Do("tap CoinsButtonVariants", "frames 20");
            Assert.Contains("Error: Sended", run.Log);
            Assert.Contains("menu: Shop_Currency", run.Screen);

            Run again = Menu(run.DataPath);
            Assert.Contains("Look0: active True", again.Find("Look0"));
            Assert.Equal("0", again.Prefs["CoinsButtonVariantsmenu"]);
        }

        // The store's document (its serialized data, base64, under "Store/StoreData" in the remote prefs) is saved when
        // coins come in and loaded again on the next start, where more coins add to it; in the level, the loading hint comes
        // from the hints XML and the route from the level's data file (resources).
        [Fact]
        public void DataManagers_StoreDocumentInRemotePrefs_HintsXmlAndLevelDataFromResources()
        {
            Run run = Menu().Do("tap CoinsButtonVariants", "frames 20", "tap FreeCoinsButton", "frames 5");
            Assert.Contains("\"CurrencyCount\": 500", StoreDocument(run));
            run.Do("quit");

            Run again = Menu(run.DataPath).Do("tap CoinsButtonVariants", "frames 20", "tap FreeCoinsButton", "frames 5");
            Assert.Contains("\"CurrencyCount\": 1000", StoreDocument(again));
            again.Do("tap ShopCurrencyBack", "frames 20", "tap PlayButton", "frames 20", "tap level01", "frames 40");
            Assert.Contains("text: Missions: finish a level to unlock the next one.", again.Screen);
            Assert.Contains("position (-2000.0, 0.0, 31.0)", again.Find("Checkpoint(Clone)"));
        }

        // The host's gamepad gets the gameplay profile once the level is played and the menu profile when the pause
        // menu opens over it.
        [Fact]
        public void InputProfiles_GameplayInTheLevel_MenuWhenAMenuOpens()
        {
            Run run = Level();
            Assert.Equal("host gamepad: Gameplay profile", run.Log.Last(l => l.StartsWith("host gamepad")));
            run.Do("tap PauseButton", "frames 5");
            Assert.Equal("host gamepad: Menu profile", run.Log.Last(l => l.StartsWith("host gamepad")));
        }

        // The first start picks the quality for this (fast) device and saves it; the clipping atlas gets its alpha
        // texture; the pre-render camera renders once and goes; the HD-only object hides on this screen; in the level the
        // frame rate is capped at 30 and the lightmaps stay (not an OpenGL ES 2.0 device).
        [Fact]
        public void Graphics_FirstRunQuality_AlphaTextures_Prerender_DeviceObjects_FrameCap()
        {
            Run run = Menu();
            Assert.Equal("4", run.Prefs["QualitySelected"]);
            object material = Get(Component(run, "BackgroundMenuAtlas", "MeshRenderer"), "sharedMaterial");
            Assert.Equal(0f, material.GetType().GetMethod("GetFloat", new[] { typeof(string) }).Invoke(material, new object[] { "_HasAlphaChannel" }));
            Assert.Equal("MenuAtlas_alpha", Get(material.GetType().GetMethod("GetTexture", new[] { typeof(string) }).Invoke(material, new object[] { "_AlphaTex" }), "name"));
            Assert.Null(run.Find("PrerenderCamera"));
            Assert.Contains("HDDecorations: active False", run.Find("HDDecorations"));
            Assert.Contains("SDDecorations: active True", run.Find("SDDecorations"));

            Run level = Level();
            Assert.Equal(30, Engine(level, "Application", "targetFrameRate"));
            Assert.Contains(level.Log, l => l.Contains("RemoveLightMapsOnOpenGLES2 -> graphicsDeviceVersion: Direct3D 11.0"));
            Assert.DoesNotContain("------------------------- DEACTIVATE", level.Log);
            Assert.Equal(0, Get(Component(level, "BackgroundGameAtlas", "MeshRenderer"), "lightmapIndex"));
        }

        // The steering type stepper in the settings: a swipe right steps up, a tap left of its centre steps down, past
        // the first state it wraps to the last; the state's object is the one shown.
        [Fact]
        public void StateControl_SwipeAndTapStepTheStateAndShowItsObject()
        {
            Run run = Menu().Do("tap SettingsButton", "frames 20");
            Assert.Contains("text: Steering: buttons", run.Screen);
            run.Do("drag SteeringTypeControl 100 0", "frames 2");
            Assert.Contains("text: Steering: tilt", run.Screen);
            Assert.DoesNotContain("text: Steering: buttons", run.Screen);
            run.Do("tap SteeringTypeControl", "frames 2", "tap SteeringTypeControl", "frames 2");
            Assert.Contains("text: Steering: lever", run.Screen);
            Assert.DoesNotContain("text: Steering: tilt", run.Screen);
        }

        // The demo button opens the demo menu: the engine toggle flips, the pad overlay lists the attached pad, a scene
        // button loads its scene; in the level the graphics panel (shown once the tester overlay is opened) switches the
        // quality level, the shadow distance, vsync and the car camera's far clip plane.
        [Fact]
        public void DebugHelpers_DemoMenu_SceneJump_EngineToggle_PadOverlay_GraphicsPanel()
        {
            Run run = Menu().Do("click Menu", "frames 5");
            Assert.Contains("button: LOAD game", run.Screen);
            run.Do("click ENGINE", "frames 2");
            Assert.Equal(true, Get(Component(run, "Starter", "Starter"), "engine"));
            run.Do("axis Horizontal 0.5", "frames 2");
            Assert.Contains(run.Screen, l => l.StartsWith("label: PadController Version:0.03    Controllers Attached :1") && l.Contains("Host gamepad +++DONT HAVE A HANDLER FOR THIS GAMEPAD+++"));
            run.Do("click LOAD menu", "frames 30");
            Assert.Contains("menu: Play", run.Screen);

            Run level = Level();
            Assert.Contains("DebugCanvas: active False", level.Find("DebugCanvas"));
            level.Do("drag PMTesterGUI 1280 720", "frames 2");
            Assert.Contains("ui button: ShadowsButton Shadows", level.Screen);
            level.Do("click Shadows", "frames 2", "click Skidmarks", "frames 2", "tap ShadowSlider", "frames 2", "drag CameraSlider 50 0", "frames 2");
            Assert.Equal(5, Engine(level, "QualitySettings", "GetQualityLevel"));
            Assert.Equal(75f, Engine(level, "QualitySettings", "shadowDistance"));
            Assert.Equal(0, Engine(level, "QualitySettings", "vSyncCount"));
            Assert.Equal(912f, Get(Component(level, "CarCamera", "Camera"), "farClipPlane"));
            Assert.Contains("label: 912", level.Screen);
        }
    }
}
