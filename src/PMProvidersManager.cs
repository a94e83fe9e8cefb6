/*
 * Keeps a registry of created providers keyed by tag, next to the provider descriptors loaded from
 * a platform-specific Resources asset, and creates missing providers one at a time through
 * PlatformPluginManager.InitProvider. Initialize must run first: it builds the collections, spawns
 * the FPS and memory counter objects and loads the descriptors. PluginManagerIsStarted then fills
 * a start list and a waiting list from each descriptor's priority, reorders the waiting list by a
 * remote or local queue, and starts the PluginsInitializator coroutine. That coroutine empties the
 * start list before the waiting list, gated by game state, consent, elapsed time and frame rate.
 * Looking up a known but uncreated tag through the indexer or ContainsKey queues that provider and
 * restarts the coroutine if it has stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PM.Utils;
using UnityEngine;

public class PMProvidersManager : MonoBehaviour, IEnumerable
{
	/// <summary>
	/// Set by Initialize and read only by IsAlternativeTag.
	/// </summary>
	private static PMProvidersManager instance;
	
    /// <summary>
    /// Providers already created and registered through Add, keyed by tag.
    /// </summary>
    private Dictionary<string, IProvider> providers;

    /// <summary>
    /// Descriptors of the providers known for this platform, keyed by tag; rebuilt by
    /// LoadProvidersData.
    /// </summary>
    private Dictionary<string, PMProvider> providersData;

    /// <summary>
    /// Providers with on_start priority; PluginsInitializator takes from this list before it
    /// touches providerToInit.
    /// </summary>
    private List<PMProvider> providerToInitOnStart;

    /// <summary>
    /// Waiting list for on_idle and on_demand providers, consumed from index 0.
    /// </summary>
    private List<PMProvider> providerToInit;

    /// <summary>
    /// Tags from PM_PROVIDER_QUEUE giving the preferred front order of providerToInit.
    /// </summary>
    private List<string> providersQueue;
    
    private PMBannersMechanism bannersMechanism;

    private PlatformPluginManager ppm;
    /// <summary>
    /// Minimum seconds between two provider initializations, replaceable through
    /// PM_PROVIDER_INIT_TIME.
    /// </summary>
    private float timeOfPluginsInit = 1.5f;

    private float lastPluginInitialzation = 0.0f;
    /// <summary>
    /// True while PluginsInitializator runs, so callers start at most one copy of it.
    /// </summary>
    private bool isInitializatorOn = false;

    private bool providersDataWasChanged = false;
    public void Initialize(Transform parent, PMBannersMechanism bannersMechanism, PlatformPluginManager ppm)
    {
        instance = this;
        this.bannersMechanism = bannersMechanism;
        if (parent != null)
        {
            transform.parent = parent;
        }
        
        // These collections must exist before LoadProvidersData runs and before any lookup or Add.
        providers = new Dictionary<string, IProvider>();
        providerToInit = new List<PMProvider>();
        providerToInitOnStart = new List<PMProvider>();
        this.ppm = ppm;

        GameObject fps = new GameObject("PMFPS", typeof(PMFPS));
        fps.GetComponent<PMFPS>().Initialize(transform);
        GameObject memoryCounter = new GameObject("PMMemCounter", typeof(PMMemoryCounter));
        memoryCounter.transform.parent = transform;
        
        // Starts the interval clock here, so the first provider is created no sooner than
        // timeOfPluginsInit seconds after Initialize.
        lastPluginInitialzation = Time.realtimeSinceStartup;
        LoadProvidersData();
    }
    
    public void StartListenForConsentsChange()
    {
        // Subscribes ConsentChange; ConsentManager.Instance must be available when this is called.
        ConsentManager.Instance.ConsentsReadyEvent += ConsentChange;
    }
    
    /// <summary>
    /// Pushes the current consent into each created provider that implements IConsent: providers
    /// implementing IBannerProvider, IAdsProvider or IVideoAds get the advertisements consent, all
    /// others the analytics consent.
    /// </summary>
    void ConsentChange()
    {
        foreach (var provider in providers)
        {
            if (provider.Value is IConsent)
            {
                if (provider.Value is IBannerProvider || provider.Value is IAdsProvider || provider.Value is IVideoAds)
                {
                    (provider.Value as IConsent).ChangeConsent(ConsentManager.Instance.HasConsent(ConsentType.advertisements));
                }
                else
                {
                    (provider.Value as IConsent).ChangeConsent(ConsentManager.Instance.HasConsent(ConsentType.analytics));
                }
            }
        }
    }

    /// <summary>
    /// Returns the created provider or null; for a tag that is known but not yet created, it also
    /// queues that provider and makes sure the initializer coroutine runs, so a later lookup can
    /// succeed.
    /// </summary>
    public IProvider this[string providerTag]
    {
        get
        {
            if (providers.ContainsKey(providerTag))
            {
                return providers[providerTag];
            }
            else if (providersData.ContainsKey(providerTag))
            {
                PutNewPorivderToWaitingList(providersData[providerTag]);
                if (!isInitializatorOn)
                {
                    StartCoroutine(PluginsInitializator());
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Queues a known but uncreated tag the same way as the indexer, but the result reports only
    /// created providers, so such a tag returns false on its first lookup.
    /// </summary>
    public bool ContainsKey(string providerTag)
    {
        if (!providers.ContainsKey(providerTag) && providersData.ContainsKey(providerTag))
        {
            PutNewPorivderToWaitingList(providersData[providerTag]);
            if (!isInitializatorOn)
            {
                StartCoroutine(PluginsInitializator());
            }
        }
        return providers.ContainsKey(providerTag);
    }

    /// <summary>
    /// A tag already present is ignored, keeping the first instance; banner providers are also
    /// handed to the banners mechanism.
    /// </summary>
    public void Add(string providerTag, IProvider provider)
    {
        if (!providers.ContainsKey(providerTag))
        {
            providers.Add(providerTag, provider);
            if (provider is IBannerProvider)
            {
                bannersMechanism.AdProvider(providerTag, provider as IBannerProvider);
            }
        }
    }

    public void PluginManagerIsStarted()
    {
        if (PMLogger.DEBUG) PMLogger.Log("PluginManagerIsStarted ");

        // Reloading replaces every descriptor, so flags set earlier by the Exclude methods on the
        // old entries are not kept.
        if (providersDataWasChanged)
        {
            LoadProvidersData();
        }
        
        if (providerToInit == null) providerToInit = new List<PMProvider>();
        
        string initTimeFromServer = PluginManager.GetRemoteParameter("PM_PROVIDER_INIT_TIME");
        float time;
        bool res = float.TryParse(initTimeFromServer, out time);
        // The remote value is taken only when it parses and the current interval is positive; for
        // example "3" lets the coroutine create at most one provider every 3 seconds.
        if (initTimeFromServer != string.Empty && res && timeOfPluginsInit > 0)
        {
            timeOfPluginsInit = time;
        }
        
        string queue = null;
        // The remote queue takes precedence over the local one; an empty string is treated as the
        // parameter being absent.
        string providersFromServer = PluginManager.GetRemoteParameter("PM_PROVIDER_QUEUE");
        if (providersFromServer != string.Empty)
        {
            queue = providersFromServer;
        }
        else
        {
            string localProviders = PluginManager.GetLocalParameter("PM_PROVIDER_QUEUE");
            if (localProviders != string.Empty)
            {
                queue = localProviders;
            }
        }

        if (queue != null)
        {
            // Tags are split on ';' with empty entries dropped, so "A;;B;" gives A and B.
            providersQueue = new List<string>(queue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }
        else
        {
            providersQueue = new List<string>();
        }

        // Only providers not yet created are queued here; on_demand ones stay out until a lookup
        // asks for them.
        foreach (var pair in providersData)
        {
            if (!providers.ContainsKey(pair.Key))
            {
                if (pair.Value.priority == PMProviderPriority.on_start)
                {
                    PutNewProviderToStartList(pair.Value);
                }
                else if (pair.Value.priority == PMProviderPriority.on_idle)
                {
                    PutNewPorivderToWaitingList(pair.Value);
                }
            }
        }

        SortProvidersWaitingList();
        
        if (!isInitializatorOn)
        {
            StartCoroutine(PluginsInitializator());
        }
    }

    /// <summary>
    /// Removes a provider from the registry, the descriptors and both pending lists; each list loop
    /// stops at its first match, so the foreach never goes on over a list it has just changed.
    /// </summary>
    public void ExcludeProvider(string pluginTag)
    {
        if (providers.ContainsKey(pluginTag))
        {
            providers.Remove(pluginTag);
        }
        if (providersData.ContainsKey(pluginTag))
        {
            providersData.Remove(pluginTag);
        }
        foreach (PMProvider provider in providerToInitOnStart)
        {
            if (provider.tag == pluginTag)
            {
                providerToInitOnStart.Remove(provider);
                break;
            }
        }
        for (int i = 0; i != providerToInit.Count; i++)
        {
            if (providerToInit[i].tag == pluginTag)
            {
                providerToInit.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// A created provider has its live flag turned off; otherwise only the descriptor is marked,
    /// and a tag found in neither dictionary is ignored.
    /// </summary>
    public void ExcludeAdProvider(string pluginTag)
    {
        if (providers.ContainsKey(pluginTag))
        {
            providers[pluginTag].IsProviderEnable = false;
        }
        else if (providersData.ContainsKey(pluginTag))
        {
            providersData[pluginTag].enableAds = false;
        }
    }
    
    /// <summary>
    /// A created provider that does not implement IVideoAds is left unchanged.
    /// </summary>
    public void ExcludeVideoProvider(string pluginTag)
    {
        if (providers.ContainsKey(pluginTag))
        {
            if (providers[pluginTag] is IVideoAds)
            {
                (providers[pluginTag] as IVideoAds).IsVideoEnable = false;
            }
        }
        else if (providersData.ContainsKey(pluginTag))
        {
            providersData[pluginTag].enableVideo = false;
        }
    }

    /// <summary>
    /// A created provider that does not implement IBannerProvider is left unchanged.
    /// </summary>
    public void ExcludeBannerProvider(string pluginTag)
    {
        if (providers.ContainsKey(pluginTag))
        {
            if (providers[pluginTag] is IBannerProvider)
            {
                (providers[pluginTag] as IBannerProvider).IsBannerEnable = false;
            }
        }
        else if (providersData.ContainsKey(pluginTag))
        {
            providersData[pluginTag].enableBanners = false;
        }
    }
    
    /// <summary>
    /// Returns the live dictionary itself, so changes made by callers affect this manager.
    /// </summary>
    public Dictionary<string, PMProvider> GetProvidersData()
    {
        return providersData;
    }

    public Dictionary<string, IProvider> GetProviders()
    {
        return providers;
    }

    private void PutNewProviderToStartList(PMProvider provider)
    {
        if (providerToInitOnStart == null) providerToInitOnStart = new List<PMProvider>();

        // Marks the descriptor as waiting so that PutNewPorivderToWaitingList will not queue it a
        // second time.
        provider.waitForInit = true;
        providerToInitOnStart.Add(provider);
    }

    private void PutNewPorivderToWaitingList(PMProvider provider)
    {
        if (providerToInit == null) providerToInit = new List<PMProvider>();

        // never providers are not queued, and waitForInit prevents duplicates when several lookups
        // hit the same tag.
        if (provider.priority == PMProviderPriority.never || provider.waitForInit)
        {
            return;
        }
        if (provider.priority == PMProviderPriority.on_idle)
        {
            provider.waitForInit = true;
            // on_idle providers go to the front and on_demand ones to the back; inserting idle X
            // and then idle Y gives Y, X.
            providerToInit.Insert(0, provider);
        }
        else if (provider.priority == PMProviderPriority.on_demand)
        {
            provider.waitForInit = true;
            providerToInit.Add(provider);
        }
    }
    
    /// <summary>
    /// Moves each queued tag's provider to the index that tag has in providersQueue, dropping queue
    /// tags with nothing waiting, then removes ad-type providers whose tag is not in
    /// AdSequenceReader.usedTags. For example, queue B;C over waiting A, B, C first gives B, A, C
    /// and then B, C, A.
    /// </summary>
    private void SortProvidersWaitingList()
    {
        if (providersQueue.Count > 0)
        {
            for (int i = 0; i < providersQueue.Count; i++)
            {
                PMProvider prov = providerToInit.Where(p => p.tag == providersQueue[i]).SingleOrDefault();
                if (prov == null)
                {
                    providersQueue.RemoveAt(i);
                    // Stepping back keeps the loop on the same index after the removal shifts
                    // later tags down.
                    i--;
                }

                if (prov != null && providerToInit[i] != prov)
                {
                    providerToInit.Remove(prov);
                    providerToInit.Insert(i, prov);
                }
            }
        }

        // Ad providers are collected first and removed afterwards, because removing while indexing
        // forward would skip entries.
        List<PMProvider> providersToRemove = new List<PMProvider>();
        
        for (int j = 0; j < providerToInit.Count; j++)
        {
            if (!AdSequenceReader.usedTags.Contains(providerToInit[j].tag) &&
                providerToInit[j].type == PMProviderType.ad)
            {
                providersToRemove.Add(providerToInit[j]);
            }
        }
        foreach (PMProvider provider in providersToRemove)
        {
            providerToInit.Remove(provider);
        }
    }

    private void LoadProvidersData()
    {
        providersData = new Dictionary<string, PMProvider>();

        string platform = "editor";
        // Any build outside the editor loads the android data asset.
        if (!Application.isEditor)
        {
            platform = "android";
        }
        
        // In the editor, for example, this loads PluginManager/common/pm_editor_providers_data.
        TextAsset platformData = Resources.Load("PluginManager/common/pm_" + platform + "_providers_data") as TextAsset;

        List<PMProvider> providersList = PMSerializer.Deserialize<List<PMProvider>>(platformData.text);

        // When two descriptors share a tag, the first one in the asset is kept.
        for (int i = 0; i != providersList.Count; i++)
        {
            if (!providersData.ContainsKey(providersList[i].tag))
            {
                providersData.Add(providersList[i].tag, providersList[i]);
            }
        }
    }

    /// <summary>
    /// Runs until both lists are empty, checking once per frame end and creating at most one
    /// provider per check.
    /// </summary>
    IEnumerator PluginsInitializator()
    {
        isInitializatorOn = true;

        float minFPS = 27.0f;
        string minFpsFromServer = PluginManager.GetRemoteParameter("PM_PROVIDER_INIT_FPS");
        if (minFpsFromServer != string.Empty)
        {
            // A value that fails to parse sets minFPS to 0, which selects the relative frame-rate
            // test below.
            float.TryParse(minFpsFromServer, out minFPS);
        }
        
        while (providerToInit.Count > 0 || providerToInitOnStart.Count > 0)
        {
            yield return new WaitForEndOfFrame();
            // Waits while the game state is 0 or consents are not ready.
            if (PluginManager.GetGameState() != 0 && ConsentManager.Instance.ConsentsReady)
            {
                if (Time.realtimeSinceStartup - lastPluginInitialzation > timeOfPluginsInit)
                {
                    // The clock is reset before the FPS test, so a check that fails the test still
                    // waits a full interval before the next try.
                    lastPluginInitialzation = Time.realtimeSinceStartup;
                    if (PMFPS.Instance != null)
                    {
                        if (minFPS > 0.0f)
                        {
                            // Absolute test: the current FPS must reach minFPS.
                            if (PMFPS.Instance.Fps >= minFPS)
                            {
                                if (providerToInitOnStart.Count > 0)
                                {
                                    ppm.InitProvider(providerToInitOnStart[0].tag, providerToInitOnStart[0]);
                                    providerToInitOnStart.RemoveAt(0);
                                }
                                else
                                {
                                    ppm.InitProvider(providerToInit[0].tag, providerToInit[0]);
                                    providerToInit.RemoveAt(0);
                                }
                            }
                        }
                        else
                        {
                            // Relative test: FPS must exceed the average minus a quarter of the
                            // gap down to the minimum; with average 50 and minimum 30 the
                            // threshold is 50 - 20 * 0.25 = 45.
                            if (PMFPS.Instance.AverageFPS - (PMFPS.Instance.AverageFPS - PMFPS.Instance.MinFPS) * 0.25f < PMFPS.Instance.Fps)
                            {
                                if (providerToInitOnStart.Count > 0)
                                {
                                    ppm.InitProvider(providerToInitOnStart[0].tag, providerToInitOnStart[0]);
                                    providerToInitOnStart.RemoveAt(0);
                                }
                                else
                                {
                                    ppm.InitProvider(providerToInit[0].tag, providerToInit[0]);
                                    providerToInit.RemoveAt(0);
                                }
                            }
                        }
                    }
                }
            }
        }
        // Cleared so that a later lookup or PluginManagerIsStarted can start a new run.
        isInitializatorOn = false;
    }

    /// <summary>
    /// Enumerates KeyValuePair&lt;string, IProvider&gt; entries of created providers only.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return providers.GetEnumerator();
    }

    public static bool IsAlternativeTag(string providerTag)
    {
        // True for a tag that has no descriptor, apart from the one literal tag excluded here;
        // false before Initialize has set the instance.
        return providerTag != "AA" && instance != null && !instance.providersData.ContainsKey(providerTag);
    }
}
