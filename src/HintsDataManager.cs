/*
 * Loads the hint text sets from XML resources and hands out hints by game mode. The constructor
 * loads the default set and one set for each GameMode value. A mode's stored list is its own hints
 * followed by the default hints. A mode with no list of its own falls back to the default set on
 * lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using DataManagement;

public class HintsDataManager : XMLResourcesDataManager
{
    Dictionary<GameMode, string[]> hintsModeData;
    readonly string resourcePath = "Hints/";
    readonly string hintsFileAppendix = "Hints";
    public static readonly string defaultHintsFileName = "default";
    string[] defaultHintsData;
    public HintsDataManager()
    {
        LoadAllHints();
    }
      
    public Hint GetRandomDefaultHint()
    {
        return GetRandomHint(defaultHintsData);
    }

    public Hint GetRandomHint(GameMode gameMode)
    {
        string[] hints;
        if (hintsModeData.TryGetValue(gameMode, out hints))
            return GetRandomHint(hints);
        else
            return GetRandomHint(defaultHintsData);
    }

    Hint GetRandomHint(string[] hints)
    {
        if (hints != null && hints.Length > 0)
        {
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to Length-1.
            var hintIndex = UnityEngine.Random.Range(0, hints.Length);
            return GetHint(hints, hintIndex);
        }
        else
            return Hint.ErrorHint;
    }

    /// <summary>
    /// A null, empty or too short list gives the error hint. The check also rejects a negative
    /// index.
    /// </summary>
    public Hint GetHint(string[] hints, int hintIndex)
    {
        if (hints != null && hints.Length > 0 && hintIndex >= 0 && hints.Length > hintIndex)
        {
            return new Hint(hintIndex, hints[hintIndex]);
        }
        else
            return Hint.ErrorHint;
    }

    /// <summary>
    /// The index counts into the combined list, so in a mode with 3 hints of its own, index 3 is
    /// the first default hint.
    /// </summary>
    public Hint GetHint(GameMode gameMode, int hintIndex)
    {

        string[] hints;
        if (hintsModeData.TryGetValue(gameMode, out hints))
            return GetHint(hints, hintIndex);
        else
            return GetHint(defaultHintsData, hintIndex);
    }


    void LoadAllHints()
    {
        hintsModeData = new Dictionary<GameMode, string[]>();
        defaultHintsData = LoadHintSet(defaultHintsFileName);
        foreach (var gameModeObj in System.Enum.GetValues(typeof(GameMode)))
        {
            GameMode gameMode = (GameMode)gameModeObj;
            var result = LoadHintSet(gameMode.ToString());
            // When defaults exist but the mode has no file, nothing is stored for the mode, which
            // leaves its lookups to the default set.
            if (result != null || defaultHintsData != null)
            {
                if (defaultHintsData == null)
                {
                    hintsModeData[gameMode] = result;
                }
                else if (result != null)
                {
                    // Example: 3 mode hints and 2 defaults grow to 5 entries, with the defaults at
                    // indexes 3 and 4.
                    int currLength = result.Length;
                    System.Array.Resize(ref result, currLength + defaultHintsData.Length);
                    System.Array.Copy(defaultHintsData, 0, result, currLength, defaultHintsData.Length);
                    hintsModeData[gameMode] = result;
                }
            }

        }
    }

    public string[] LoadHintSet(string fileName)
    {
        return LoadData<string[]>(GetFilePath(fileName));
    }

    string GetFilePath(string fileName)
    {
        // For the default set this gives Hints/defaultHints.
        return resourcePath + fileName + hintsFileAppendix;
    }
}
