/*
 * On Start, chooses a variant for every Variants button in ExperimentsTable and saves it for this
 * manager's scene type. Before initialization, or with no network, GetVariants(0) shows variant 0
 * everywhere. Otherwise GetVariants() shows random variants when the remote flag ENABLE_VARIANTS
 * is on, or indices from a remote int array for the scene when it is off. Both save their picks to
 * PlayerPrefs while isFirstTime is true; this code only ever sets it to true, so the LoadVariant
 * branches run only when the serialized field starts false.
 */
using UnityEngine;

public class VariantsManager : MonoBehaviour

{
    public Variants[] ExperimentsTable;
    public SceneType type;

    private int[] variants;
    /// <summary>
    /// Public, so Unity serializes it; when false, both GetVariants methods reload saved indices
    /// instead of choosing new ones.
    /// </summary>
    public bool isFirstTime=true;

    /// <summary>
    /// Network state is checked only after initialization; an uninitialized app never reaches the
    /// random or remote-array choices, even when online.
    /// </summary>
    void Start()
    {
        if (ApplicationInitialization.IsInitialized)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                GetVariants(0);
            }
            else
            {
                HandlePluginManagerIsReady();
            }
        }
        else
        {
            GetVariants(0);
        }
    }

    private void HandlePluginManagerIsReady()
    {
        GetVariants();
    }

    /// <summary>
    /// Every first-run branch here shows variant 0 and saves it, whatever ENABLE_VARIANTS or
    /// variants hold; the remote flag only decides whether a log line is written. On later runs
    /// each button reloads its saved index, which defaults to 0.
    /// </summary>
    private void GetVariants(int defaultVariant)
    {
        if (PluginManagerUtil.GetRemoteParamBool(RemoteParamName.ENABLE_VARIANTS))
        {
            Debug.LogError("enable variants is true");
            if (isFirstTime)
            {
                for (int i = 0; i < ExperimentsTable.Length; i++)
                {
                    if (ExperimentsTable != null && ExperimentsTable[i] != null)
                    {
                        ExperimentsTable[i].SetVariantEnable(0, type);
                        ExperimentsTable[i].SaveVariant(type);
                    }
                }
                isFirstTime = true;
            }
            else
            {
                for (int i = 0; i < ExperimentsTable.Length; i++)
                {
                    if (ExperimentsTable != null && ExperimentsTable[i] != null)
                    {
                        ExperimentsTable[i].LoadVariant(type);
                    }
                }

            }

        }
        else
        {
            if (isFirstTime)
            {
                if (ExperimentsTable.Length > 0)
                {
                    for (int i = 0; i < ExperimentsTable.Length; i++)
                    {
                        if (ExperimentsTable != null && ExperimentsTable[i] != null)  
                        {
                            if (variants != null)
                            {
                                ExperimentsTable[i].SetVariantEnable(0, type);
                                ExperimentsTable[i].SaveVariant(type);
                            }
                            else
                            {
                                ExperimentsTable[i].SetVariantEnable(0, type);
                                ExperimentsTable[i].SaveVariant(type);
                            }
                        }
                    }
                }
                isFirstTime = true;
            }
            else
            {
                if (ExperimentsTable.Length > 0)
                {
                    for (int i = 0; i < ExperimentsTable.Length; i++)
                    {
                        if (ExperimentsTable[i] != null)
                        {
                            ExperimentsTable[i].LoadVariant(type);
                        }
                    }
                }
            }

        }
    }

    private void GetVariants()
    {
        if (PluginManagerUtil.GetRemoteParamBool(RemoteParamName.ENABLE_VARIANTS))
        {
            Debug.LogError("enable variants is true");
            if (isFirstTime)
            {
                for (int i = 0; i < ExperimentsTable.Length; i++)
                {
                    if (ExperimentsTable != null && ExperimentsTable[i] != null)
                    {
                        // Random.Range with int bounds excludes the upper bound, so a button with
                        // 3 variants gets 0, 1 or 2 with equal odds, and that pick is saved for
                        // later loads.
                        ExperimentsTable[i].SetVariantEnable(Random.Range(0, ExperimentsTable[i].ButtonVariants.Length), type);
                        ExperimentsTable[i].SaveVariant(type);
                    }
                }
                isFirstTime = true;
            }
            else
            {
                for (int i = 0; i < ExperimentsTable.Length; i++)
                {
                    if (ExperimentsTable != null && ExperimentsTable[i] != null)
                    {
                        ExperimentsTable[i].LoadVariant(type);
                    }
                }

            }

        }
        else
        {
            if (isFirstTime)
            {
                if (ExperimentsTable.Length > 0)
                {
                    // The scene type picks the remote array: menu, game, or the common one for any
                    // other type. A null result leaves variants as it was after an earlier call,
                    // so an older array can still be used.
                    if (type == SceneType.menu)
                    {
                        if (PluginManagerUtil.GetRemoteParamIntArray(RemoteParamName.SET_MENU_VARIANT) != null)
                        {
                            variants = PluginManagerUtil.GetRemoteParamIntArray(RemoteParamName.SET_MENU_VARIANT);
                        }
                    }
                    else if (type == SceneType.game)
                    {
                        if (PluginManagerUtil.GetRemoteParamIntArray(RemoteParamName.SET_GAME_VARIANT) != null)
                        {
                            variants = PluginManagerUtil.GetRemoteParamIntArray(RemoteParamName.SET_GAME_VARIANT);
                        }
                    }
                    else
                    {
                        if (PluginManagerUtil.GetRemoteParamIntArray(RemoteParamName.SET_COMMON_VARIANT) != null)
                        {
                            variants = PluginManagerUtil.GetRemoteParamIntArray(RemoteParamName.SET_COMMON_VARIANT);
                        }
                    }

                    for (int i = 0; i < ExperimentsTable.Length; i++)
                    {
                        if (ExperimentsTable[i] != null)  
                        {
                            // Array entries map to buttons by position. Buttons past the end of
                            // the array, or all buttons when no array was found, get variant 0;
                            // with {2, 1} and three buttons the picks are 2, 1 and 0. An entry
                            // outside 0 to count-1 hides all of that button's variants.
                            if (variants != null && i < variants.Length)
                            {
                                ExperimentsTable[i].SetVariantEnable(variants[i], type);
                                ExperimentsTable[i].SaveVariant(type);
                            }
                            else
                            {
                                ExperimentsTable[i].SetVariantEnable(0, type);
                                ExperimentsTable[i].SaveVariant(type);
                            }
                        }
                    }
                }
                isFirstTime = true;
            }
            else
            {
                // Reload path: each non-null button restores its saved index and shows that
                // variant.
                if (ExperimentsTable.Length>0)
                {
                    for (int i = 0; i < ExperimentsTable.Length; i++)
                    {
                        if(ExperimentsTable[i] != null)
                        {
                            ExperimentsTable[i].LoadVariant(type);
                        }
                    }
                }
            }
        }
    }
}
