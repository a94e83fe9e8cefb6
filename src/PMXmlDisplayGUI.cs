using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On-screen two-column table of key/value pairs, sorted by key, drawn with immediate-mode GUI.
/// </summary>
public class PMXmlDisplayGUI : MonoBehaviour
{
    private const float guiStartHeightRatio = 0.15f;

    private const float headerHeightRatio = 0.04f;

    private const float scrollBarWidthRatio = 0.06f;

    private const float fieldHeightRatio = 0.04f;

    private const float listHeightRatio = 0.74f;

    private const float keyColumnWidthRatio = 0.35f;

    private const float valueColumnWidthRatio = 0.55f;

    private const float backgroundOpacity = 0.9f;

    private Version version = new Version(1, 4, 0);

    private int guiDepth;

    private int guiStartHeight;

    private int headerHeight;

    private int scrollbarWidth;

    private int fieldHeight;

    private int listWidth;

    private int listHeight;

    private int keyColumnWidth;

    private int valueColumnWidth;

    private bool show;

    private bool stylesReady;

    private bool recalculating;

    private ScreenOrientation screenOrientation;

    private Vector2 scrollPosition;

    private Rect backgroundRect;

    private GUIStyle fieldStyle;

    private GUIStyle backgroundStyle;

    private SortedDictionary<string, string> sortedDictionary;

    private string[] dictKeys;

    private string headerKey = "KEY";

    private string headerValue = "VALUE";

    private Color backgroundColor = new Color(0f, 0.5f, 0.5f, 0.9f);


    private void OnGUI()
    {
        if (show)
        {
            // The caller's depth is restored after drawing so other OnGUI code is unaffected.
            this.guiDepth = GUI.depth;
            GUI.depth = 1;
            // An orientation change triggers a delayed resize; the flag stops a new coroutine
            // starting on every GUI event.
            if (!this.recalculating && this.screenOrientation != Screen.orientation)
            {
                base.StartCoroutine(this.RecalculateSizeCoroutine());
            }
            // Styles rebuild only after resizing finishes, because a resize clears stylesReady.
            if (!this.stylesReady && !this.recalculating)
            {
                this.PrepareStyles();
            }
            this.DisplayXmlDict();
            GUI.depth = this.guiDepth;
        }
    }

    public void Show(Dictionary<string, string> dict)
    {
        this.Show(dict, this.headerKey, this.headerValue);
    }

    public void Show(Dictionary<string, string> dict, string headerKey, string headerValue)
    {
        if (PM.Utils.PMLogger.DEBUG)
        {
            PM.Utils.PMLogger.Log("v." + this.version + " Show: " + headerKey + " - " + headerValue, this);
        }
        int keyIndex = 0;
        this.headerKey = headerKey;
        this.headerValue = headerValue;
        // Sorting here lets dictKeys list keys alphabetically; dictKeys has exactly dict.Count
        // slots.
        this.sortedDictionary = new SortedDictionary<string, string>(dict);
        this.dictKeys = new string[dict.Count];
        using (SortedDictionary<string, string>.Enumerator enumerator = this.sortedDictionary.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, string> current = enumerator.Current;
                this.dictKeys[keyIndex++] = current.Key;
            }
        }
        // Sizes must exist before show is set, or the first OnGUI would draw with zero sizes.
        this.RecalculateSizeNow();
        this.show = true;
    }

    public void Hide()
    {
        if (PM.Utils.PMLogger.DEBUG)
        {
            PM.Utils.PMLogger.Log("Hide", PM.Utils.PMLogLevel.LOW, this);
        }
        this.show = false;
        // Forces the background style to be rebuilt the next time the table is shown.
        this.stylesReady = false;
    }

    private IEnumerator RecalculateSizeCoroutine()
    {
        WaitForEndOfFrame delay = new WaitForEndOfFrame();
        this.recalculating = true;
        int i = 0;
        // Waits three frames so Screen.width and height reflect the new orientation before
        // measuring.
        while (i < 3)
        {
            yield return delay;
            i++;
        }
        this.RecalculateSizeNow();
        this.recalculating = false;
        this.stylesReady = false;
        yield break;
    }

    private void RecalculateSizeNow()
    {
        this.screenOrientation = Screen.orientation;
        this.guiStartHeight = PMUtils.GetPixelHeight(guiStartHeightRatio);
        this.scrollbarWidth = PMUtils.GetPixelWidth(scrollBarWidthRatio);
        this.headerHeight = PMUtils.GetPixelHeight(headerHeightRatio);
        this.fieldHeight = PMUtils.GetPixelHeight(fieldHeightRatio);
        this.listHeight = PMUtils.GetPixelHeight(listHeightRatio);
        this.listWidth = Screen.width;
        this.backgroundRect = new Rect(0f, (float)this.guiStartHeight, (float)this.listWidth, (float)this.listHeight);
        // The key and value columns take 90% of the width, leaving room for the scrollbar; at 1000
        // px that is 350 and 550.
        this.keyColumnWidth = Mathf.RoundToInt(keyColumnWidthRatio * (float)this.listWidth);
        this.valueColumnWidth = Mathf.RoundToInt(valueColumnWidthRatio * (float)this.listWidth);
    }

    private void PrepareStyles()
    {
        this.backgroundStyle = PMUtils.CreateBackgroundBoxStyle(this.backgroundColor, backgroundOpacity);
        this.fieldStyle = PMUtils.CreateStyle(GUI.skin.textField, this.fieldHeight / 2);
        this.stylesReady = true;
    }

    private void DisplayXmlDict()
    {
        GUILayout.BeginArea(this.backgroundRect, this.backgroundStyle);
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(this.headerKey, this.fieldStyle, new GUILayoutOption[]
        {
            GUILayout.Width((float)this.keyColumnWidth),
            GUILayout.Height((float)this.headerHeight)
        });
        GUILayout.Label(this.headerValue, this.fieldStyle, new GUILayoutOption[]
        {
            GUILayout.Width((float)this.valueColumnWidth),
            GUILayout.Height((float)this.headerHeight)
        });
        GUILayout.EndHorizontal();
        // Changes the shared skin, so every later scrollbar drawn with this skin has this width
        // too.
        GUI.skin.verticalScrollbar.fixedWidth = (float)this.scrollbarWidth;
        GUI.skin.verticalScrollbarThumb.fixedWidth = (float)this.scrollbarWidth;
        this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition, new GUILayoutOption[]
        {
            GUILayout.Width((float)this.listWidth),
            GUILayout.MaxHeight((float)this.listHeight)
        });
        GUILayout.BeginVertical(new GUILayoutOption[0]);
        for (int i = 0; i < this.dictKeys.Length; i++)
        {
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            string text = this.dictKeys[i];
            int height = this.fieldHeight;
            // Keys containing "url" get double-height rows because their values tend to be long.
            if (text.ToLower().Contains("url"))
            {
                height *= 2;
            }
            GUILayout.TextField(text, this.fieldStyle, new GUILayoutOption[]
            {
                GUILayout.Width((float)this.keyColumnWidth),
                GUILayout.Height((float)height)
            });
            // Each key in dictKeys came from sortedDictionary, so this lookup can't miss.
            GUILayout.TextField(this.sortedDictionary[text], this.fieldStyle, new GUILayoutOption[]
            {
                GUILayout.Width((float)this.valueColumnWidth),
                GUILayout.Height((float)height)
            });
            GUILayout.EndHorizontal();
        }
        GUILayout.EndVertical();
        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }
}
