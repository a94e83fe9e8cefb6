/*
 * Caches Texture2D objects by tag in two separate maps, one for bubble icons and one for general
 * resources, behind static methods that route to a lazily created singleton. Textures come either
 * from a URL, downloaded by a WWW coroutine, or from Unity Resources, and the outcome is reported
 * through one of three static events. Textures loaded from Resources are also recorded in
 * resourcesFromAssets, so clearing only forgets them, while other cached textures are destroyed.
 * Each private accessor creates its map on first use, so lookups never meet a null dictionary.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using PMResources;
using PM.Utils;

public class PMResourcesManager : MonoBehaviour {

    private Dictionary<string, Texture2D> bubbleIcons;
    private Dictionary<string, Texture2D> resources;

	/// <summary>
	/// Textures obtained from Resources.Load; clearing removes them from this set instead of
	/// destroying them.
	/// </summary>
	private HashSet<Texture2D> resourcesFromAssets;

    public static PMResourcesManager instance;
	/// <summary>
	/// Creates a GameObject with this component on first access and parents it under a
	/// PlatformPluginManager if the scene has one; resourcesFromAssets is set up only here.
	/// </summary>
	public static PMResourcesManager Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject inst = new GameObject();
				
				instance = inst.AddComponent<PMResourcesManager>();
                inst.name = "PMResourcesManager";
				instance.resourcesFromAssets = new HashSet<Texture2D>();

                PlatformPluginManager pmp = (PlatformPluginManager) FindObjectOfType(typeof(PlatformPluginManager));
                if (pmp != null)
                {
                    inst.transform.parent = pmp.transform;
                }
			}

			return instance;
		}
	}

    /// <summary>
    /// These events are static, so subscribers can attach before the instance exists; each one
    /// passes the resource type and tag.
    /// </summary>
    public static event ResourceLoaded PMResorcesLoadedEvent;
    public static event ResourceLoaded FailToLoadUrlPMResourceEvent;
    public static event ResourceLoaded FailToLoadPMResourceEvent;

    private void OnResourcesLoaded(PMResourceType type, string tag)
    {
        if (PMResorcesLoadedEvent != null)
        {
            PMResorcesLoadedEvent(type, tag);
        }
    }

    private void OnFailToLoadUrlResource(PMResourceType type, string tag)
    {
        if (FailToLoadUrlPMResourceEvent != null)
        {
            FailToLoadUrlPMResourceEvent(type, tag);
        }
    }

    private void OnFailToLoadResource(PMResourceType type, string tag)
    {
        if (FailToLoadPMResourceEvent != null)
        {
            FailToLoadPMResourceEvent(type, tag);
        }
    }

    public static Texture2D GetResource(string tag)
    {
        return PMResourcesManager.GetResource(PMResourceType.resources, tag);
    }

    /// <summary>
    /// Types other than bubbles and resources return null.
    /// </summary>
    public static Texture2D GetResource(PMResourceType type, string tag)
    {
        if (type == PMResourceType.bubbles)
        {
            return PMResourcesManager.Instance.getBubbleIcon(tag);
        }
        else if (type == PMResourceType.resources)
        {
            return PMResourcesManager.Instance.getStandardResource(tag);
		}
        return null;
    }

    public static bool HaveResource(string tag)
    {
        return PMResourcesManager.HaveResource(PMResourceType.resources, tag);
    }

    /// <summary>
    /// Types other than bubbles and resources return false.
    /// </summary>
    public static bool HaveResource(PMResourceType type, string tag)
    {
        if (type == PMResourceType.bubbles)
        {
            return PMResourcesManager.Instance.haveBubbleIcon(tag);
        }
        else if (type == PMResourceType.resources)
        {
            return PMResourcesManager.Instance.haveStandardResource(tag);
		}
        return false;
    }

    public static void ClearResource(string tag)
    {
        PMResourcesManager.ClearResource(PMResourceType.resources, tag);
    }

    public static void ClearResource(PMResourceType type, string tag)
    {
        if (type == PMResourceType.bubbles)
        {
            PMResourcesManager.Instance.clearBubbleResource(tag);
        }
        else if (type == PMResourceType.resources)
        {
            PMResourcesManager.Instance.clearStandardResource(tag);
        }
    }

    public static void ClearResources(PMResourceType type)
    {
        if (type == PMResourceType.bubbles)
        {
            PMResourcesManager.Instance.clearBubbleResources();
        }
        else if (type == PMResourceType.resources)
        {
            PMResourcesManager.Instance.clearStandardResources();
		}
    }

    public static void ClearResources()
    {
        PMResourcesManager.Instance.clearResources();
    }

    public static void TryLoadResourceFromUrl(string tag, string url)
    {
        PMResourcesManager.Instance.tryLoadResourceFromUrl(PMResourceType.resources, tag, url);
    }

    public static void TryLoadResourceFromUrl(PMResourceType type, string tag, string url)
    {
        PMResourcesManager.Instance.tryLoadResourceFromUrl(type, tag, url);
    }

    public static void TryLoadResourceFromPath(string tag, string path)
    {
        PMResourcesManager.Instance.tryLoadResourceFromPath(PMResourceType.resources, tag, path);
    }

    public static void TryLoadResourceFromPath(PMResourceType type, string tag, string path)
    {
        PMResourcesManager.Instance.tryLoadResourceFromPath(type, tag, path);
    }

    /// <summary>
    /// Destroys a cached texture unless it came from assets, in which case it is only removed from
    /// the tracking set; the tag is dropped either way.
    /// </summary>
    private void clearStandardResource(string tag)
    {
        if(resources == null)
        {
            resources = new Dictionary<string, Texture2D>();
        }

        if(resources.ContainsKey(tag))
        {
			if (!resourcesFromAssets.Contains(resources[tag]))
			{
				Object.Destroy(resources[tag]);
			}
			else
			{
				resourcesFromAssets.Remove(resources[tag]);
			}
            resources.Remove(tag);
        }
    }

    /// <summary>
    /// Same rule as clearStandardResource, applied to the bubble icon map.
    /// </summary>
    private void clearBubbleResource(string tag)
    {
        if(bubbleIcons == null)
        {
            bubbleIcons = new Dictionary<string, Texture2D>();
        }

        if(bubbleIcons.ContainsKey(tag))
        {
			if (!resourcesFromAssets.Contains(bubbleIcons[tag]))
			{
				Object.Destroy(bubbleIcons[tag]);
			}
			else
			{
				resourcesFromAssets.Remove(bubbleIcons[tag]);
			}
            bubbleIcons.Remove(tag);
            
        }
    }

    private void clearStandardResources()
    {
        // Creates resources if no earlier lookup or load did.
        if(resources == null)
        {
            resources = new Dictionary<string, Texture2D>();
        }
        // Applies the per-entry rule and then empties the map in a single step after the loop,
        // because entries cannot be removed while the dictionary is being enumerated.
        foreach(var entry in resources)
        {
			if (!resourcesFromAssets.Contains(entry.Value))
			{
				Object.Destroy(entry.Value);
			}
			else
			{
				resourcesFromAssets.Remove(entry.Value);
			}
        }
        resources.Clear();
    }

    private void clearBubbleResources()
    {
        if(bubbleIcons == null)
        {
            bubbleIcons = new Dictionary<string, Texture2D>();
        }
        foreach(var entry in bubbleIcons)
        {
			if (!resourcesFromAssets.Contains(entry.Value))
			{
				Object.Destroy(entry.Value);
			}
			else
			{
				resourcesFromAssets.Remove(entry.Value);
			}
        }
        bubbleIcons.Clear();
    }

    private void clearResources()
    {
        // Clears bubble icons first, then general resources.
        clearBubbleResources();
        clearStandardResources();
    }

    private bool haveBubbleIcon(string tag)
    {
        if(bubbleIcons == null)
        {
            bubbleIcons = new Dictionary<string, Texture2D>();
        }

        return bubbleIcons.ContainsKey(tag);
    }

    private bool haveStandardResource(string tag)
    {
        if(resources == null)
        {
            resources = new Dictionary<string, Texture2D>();
        }

        return resources.ContainsKey(tag);
    }

    private Texture2D getBubbleIcon(string tag)
    {
        if(bubbleIcons ==null)
        {
            bubbleIcons = new Dictionary<string, Texture2D>();
        }

        if(bubbleIcons.ContainsKey(tag))
        {
            return bubbleIcons[tag];
        }
        return null;
    }

    private Texture2D getStandardResource(string tag)
    {
        if(resources ==null)
        {
            resources = new Dictionary<string, Texture2D>();
        }

        if(resources.ContainsKey(tag))
        {
            return resources[tag];
        }
        return null;
    }

    /// <summary>
    /// A tag that is already cached reports success at once without downloading. HaveResource also
    /// creates the target map, which LoadResource then adds to.
    /// </summary>
    private void tryLoadResourceFromUrl(PMResourceType type, string tag, string url)
    {
        if(HaveResource(type, tag))
        {
            OnResourcesLoaded(type, tag);
        } else
        {
            StartCoroutine(LoadResource(type, tag, url));
        }
    }

    private void tryLoadResourceFromPath(PMResourceType type, string tag, string path)
    {
        // A tag that is already cached reports success at once; HaveResource also creates the map
        // used by the Add calls below.
        if(HaveResource(type, tag))
        {
            OnResourcesLoaded(type, tag);
        }
        else
        {
            // path is a Resources path, given without the file extension.
            Texture2D texture = (Texture2D)UnityEngine.Resources.Load(path);
            if (texture == null)
            {
                OnFailToLoadResource(type, tag);
            }
            else
            {
                if (type == PMResourceType.bubbles)
                {
                    bubbleIcons.Add(tag, texture);
                }
                else if (type == PMResourceType.resources)
                {
                    resources.Add(tag, texture);
                }
                // Tracked so that later clearing does not destroy an asset texture.
                resourcesFromAssets.Add(texture);
                OnResourcesLoaded(type, tag);
            }
        }
    }

    /// <summary>
    /// Waits for the WWW request; on success the texture goes into the chosen map without entering
    /// resourcesFromAssets, so clearing destroys it, and any error fires the URL failure event.
    /// </summary>
    private IEnumerator LoadResource(PMResourceType type, string tag, string url)
    {
        WWW download = new WWW(url);
        if (PMLogger.DEBUG) PMLogger.Log("DOwnload icon=" + url);
        
        yield return download;
        if (download.isDone && download.error == null)
        {
            if (type == PMResourceType.bubbles)
            {
                bubbleIcons.Add(tag, download.texture);
            }
            else if (type == PMResourceType.resources)
            {
                resources.Add(tag, download.texture);
            }
            OnResourcesLoaded(type, tag);
        }
        else
        {
            Debug.LogWarning("WARNING PMResourcesManager : problem with connections");
            OnFailToLoadUrlResource(type, tag);
        }
    }
}
