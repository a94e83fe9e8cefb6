/*
 * Registers the plugin manager's tester overlay and rate-this-app prompt as host prefabs; each
 * registration is a callback that builds components onto the GameObject it is given. The prompt is
 * a uGUI tree made with PmChild, PmText and PmButton: an event system and a canvas parent, both
 * left inactive, then a title, five stars that each point back to the PMRTA, a mail panel with an
 * input field and a Send button, and an exit button. The buttons are wired to PMRTA's handlers.
 */
using PM.RateThisApp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIButton = UnityEngine.UI.Button;

namespace Player
{
    public static partial class Scenes
    {
        // The plugin manager's prefabs: the tester overlay, the rate-this-app prompt and the in-house ad screen.
        static partial void PluginManagerPrefabs()
        {
            Host.AddPrefab("PluginManager/PMTesterGUI", go =>
            {
                // Opened by a drag from the bottom-left corner to the top-right one.
                go.AddComponent<PMTesterGUI>().Sequence = "BL;TR";
            });

            Host.AddPrefab("PluginManager/RTA", go =>
            {
                PMRTA rta = go.AddComponent<PMRTA>();
                // The prompt's own event system and its canvas parent both start inactive, so
                // nothing of it shows or takes input when it is built.
                rta.EventSystemComponent = PmChild(go, "EventSystem").AddComponent<EventSystem>();
                rta.EventSystemComponent.gameObject.SetActive(false);
                rta.RTAParent = PmChild(go, "RTAParent");
                rta.RTAParent.AddComponent<Canvas>();
                rta.RTAParent.SetActive(false);
                PmText(rta.RTAParent, "Title", "Rate this app");

                rta.StarsPanel = PmChild(rta.RTAParent, "StarsPanel");
                rta.Stars = new RectTransform[5];
                for (int i = 0; i < 5; i++)
                {
                    GameObject star = PmChild(rta.StarsPanel, "RTAStar" + (i + 1));
                    // World positions 100 apart at height 400, from star 1 at x 440 to star 5 at x
                    // 840.
                    star.transform.position = new Vector3(440 + 100 * i, 400, 0);
                    star.AddComponent<Image>();
                    PMRTAStar rtaStar = star.AddComponent<PMRTAStar>();
                    rtaStar.RTA = rta;
                    // starNo runs from 1 to 5 while the array index runs from 0 to 4, so Stars[i]
                    // is the lit part of star i + 1.
                    rtaStar.starNo = (byte)(i + 1);
                    GameObject lit = PmChild(star, "Lit");
                    rta.Stars[i] = lit.AddComponent<RectTransform>();
                    lit.AddComponent<Image>();
                }

                rta.MailPanel = PmChild(rta.RTAParent, "MailPanel");
                PmText(rta.MailPanel, "MailTitle", "Tell us what to improve");
                rta.MailMessage = PmChild(rta.MailPanel, "MailMessage").AddComponent<InputField>();
                PmButton(rta.MailPanel, "Send", "Send").onClick.AddListener(rta.SendMailPressed);
                // Exit sits directly on RTAParent, outside the mail panel.
                PmButton(rta.RTAParent, "Exit", "Not now").onClick.AddListener(rta.ExitButtonPressed);
            });
        }

        static GameObject PmChild(GameObject parent, string name)
        {
            var go = new GameObject(name);
            // Parented with worldPositionStays false, so the child keeps its default local
            // position under the parent.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static Text PmText(GameObject parent, string name, string text)
        {
            Text label = PmChild(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static UIButton PmButton(GameObject parent, string name, string label)
        {
            GameObject go = PmChild(parent, name);
            go.AddComponent<Image>();
            PmText(go, "Label", label);
            // The Image and the label child are added before the Button, which is returned for
            // wiring its onClick.
            return go.AddComponent<UIButton>();
        }
    }
}
