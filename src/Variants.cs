/*
 * A button that shows one of its child variant objects and logs an analytics event naming that
 * variant's index when pressed. The chosen index is saved in PlayerPrefs under the object's name
 * plus the scene type.
 */
using System.Collections.Generic;
using UnityEngine;

public class Variants : ConditionalButton

{
    public GameObject[] ButtonVariants;
    public string VariantType;
    public SceneType sceneType;
    private int index;

    public void SetVariantEnable(int VariantIndex, SceneType type)
    {
        // An index at or past the end becomes Length, which no i matches, so every variant is
        // hidden and index keeps its old value, because SendData runs only on a match.
        if (VariantIndex >= ButtonVariants.Length)
        {
            VariantIndex = ButtonVariants.Length;
        }

        for (int i = 0; i < ButtonVariants.Length; i++)
        {
            if (VariantIndex == i)
            {
                ButtonVariants[i].SetActive(true);
                // The shown variant's animation becomes the button's; the ConditionalButton found
                // on this object is written only while it is active and enabled.
                if (ButtonVariants[i].GetComponent<GameObjectAnimation>() != null)
                {
                    if (!this.GetComponent<ConditionalButton>().isActiveAndEnabled)
                    {
                        gameObjectAnimation = ButtonVariants[i].GetComponent<GameObjectAnimation>();
                    }
                    else
                    {
                        this.GetComponent<ConditionalButton>().gameObjectAnimation = ButtonVariants[i].GetComponent<GameObjectAnimation>();
                    }
                }
                else
                {
                    gameObjectAnimation = ButtonVariants[i].GetComponent<GameObjectAnimation>();
                }
                SendData(i);
            }
            else
            {
                ButtonVariants[i].SetActive(false);
            }
        }
        sceneType = type;
    }

    public void SendData(int variantIndex)
    {
        index = variantIndex;
    }

    public void SaveVariant(SceneType type)
    {
        PlayerPrefs.SetInt(gameObject.name+type.ToString(), index);
    }

    public void LoadVariant(SceneType type)
    {
        // GetInt yields 0 for a missing key, so a button with nothing saved shows its first
        // variant.
        index = PlayerPrefs.GetInt(gameObject.name + type.ToString());
        SetVariantEnable(index, type);
    }

    protected override void OnButtonDown()
    {
        // Uses the scene type stored by the last SetVariantEnable call.
        SendVariantDataToServer(sceneType, gameObject.name, index);
        base.OnButtonDown();
    }

    public void SendVariantDataToServer(SceneType type, string expName, int varInt)
    {
        Debug.LogError("Sended");
        string eventName = VariantType+"_VARIANT_BUTTON_CLICKED";
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("Button_Name", expName);
        eventData.Add("Scene", type.ToString());
        eventData.Add("Variant_Number", varInt.ToString());
        PluginManager.LogEvent(eventName, eventData);
    }
}
