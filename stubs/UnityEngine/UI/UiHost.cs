// Stand-in for the device's screen and fingers on Unity's UI: hooks IMGUI and uGUI to the host (clicks by label, pointer events, typing, screen lines, GUISkin/Font assets).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Host
    {
        static partial void InitGui()
        {
            GuiBegin += GUI.BeginFrame;
            GuiEnd += TypeIntoOnlyField;
            FrameStarted += () => { UiEvents.Process(); TypeIntoSelectedField(); };
            Resetting += () => { GUI.ResetAll(); UiEvents.Reset(); EventSystem.current = null; };
            PointerDown += UiEvents.Down;
            PointerUp += UiEvents.Up;
            PointerClick += UiEvents.Click;
            PointerDrag += UiEvents.Drag;
            ClickHandlers.Add(ClickUiControl);
            ScreenProviders.Add(UiScreen);
            AssetMakers.Add(MakeGuiAsset);
        }

        static IEnumerable<T> Live<T>() where T : Component { return FindObjects(typeof(T), false).Cast<T>(); }
        static string Num(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }

        // A button's or toggle's label: the first shown, non-empty Text on it or below it.
        static string LabelOf(Component c)
        {
            Text t = c.GetComponentsInChildren<Text>().FirstOrDefault(x => x.Seen && x.text.Length > 0);
            return t != null ? t.text : "";
        }
        static bool Usable(Selectable s) { return Canvas.Shows(s) && s.IsInteractable(); }

        // `click TEXT`: taps the first shown, interactable uGUI button (or toggle) labelled TEXT, if an event system is on.
        static bool ClickUiControl(string label)
        {
            if (EventSystem.current == null) return false;
            Selectable hit = Live<Selectable>().FirstOrDefault(s => (s is Button || s is Toggle) && Usable(s)
                && (LabelOf(s) == label || GUI.Line(LabelOf(s)) == label));
            if (hit == null) return false;
            UiEvents.Tap(hit.gameObject);
            return true;
        }

        // `type TEXT`: into the selected input field at the start of the frame, or else, after OnGUI drew no text field, into the only input field shown.
        static void TypeIntoSelectedField()
        {
            EventSystem es = EventSystem.current;
            GameObject selected = es != null ? es.currentSelectedGameObject : null;
            InputField field = selected != null ? selected.GetComponent<InputField>() : null;
            if (TypedText == null || field == null || !Usable(field)) return;
            field.text = TypedText;
            TypedText = null;
        }
        static void TypeIntoOnlyField()
        {
            if (TypedText == null || EventSystem.current == null) return;
            List<InputField> fields = Live<InputField>().Where(Usable).ToList();
            if (fields.Count != 1) return;
            fields[0].text = TypedText;
            TypedText = null;
        }

        static IEnumerable<string> UiScreen()
        {
            foreach (Text t in Live<Text>())
                if (t.Seen && t.text.Length > 0) yield return "text: " + GUI.Line(t.text);
            foreach (Selectable s in Live<Selectable>())
            {
                if (!Canvas.Shows(s)) continue;
                string off = s.IsInteractable() ? "" : " (disabled)";
                if (s is Button) yield return "ui button: " + s.name + " " + GUI.Line(LabelOf(s)) + off;
                else if (s is Toggle tg) yield return "ui toggle: " + s.name + " " + GUI.Line(LabelOf(s)) + (tg.isOn ? " on" : " off") + off;
                else if (s is Slider sl) yield return "ui slider: " + s.name + " " + Num(sl.value) + off;
                else if (s is InputField f) yield return "ui field: " + s.name + " " + GUI.Line(f.text) + off;
            }
        }

        static Object MakeGuiAsset(string kind, string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch ((kind ?? "").ToLowerInvariant())
            {
                case "guiskin":
                    GUISkin skin = ScriptableObject.CreateInstance<GUISkin>();
                    skin.name = name;
                    return skin;
                case "font":
                case "ttf":
                    return new Font(name);
            }
            return null;
        }
    }
}
