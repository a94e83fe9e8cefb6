/*
 * Keeps a registry of tagged resources and hands out reference-counted objects, with results
 * reported through two static events. Each entry is a Unity Resources path, a file under the
 * persistent PMResources directory, or a URL, and the registry is saved to disk after each add or
 * delete. A single hidden instance is created on the first static call and does all the work. URL
 * entries wait in cachingQueue and are downloaded one at a time by a coroutine. A successful
 * download is saved as a PNG file entry, and a failed one is queued again further back. Demanded
 * tags jump ahead of background caching, and Update retries automatic caching every
 * WAIT_BEFORE_NEXT_CACHE frames.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PM.Utils;
using PMResources;

public class PMNewResourceManager : MonoBehaviour
{
    //***************** FIELDS ******************//

        private const int WAIT_BEFORE_NEXT_CACHE = 20000;

        /// <summary>
        /// Maps each tag to its path, type and place, and holds the on-demand flag; SerializeInfo
        /// writes it to resourcesPath + "/resourcesInfo".
        /// </summary>
        private PMResources.PMResourcesInfo resourcesInfo = null;
        /// <summary>
        /// Set once, when the instance is created; file entries keep a path beginning with "/" that
        /// is appended to it.
        /// </summary>
        private static string resourcesPath = null;

        /// <summary>
        /// Tags of URL entries waiting to download, with index 0 next. It stays null until a queue
        /// helper first creates it, so DownloadNextResource and RemoveFromCachingQueue check for
        /// null.
        /// </summary>
        private List<string> cachingQueue = null;
        /// <summary>
        /// Failed attempts per queued tag. The entry is removed when its tag is dequeued, and
        /// AddToCachingQueue orders texture tags by this count.
        /// </summary>
        private Dictionary<string, int> numberOfTry = null;
        private int frameCounter = 0;

        /// <summary>
        /// True from the start of DownloadResource until it ends in success or failure; while set,
        /// DownloadNextResource starts nothing.
        /// </summary>
        private bool downloadingInProgress = false;
        /// <summary>
        /// Tag of the running download. IsResourceInUse reports it as not in use, so the download's
        /// own addResource call can replace its URL entry.
        /// </summary>
        private string downloadingResource = null;

        /// <summary>
        /// Objects handed out to callers; loadedResourcesSemafor holds how many handouts of each
        /// tag have not been released yet.
        /// </summary>
        private Dictionary<string, UnityEngine.Object> loadedResources = null;
        private Dictionary<string, int> loadedResourcesSemafor = null;

        /// <summary>
        /// Tags whose download was asked for by LoadResource. When their download ends, an event
        /// fires and the texture stays in memory instead of being destroyed.
        /// </summary>
        private HashSet<string> loadingByDemand = null;

    //************* STATIC INTERFACE ************//

        private static PMNewResourceManager instance = null;
    
        /// <summary>
        /// Lazily builds the manager on first use; every public static member goes through here.
        /// </summary>
        private static PMNewResourceManager Instance
        {
            get 
            {
                if(instance == null)
                {
                    GameObject go = new GameObject("PMNewResourceManager");
                    instance = go.AddComponent<PMNewResourceManager>();
                    // Parenting under a PluginManager ties the manager's lifetime to it; without
                    // one, DontDestroyOnLoad keeps it across scene loads.
                    PluginManager pm = (PluginManager)GameObject.FindObjectOfType(typeof(PluginManager));
                    if (pm != null)
                    {
                        go.transform.parent = pm.transform;
                    }
                    else
                    {
                        DontDestroyOnLoad(go);
                    }

                    // These collections must exist before the registry is loaded and queued below,
                    // because the queue helpers and load paths read them.
                    instance.loadedResources = new Dictionary<string, UnityEngine.Object>();
                    instance.loadedResourcesSemafor = new Dictionary<string, int>();
                    // resourcesPath is needed before the registry file check that follows.
                    resourcesPath = instance.GetResourcesDirectoryPath();
                    instance.loadingByDemand = new HashSet<string>();
                    

                    // Entries still marked url were never downloaded, because a finished download
                    // turns its entry into normal_file; so only pending URLs are queued again,
                    // each with try count 0.
                    if (System.IO.File.Exists(resourcesPath + "/resourcesInfo"))
                    {
                        instance.DeserializeInfo();
                        foreach (string tag in instance.resourcesInfo.resources.Keys)
                        {
                            if (instance.resourcesInfo.resources[tag].place == PMNResourcePlace.url)
                            {
                                instance.AddToCachingQueue(tag);
                            }
                        }
                        if (!instance.resourcesInfo.cacheOnlyOnDemand)
                        {
                            instance.StartAutomaticCaching();
                        }
                    }
                    else
                    {
                        // With no saved registry, an empty one in on-demand mode is used;
                        // StartAutomaticCaching then does nothing because cachingQueue is still
                        // null.
                        instance.resourcesInfo = new PMResources.PMResourcesInfo();
                        instance.resourcesInfo.resources = new Dictionary<string, PMResources.PMResource>();
                        instance.resourcesInfo.cacheOnlyOnDemand = true;
                        instance.StartAutomaticCaching();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Raised with the object and its tag once a load succeeds, either during the LoadResource
        /// call or later from a coroutine.
        /// </summary>
        public static event PMNAction<UnityEngine.Object, string> ResourceLoadedEvent;

        public static event PMNAction<string> FailToLoadResourceEvent;
    
        //************** INTERFACE **************//

        public static bool ChacheOnlyOnDemand
        {
            get
            {
                // The getter and setter change only the in-memory flag; it reaches disk with the
                // next SerializeInfo, after an add or delete.
                return Instance.resourcesInfo.cacheOnlyOnDemand;
            }
            set
            {
                Instance.resourcesInfo.cacheOnlyOnDemand = value;
                if (value)
                {
                    Instance.StopAutomaticCaching();
                }
                else
                {
                    // Turning automatic mode on starts the head of the queue at once, if nothing
                    // is downloading.
                    Instance.StartAutomaticCaching();
                }
            }
        }

        private static void OnResourceLoaded(UnityEngine.Object obj, string tag)
        {
            // A null check is needed because an event with no subscribers is null.
            if(ResourceLoadedEvent != null)
            {
                ResourceLoadedEvent(obj, tag);
            }
        }

        private static void OnFailToLoadResource(string tag)
        {
            if(FailToLoadResourceEvent != null)
            {
                FailToLoadResourceEvent(tag);
            }
        }

        public static void AddResourceFromUnity(PMNResourceType type, string tag, string resourcePath)
        {
            Instance.addResource(type, tag, resourcePath);
        }

        /// <summary>
        /// reloadIfExist matters only when the tag already holds a downloaded file; an existing url
        /// or unity_resource entry is always replaced.
        /// </summary>
        public static void AddResourceFromInternet(PMNResourceType type, string tag, string url, bool reloadIfExist)
        {
            Instance.addResource(type, tag, url, reloadIfExist);
        }

        /// <summary>
        /// Only a Texture2D is accepted; it is written as a PNG file and registered as normal_file.
        /// </summary>
        public static void AddResourceAsObject(PMNResourceType type, string tag, UnityEngine.Object obj)
        {
            Instance.addResource(type, tag, obj);
        }

        public static bool IsReourceExist(string tag)
        {
            return Instance.isReourceExist(tag);
        }

        public static void DeleteResource(string tag)
        {
            Instance.deleteResource(tag);
        }

        public static void ReleaseResource(string tag)
        {
            // Call once for each successful LoadResource or TryGetLoadedResource; the object is
            // unloaded when the count reaches zero.
            Instance.releaseResource(tag);
        }

        public static bool IsResourceLoaded(string tag)
        {
            return Instance.isResourceLoaded(tag);
        }

        public static bool TryGetLoadedResource(string tag, out UnityEngine.Object obj)
        {
            // Succeeds at once only for objects already loaded or for Unity resources. File and
            // URL entries return false here and need LoadResource.
            return Instance.tryGetLoadedResource(tag, out obj);
        }

        public static void LoadResource(string tag, bool useFIFO = false)
        {
            Instance.loadResource(tag, useFIFO);
        }

    //************* INTERNAL CALLS **************//

        private void addResource(PMNResourceType type, string tag, string resourcePath)
        {
            // A tag whose object is loaded cannot be replaced. The single & evaluates both checks,
            // and neither has side effects.
            if (isReourceExist(tag) & IsResourceInUse(tag))
            {
                if (PMLogger.DEBUG)
                {
                    PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS IN USE, ADDING RESOURCE IMPOSSIBLE");
                }
                return;
            }

            PMResources.PMResource res = new PMResources.PMResource();
            res.path = resourcePath;
            res.type = type;
            // For this place, path is a Resources.Load path, not a file path.
            res.place = PMNResourcePlace.unity_resource;

            if (isReourceExist(tag))
            {
                // The old entry is removed first so the Add below does not throw on a duplicate
                // key; deleteResource also deletes an old file or dequeues an old URL.
                deleteResource(tag);
            }

            resourcesInfo.resources.Add(tag, res);

            SerializeInfo();
        }

        private void addResource(PMNResourceType type, string tag, string url, bool reloadIfExist)
        {
            if (isReourceExist(tag) & IsResourceInUse(tag))
            {
                if (PMLogger.DEBUG)
                {
                    PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS IN USE, ADDING RESOURCE IMPOSSIBLE");
                }
                return;
            }

            if (isReourceExist(tag))
            {
                if ((resourcesInfo.resources[tag].place == PMNResourcePlace.normal_file) && (!reloadIfExist))
                {
                    if(PMLogger.DEBUG)
                    {
                        PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS EXIST AND NO NEED TO DOWNLOAD HIM AGAIN");
                    }
                    return;
                }
                else
                {
                    deleteResource(tag);
                }
            }

            PMResources.PMResource res = new PMResources.PMResource();
            res.path = url;
            res.type = type;
            res.place = PMNResourcePlace.url;
            resourcesInfo.resources.Add(tag, res);

            AddToCachingQueue(tag);

            // In on-demand mode the URL waits in the queue until LoadResource asks for it.
            if (!resourcesInfo.cacheOnlyOnDemand)
            {
                DownloadNextResource();
            }

            SerializeInfo();
        }

        private void addResource(PMNResourceType type, string tag, UnityEngine.Object obj)
        {
            if (isReourceExist(tag) & IsResourceInUse(tag))
            {
                if (PMLogger.DEBUG)
                {
                    PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS IN USE, ADDING RESOURCE IMPOSSIBLE");
                }
                return;
            }

            if (obj is Texture2D)
            {
                PMResources.PMResource res = new PMResources.PMResource();
                // The file is written under resourcesPath as the bare tag with no extension,
                // though its content is PNG.
                res.path = "/" + tag;
                res.type = type;
                res.place = PMNResourcePlace.normal_file;

                if (isReourceExist(tag))
                {
                    deleteResource(tag);
                }

                Texture2D originalTexture = obj as Texture2D;
                // The file is written before the entry is registered and the registry saved.
                SaveTexToFile(originalTexture, resourcesPath + res.path);
                resourcesInfo.resources.Add(tag, res);

                SerializeInfo();
            }
            else
            {
                if (PMLogger.DEBUG)
                {
                    // Objects other than textures are only logged and are not added.
                    PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " HAVE TYPE THAT IS NOT RECOGINZED, PM WILL NOT ADD THIS RESOURCE");
                }
            }
        }

        private void addResourcePVR(string tag, byte[] bytes)
        {
            if (isReourceExist(tag) & IsResourceInUse(tag))
            {
                if (PMLogger.DEBUG)
                {
                    PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS IN USE, ADDING RESOURCE IMPOSSIBLE");
                }
                return;
            }

            // An empty array is refused; otherwise the bytes are written unchanged to tag +
            // ".pvr".
            if (bytes.Length > 0)
            {
                PMResources.PMResource res = new PMResources.PMResource();
                res.path = "/" + tag + ".pvr";
                res.type = PMNResourceType.texture;
                res.place = PMNResourcePlace.normal_file;

                if (isReourceExist(tag))
                {
                    deleteResource(tag);
                }

                System.IO.File.WriteAllBytes(resourcesPath + res.path, bytes);
                resourcesInfo.resources.Add(tag, res);
                SerializeInfo();
            }
            else
            {
                if (PMLogger.DEBUG)
                {
                    PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " HAVE TYPE THAT IS NOT RECOGINZED, PM WILL NOT ADD THIS RESOURCE");
                }
            }
        }

        private bool isReourceExist(string tag)
        {
            return resourcesInfo.resources.ContainsKey(tag);
        }

        private void deleteResource(string tag)
        {
            if (!isReourceExist(tag))
            {
                if (PMLogger.DEBUG)
                {
                    PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS NOT EXIST, DELETING RESOURCE IMPOSSIBLE");
                }
                return;
            }
            if (IsResourceInUse(tag))
            {
                if (PMLogger.DEBUG)
                {
                    PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS IN USE, DELETING RESOURCE IMPOSSIBLE");
                }
                return;
            }

            // Only normal_file entries own a file on disk; url entries are dropped from the queue,
            // and unity_resource entries only leave the registry.
            if (resourcesInfo.resources[tag].place == PMNResourcePlace.normal_file)
            {
                System.IO.File.Delete(resourcesPath + resourcesInfo.resources[tag].path);
            }
            else if (resourcesInfo.resources[tag].place == PMNResourcePlace.url)
            {
                RemoveFromCachingQueue(tag);
            }

            resourcesInfo.resources.Remove(tag);
            SerializeInfo();
        }

        private void releaseResource(string tag)
        {
            // Unknown or already-unloaded tags are ignored, so extra releases do nothing.
            if (!loadedResources.ContainsKey(tag))
            {
                return;
            }

            loadedResourcesSemafor[tag]--;
            // Example: loaded twice gives a count of 2; the first release leaves 1, and the second
            // reaches 0 and unloads.
            if (loadedResourcesSemafor[tag] <= 0)
            {
                // Assets from Resources.Load are unloaded through Resources; textures this class
                // created are destroyed instead.
                if (resourcesInfo.resources[tag].place == PMNResourcePlace.unity_resource)
                {
                    Resources.UnloadAsset(loadedResources[tag]);
                }
                else
                {
                    Destroy(loadedResources[tag]);
                }

                loadedResources.Remove(tag);
                loadedResourcesSemafor.Remove(tag);
            }
        }

        private bool isResourceLoaded(string tag)
        {
            return loadedResources.ContainsKey(tag);
        }

        private bool tryGetLoadedResource(string tag, out UnityEngine.Object obj)
        {
            obj = null;
            if (!resourcesInfo.resources.ContainsKey(tag))
            {
                if (PMLogger.DEBUG)
                {
                    PMLogger.Log("PMNewResourcesManager DON'T HAVE RESOURCE " + tag);
                }
                return false;
            }

            if (loadedResources.ContainsKey(tag))
            {
                // Each success adds a reference that the caller must release.
                loadedResourcesSemafor[tag]++;
                obj = loadedResources[tag];

                return true;
            }

            if (resourcesInfo.resources[tag].place == PMNResourcePlace.unity_resource)
            {
                obj = Resources.Load(resourcesInfo.resources[tag].path);
                if (obj != null)
                {
                    loadedResources.Add(tag, obj);
                    loadedResourcesSemafor.Add(tag, 1);

                    return true;
                }
            }

            return false;
        }

        private void loadResource(string tag, bool useFIFO)
        {
            if(PMLogger.DEBUG)
            {
                PMLogger.Log("LoadResource: " + tag, this);
            }
            // Each branch below either raises an event before returning, starts a coroutine that
            // raises one later, or queues a download.
            if (!resourcesInfo.resources.ContainsKey(tag))
            {
                if (PMLogger.DEBUG)
                {
                    PMLogger.Log("DON'T HAVE RESOURCE: " + tag, this);
                }
                OnFailToLoadResource(tag);
                return;
            }

            if (loadedResources.ContainsKey(tag))
            {
                // Already loaded: the count grows and ResourceLoadedEvent fires before
                // LoadResource returns.
                loadedResourcesSemafor[tag]++;
                OnResourceLoaded(loadedResources[tag], tag);
            }
            else if (resourcesInfo.resources[tag].place == PMNResourcePlace.unity_resource)
            {
                UnityEngine.Object obj = Resources.Load(resourcesInfo.resources[tag].path);
                if (obj != null)
                {
                    loadedResourcesSemafor.Add(tag, 1);
                    loadedResources.Add(tag, obj);
                    OnResourceLoaded(obj, tag);
                }
                else
                {
                    OnFailToLoadResource(tag);
                }
            }
            else if (resourcesInfo.resources[tag].place == PMNResourcePlace.normal_file && resourcesInfo.resources[tag].type == PMNResourceType.texture)
            {
                // The coroutine is started by name, so renaming LoadTextureFromFile breaks this
                // call without a compile error.
                StartCoroutine("LoadTextureFromFile", tag);
            }
            else if (resourcesInfo.resources[tag].place == PMNResourcePlace.url)
            {
                // FIFO places the tag after tags demanded earlier; otherwise it jumps to the front
                // of the queue.
                if (useFIFO)
                {
                    AddToCachingQueueAsDemandResource(tag);
                }
                else
                {
                    MoveToStartOfCachingQueue(tag);
                }

                if (!loadingByDemand.Contains(tag))
                {
                    loadingByDemand.Add(tag);
                }
                // If another download is running, this does nothing; ResourceDownloadComplete or
                // ResourceDownloadFail starts the next one.
                DownloadNextResource();
            }
            else
            {
                if (PMLogger.DEBUG)
                {
                    PMLogger.Log("PMNewResourceManager CAN'T LOAD RESOURCE " + tag);
                }
                OnFailToLoadResource(tag);
            }
        }
        
    //***************** CALLBACKS ******************//

        private IEnumerator LoadTextureFromFile(string tag)
        {
            string path = GetCorrectResourcesPath(resourcesPath + resourcesInfo.resources[tag].path);
            if(PMLogger.DEBUG)
            {
                PMLogger.Log("file://" + path, this);
            }

            // The file may have been removed since the entry was written, which raises the failure
            // event.
            if (resourcesInfo.resources.ContainsKey(tag) && System.IO.File.Exists(path))
            {
                if(PMLogger.DEBUG)
                {
                    PMLogger.Log("file://" + path, PMLogLevel.LOW, this);
                }

                WWW www = new WWW("file://" + path);
                yield return www;

                // The loaded image is copied into a texture made by LoadWwwTextureIgnoreHalfRes,
                // and clamped so edges do not wrap.
                Texture2D tex = LoadWwwTextureIgnoreHalfRes(www);
                tex.wrapMode = TextureWrapMode.Clamp;

                // Two loads of the same file can both run this coroutine. The first adds the tag
                // with count 1, and the second raises it to 2 and stores its own texture.
                if (loadedResources.ContainsKey(tag))
                {
                    loadedResourcesSemafor[tag]++;
                    loadedResources[tag] = tex;
                }
                else
                {
                    loadedResourcesSemafor.Add(tag, 1);
                    loadedResources.Add(tag, tex);
                }

                OnResourceLoaded(tex, tag);
            }
            else
            {
                OnFailToLoadResource(tag);
            }
        }

        private IEnumerator DownloadResource(PMDownloadedResource res)
        {
            // Both flags are set before the first yield, so they hold as soon as StartCoroutine
            // returns and block a second download.
            downloadingInProgress = true;
            downloadingResource = res.tag;

            WWW www = new WWW(res.url);
            if (PMLogger.DEBUG)
            {
                PMLogger.Log("PMNewResourcesManager START DOWNLOAD RESOURCE " + res.tag);
            }
            yield return www;

            if (www.isDone && String.IsNullOrEmpty(www.error))
            {
                if (res.type == PMNResourceType.texture)
                {
                    Texture2D tex = LoadWwwTextureIgnoreHalfRes(www);
                    if (tex != null)
                    {
                        // This saves the PNG and replaces the url entry with a normal_file one.
                        // That works because IsResourceInUse skips downloadingResource.
                        addResource(res.type, res.tag, tex);
                        if (loadingByDemand.Contains(res.tag))
                        {
                            // The demand's reference is counted in ResourceDownloadComplete.
                            loadedResources.Add(res.tag, tex);
                            loadedResourcesSemafor.Add(res.tag, 0);
                        }
                        else
                        {
                            // A background download is only cached on disk, so its in-memory
                            // texture is destroyed once saved.
                            Destroy(tex);
                        }

                        // The flags are cleared before ResourceDownloadComplete so that it can
                        // start the next download.
                        downloadingInProgress = false;
                        downloadingResource = null;
                        ResourceDownloadComplete(res);
                    }
                    else
                    {
                        downloadingInProgress = false;
                        downloadingResource = null;
                        ResourceDownloadFail(res);
                    }
                }
            }
            else
            {
                downloadingInProgress = false;
                downloadingResource = null;

                if (PMLogger.DEBUG)
                {
                    Debug.LogWarning("PMNewResourcesManager WARNING DOWNLOAD RESOURCE " + res.tag);
                }
                ResourceDownloadFail(res);
            }

        }
    
        /// <summary>
        /// The decoded texture is read only for its width and height, then destroyed. The image is
        /// loaded again into a new ETC2_RGB texture with no mipmaps, which the caller owns.
        /// </summary>
        private Texture2D LoadWwwTextureIgnoreHalfRes(WWW www)
        {
            Texture2D downloaded = www.texture;
            Texture2D tex = new Texture2D(downloaded.width, downloaded.height, TextureFormat.ETC2_RGB, false);
            Destroy(downloaded);
            www.LoadImageIntoTexture(tex);
            return tex;
        }

        private void ResourceDownloadComplete(PMDownloadedResource res)
        {
            if(PMLogger.DEBUG)
            {
                PMLogger.Log("ResourceDownloadComplete: " + res.tag + " - " + res.url, this);
            }
            if (loadingByDemand.Contains(res.tag))
            {
                loadingByDemand.Remove(res.tag);
                // The tag can be missing here if the texture was not stored under it, which raises
                // the failure event.
                if (loadedResources.ContainsKey(res.tag))
                {
                    loadedResourcesSemafor[res.tag]++;
                    OnResourceLoaded(loadedResources[res.tag], res.tag);
                }
                else
                {
                    OnFailToLoadResource(res.tag);
                }
            }

            if (!resourcesInfo.cacheOnlyOnDemand)
            {
                DownloadNextResource();
            }
            else
            {
                // In on-demand mode the queue moves on only when its head was demanded, so
                // background entries stay queued.
                if (cachingQueue.Count > 0)
                {
                    if (loadingByDemand.Contains(cachingQueue[0]))
                    {
                        DownloadNextResource();
                    }
                }
            }
        }

        private void ResourceDownloadFail(PMDownloadedResource res)
        {
            if (loadingByDemand.Contains(res.tag))
            {
                loadingByDemand.Remove(res.tag);

                // A demanded tag is reported as failed once. Its demand mark is removed, so a
                // later retry of the same URL raises no event.
                OnFailToLoadResource(res.tag);
            }

            // Requeued with the try count raised by one, and placed after every entry whose count
            // is at most the new one. Example: with [a(0), b(1), c(3)], a tag at count 1 becomes 2
            // and goes between b and c.
            AddToCachingQueue(res.tag, res.tryCount + 1);
            if (!resourcesInfo.cacheOnlyOnDemand)
            {
                DownloadNextResource();
            }
            else
            {
                if (cachingQueue.Count > 0)
                {
                    if (loadingByDemand.Contains(cachingQueue[0]))
                    {
                        DownloadNextResource();
                    }
                }
            }
        }
    
    //***************** UTILITIES ******************//

        private PMDownloadedResource PrepareResource(string tag, int tryCount)
        {
            // Takes a copy of the tag's type and URL together with the try count for the
            // coroutine.
            PMDownloadedResource res = new PMDownloadedResource();
            res.tag = tag;
            res.type = resourcesInfo.resources[res.tag].type;
            res.url = resourcesInfo.resources[res.tag].path;
            res.tryCount = tryCount;

            return res;
        }

        private void StartAutomaticCaching()
        {
            DownloadNextResource();
        }

        private void StopAutomaticCaching()
        {
        }

        private void CanTryNextCache()
        {
            // Remote parameter PMNRM_AUTOMATIC_CACHE set to "false" in any letter case turns off
            // these periodic attempts.
            if (!resourcesInfo.cacheOnlyOnDemand && PluginManager.GetRemoteParameter("PMNRM_AUTOMATIC_CACHE").ToUpper()!= "FALSE")
            {
                DownloadNextResource();
            }
        }

        private void DownloadNextResource()
        {
            if (cachingQueue != null && cachingQueue.Count > 0 && !downloadingInProgress)
            {
                // The try count is read before the tag leaves both the queue and numberOfTry. The
                // coroutine is started by name, so DownloadResource must keep that name.
                PMDownloadedResource res = PrepareResource(cachingQueue[0], numberOfTry[cachingQueue[0]]);
                cachingQueue.RemoveAt(0);
                numberOfTry.Remove(res.tag);

                StartCoroutine("DownloadResource", res);
            }
        }

        private void RemoveFromCachingQueue(string tag)
        {
            if (cachingQueue != null)
            {
                cachingQueue.Remove(tag);
                numberOfTry.Remove(tag);
            }
        }

        private void MoveToStartOfCachingQueue(string tag)
        {
            if (cachingQueue == null)
            {
                cachingQueue = new List<string>();
                numberOfTry = new Dictionary<string, int>();
            }

            if (cachingQueue.Contains(tag))
            {
                cachingQueue.Remove(tag);
            }
            // A demand without FIFO goes to the front, and its try count is reset to 0.
            cachingQueue.Insert(0, tag);

            if (numberOfTry.ContainsKey(tag))
            {
                numberOfTry[tag] = 0;
            }
            else
            {
                numberOfTry.Add(tag, 0);
            }
        }

        private void AddToCachingQueueAsDemandResource(string tag)
        {
            if (cachingQueue == null)
            {
                cachingQueue = new List<string>();
                numberOfTry = new Dictionary<string, int>();
            }

            if (cachingQueue.Contains(tag))
            {
                cachingQueue.Remove(tag);
            }

            int index = -1;
            // Finds the first tag not demanded. Example: with [d1, d2, n1] and d1, d2 demanded,
            // the tag goes in at index 2, giving [d1, d2, tag, n1]; if every tag is demanded or
            // the queue is empty, it is appended.
            for (int i = 0; i != cachingQueue.Count; ++i)
            {
                if (!loadingByDemand.Contains(cachingQueue[i]))
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
            {
                cachingQueue.Add(tag);
            }
            else
            {
                cachingQueue.Insert(index, tag);
            }


            if (numberOfTry.ContainsKey(tag))
            {
                numberOfTry[tag] = 0;
            }
            else
            {
                numberOfTry.Add(tag, 0);
            }
        }

        private void AddToCachingQueue(string tag)
        {
            AddToCachingQueue(tag, 0);
        }

        private void AddToCachingQueue(string tag, int tryCount)
        {
            if (cachingQueue == null)
            {
                cachingQueue = new List<string>();
                numberOfTry = new Dictionary<string, int>();
            }

            // The tag must already be registered, because its type is read here; only textures can
            // be queued.
            if (resourcesInfo.resources[tag].type == PMNResourceType.texture)
            {
                bool inserted = false;
                // Scans from the back and inserts after the last entry whose count is at most
                // tryCount. Example: tryCount 0 with [a(0), b(2)] gives [a, tag, b]; if no entry
                // qualifies, the tag goes to the front.
                for (int i = cachingQueue.Count - 1; i >= 0; --i)
                {
                    // A queued tag with no count is treated as 0, so the lookup below cannot
                    // throw.
                    if (!numberOfTry.ContainsKey(cachingQueue[i]))
                    {
                        numberOfTry.Add(cachingQueue[i], 0);
                    }
                    if (numberOfTry[cachingQueue[i]] <= tryCount)
                    {
                        cachingQueue.Insert(i + 1, tag);
                        if (numberOfTry.ContainsKey(tag))
                        {
                            numberOfTry[tag] = tryCount;
                        }
                        else
                        {
                            numberOfTry.Add(tag, tryCount);
                        }

                        inserted = true;
                        break;
                    }
                }

                if (!inserted)
                {
                    cachingQueue.Insert(0, tag);
                    if (numberOfTry.ContainsKey(tag))
                    {
                        numberOfTry[tag] = tryCount;
                    }
                    else
                    {
                        numberOfTry.Add(tag, tryCount);
                    }
                }
            }
            else
            {
                if (PMLogger.DEBUG)
                {
                    PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " HAVE TYPE NOT SUPPORTED TO DOWNLOAD");
                }
            }
        }

        private bool IsResourceInUse(string tag)
        {
			// The tag being downloaded is never reported as in use, so its own completion can
			// replace the entry.
			if (downloadingResource == tag)
            {
                return false;
            }

            if (loadedResources.ContainsKey(tag))
            {
                return true;
            }

            return false;
        }

        private void SaveTexToFile(Texture2D tex, string fileName)
        {
            // Encode texture into PNG
            System.IO.File.WriteAllBytes(fileName, tex.EncodeToPNG());
        }

        private void SerializeInfo()
        {
            if (resourcesInfo != null)
            {
                if (!resourcesInfo.Serialize(resourcesPath + "/resourcesInfo"))
                {
                    // A failed save is only logged; the in-memory registry still holds the change.
                    PMLogger.Log("ERROR WHILE RESOURCES SERIALIZATION");
                }
            }
        }

        private void DeserializeInfo()
        {
            resourcesInfo = new PMResources.PMResourcesInfo();
            // A missing or unreadable file gives an empty registry in automatic mode;
            // StartAutomaticCaching finds no queue yet and does nothing.
            if (!System.IO.File.Exists(resourcesPath + "/resourcesInfo") || !resourcesInfo.DeserializeAndLoad(resourcesPath + "/resourcesInfo"))
            {
                resourcesInfo = new PMResources.PMResourcesInfo();
                instance.resourcesInfo.resources = new Dictionary<string, PMResources.PMResource>();
                instance.resourcesInfo.cacheOnlyOnDemand = false;
                instance.StartAutomaticCaching();
            }
        }

        private string GetCorrectResourcesPath(string path)
        {
            // Returns the path unchanged.
            return path;
        }

        private string GetResourcesDirectoryPath()
        {
            // The directory is created if needed, so later file writes can assume it exists.
            string path = PMUtils.PersistentDataPath + PMUtils.DirSeparator + "PMResources";
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            return path;
        }
    
        //**************** SYSTEM EVENTS ****************//

        private void Update()
        {
            // Counts frames and resets after each attempt; see WAIT_BEFORE_NEXT_CACHE for the
            // period.
            frameCounter++;
            if (frameCounter > WAIT_BEFORE_NEXT_CACHE)
            {
                CanTryNextCache();
                frameCounter = 0;
            }
        }
    
}
