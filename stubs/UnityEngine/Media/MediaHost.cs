// Stand-in for the engine's media side of the player loop: advances audio, animation and particle state each frame, sends OnBecameVisible/Invisible, makes sound and material assets, lists TextMesh texts on the screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Components whose state moves with the frames (audio, animation, particles): on = enabled on an active object; turnedOn/turnedOff since the last frame.
    internal interface IMediaTick { void Tick(bool on, bool turnedOn, bool turnedOff); }

    public static partial class Host
    {
        /// <summary>Whether a camera sees a renderer (the cameras' part sets it); unset, every enabled renderer of an active object is seen.</summary>
        internal static Func<Renderer, bool> RendererSeen;
        static readonly HashSet<Component> mediaOn = new HashSet<Component>(ReferenceEqualityComparer.Instance);
        static readonly HashSet<Component> renderersSeen = new HashSet<Component>(ReferenceEqualityComparer.Instance);

        static partial void InitMedia()
        {
            FrameStarted += MediaTick;
            GuiBegin += RendererVisibility;
            Resetting += () =>
            {
                PlayedSounds.Clear();
                mediaOn.Clear();
                renderersSeen.Clear();
                AudioListener.Reset();
                QualitySettings.Reset();
                Screen.Reset();
                LightmapSettings.lightmapsMode = LightmapsMode.CombinedDirectional;
            };
            AssetMakers.Add(MakeMediaAsset);
            ScreenProviders.Add(TextMeshLines);
        }

        static void MediaTick()
        {
            foreach (GameObject go in LiveGameObjects().ToList())
            {
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToList())
                {
                    if (!(c is IMediaTick t) || c.destroyed) continue;
                    bool on = active && (!(c is Behaviour b) || b.enabled), was = mediaOn.Contains(c);
                    if (on) mediaOn.Add(c); else mediaOn.Remove(c);
                    t.Tick(on, on && !was, was && !on);
                }
            }
            mediaOn.RemoveWhere(c => c.destroyed);
        }

        internal static bool Seen(Renderer r) { return renderersSeen.Contains(r); }

        static void RendererVisibility()
        {
            foreach (GameObject go in LiveGameObjects().ToList())
                foreach (Component c in go.components.ToList())
                {
                    if (!(c is Renderer r) || c.destroyed || go.destroyed) continue;
                    bool seen = r.enabled && go.activeInHierarchy && (RendererSeen == null || RendererSeen(r));
                    if (seen == renderersSeen.Contains(r)) continue;
                    if (seen) renderersSeen.Add(r); else renderersSeen.Remove(r);
                    if (go.activeInHierarchy) go.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
                }
            renderersSeen.RemoveWhere(c => c.destroyed);
        }

        static Object MakeMediaAsset(string kind, string file)
        {
            switch (kind)
            {
                case "AudioClip": return AudioClip.FromFile(file);
                case "mat":
                // A material file yields a fresh Standard material carrying only the file's name;
                // the shader and properties saved in the file are not read, unlike a material
                // Unity loads.
                case "Material": return new Material(Shader.Find("Standard")) { name = System.IO.Path.GetFileNameWithoutExtension(file) };
                default: return null;
            }
        }

        static IEnumerable<string> TextMeshLines()
        {
            foreach (GameObject go in LiveGameObjects().ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is TextMesh tm && !tm.destroyed && !string.IsNullOrEmpty(tm.text))
                    {
                        Renderer r = go.GetComponent<Renderer>();
                        if (r == null || r.enabled) yield return "text: " + tm.text;
                    }
            }
        }
    }
}
