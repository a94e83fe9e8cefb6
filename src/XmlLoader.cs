/*
 * Fetches an XML config from a URL, caches the response under the persistent data folder, and
 * turns the children of its config root into a name-to-text dictionary. LoadXml starts the
 * download coroutine. On success the text is saved to disk and parsed; on a network error the
 * cached copy is read back through a file URL; with neither, the fail event fires. A timeout
 * coroutine runs alongside and shares a PMSemafor with the download so that only one of them
 * reports the outcome. Results reach listeners only through XmlLoadEvent and XmlLoadFailEvent, so
 * they should subscribe before LoadXml is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml;
using PM.Utils;

public class XmlLoader : MonoBehaviour
{

    /// <summary>
    /// Holds the last parsed parameters; Init clears it and each parse replaces it with a new
    /// dictionary.
    /// </summary>
    private Dictionary<string, string> xmlParamsDict;

    /// <summary>
    /// Seconds before a pending download is abandoned; this may be replaced once by the local
    /// timeout parameter.
    /// </summary>
    private float timeout = 10f;
    private bool timeoutFromPlist = false;

    /// <summary>
    /// Set by Init rather than by Unity, so it stays null until Init is called.
    /// </summary>
    public static XmlLoader instance;

    public event XmlLoadDelegate XmlLoadEvent;
    public event XmlLoadFailDelegate XmlLoadFailEvent;

    public void OnXmlLoadEvent(Dictionary<string, string> xmlParams)
    {
        if (XmlLoadEvent != null)
        {            XmlLoadEvent(xmlParams);
        }
    }

    public void OnXmlLoadFailEvent(string xmlPath)
    {
        if (XmlLoadFailEvent != null)
        {
            XmlLoadFailEvent(xmlPath);
        }
    }

    /// <summary>
    /// Reads the timeout parameter from PluginManager only until one value parses; after that the
    /// cached value is returned. An empty or unparsable value keeps the default of 10 seconds.
    /// </summary>
    private float GetTimeout()
    {
        float resultTimeout = 0f;

        if (!timeoutFromPlist &&
            PluginManager.GetLocalParameter("timeout") != string.Empty &&
            float.TryParse(PluginManager.GetLocalParameter("timeout"), out resultTimeout))
        {
            timeoutFromPlist = true;
            timeout = resultTimeout;
        }
        return timeout;
    }

    //*********************************************************************************************** 
    #region INIT
    //*********************************************************************************************** 

    public void Init()
    {
        instance = this;
        xmlParamsDict = null;
    }
    #endregion

    //*********************************************************************************************** 
    #region LOADXML
    //*********************************************************************************************** 

    public void LoadXml(string url)
    {
        if (PM.Utils.PMLogger.DEBUG)
        {
            PMLogger.Log("Start loading XML from url: " + url, this);
        }

        // Started by method name, so the coroutine can also be stopped by that name.
        StartCoroutine("LoadXmlFromServer", url);
    }

    private IEnumerator LoadXmlFromServer(string url)
    {
        PMSemafor loadingInProgress = new PMSemafor();

        if (PMLogger.DEBUG) Debug.Log("Start XML COROUTINE " + url);

        WWW XmlServer = new WWW(url);

        // A timeout of zero or less starts no timer, so the download may wait without limit.
        if (GetTimeout() > 0f)
            StartCoroutine(XmlTimeout(XmlServer, loadingInProgress, timeout));

        loadingInProgress.Block();
        yield return XmlServer;
        print("加载完成");
        loadingInProgress.Unblock();
        
        // XmlTimeout calls Block a second time only when its timer ran out while the download was
        // still pending, and it has already raised the fail event in that case, so this branch
        // only logs.
        if (loadingInProgress.IsBlocked)
        {
            if (PMLogger.DEBUG)
            {
                PMLogger.Log("XML TIMEOUT " + timeout + " we are deeply sorry, so sorry");
            }
        }
        else
        {
            // On a network error, the copy cached by an earlier successful load is tried before
            // the load is reported as failed.
            if (XmlServer.isDone == false || XmlServer.error != null)
            {
                Debug.LogWarning("!!! XmlLoader: ERROR XML -> " + XmlServer.error + ". " + XmlServer.url);

                string xmlPathAtPersistentStorage = XmlLoader.GetXmlDirectoryPath();
                // Maps the url to its cache path by dropping the query and replacing the scheme up
                // to its first slash with the cache folder. An http url for host/dir/a.xml with
                // query v=2 becomes the cache folder followed by /host/dir/a.xml.
                xmlPathAtPersistentStorage = XmlLoader.DeleteUrlParameters(url).Replace("https:/", xmlPathAtPersistentStorage).Replace("http:/", xmlPathAtPersistentStorage);

                FileInfo fileInfo = new FileInfo(xmlPathAtPersistentStorage);

                if (fileInfo.Exists)
                {
                    StartCoroutine(LoadXmlFromFile("file://" + xmlPathAtPersistentStorage));
                }
                else
                {
                    OnXmlLoadFailEvent(url);
                }
            }
            else
            {
                string xmlPathAtPersistentStorage = XmlLoader.GetXmlDirectoryPath();
                xmlPathAtPersistentStorage = XmlLoader.DeleteUrlParameters(url).Replace("https:/", xmlPathAtPersistentStorage).Replace("http:/", xmlPathAtPersistentStorage);

                FileInfo fileInfo = new FileInfo(xmlPathAtPersistentStorage);
                if (fileInfo.Directory.Exists == false)
                {
                    // A file already sitting where the folder must go would make CreateDirectory
                    // throw, so the load is reported as failed instead.
                    if(File.Exists(fileInfo.DirectoryName))
                    {
                        Debug.LogError("IOException: Cannot create: "+ fileInfo.DirectoryName + " - file with this name exists! Can not create directory with same name as file!");
                        OnXmlLoadFailEvent(url);
                        yield break; // nie uda siê zapisaæ bo jest plik o takiej samej nazwie jak potrzebny katalog!
                    }
                    Directory.CreateDirectory(fileInfo.Directory.FullName);
                }

                // A failed write is only logged; parsing below still uses the downloaded text, so
                // only the cached copy is lost.
                try
                {if(PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("XmlLoader :: WriteAllText in File :: " + xmlPathAtPersistentStorage);
		System.IO.File.WriteAllText(xmlPathAtPersistentStorage, XmlServer.text);}
                catch (Exception e){
                	Debug.Log("ERROR: XmlLoader: LoadXmlFromServer: File.WriteAllText -> method stopped " + e.Message);
                }

                ReadXmlFromFile(XmlServer.text, XmlServer.url); // odczyt danych z pliku source
            }
        }

        yield break;
    }

    public static string DeleteUrlParameters(string url)
    {
        // Only a '?' after the first character cuts the string: a?b becomes a, while ?a is
        // returned unchanged.
        int index = url.IndexOf('?');
        if (index > 0)
            return url.Substring(0, url.IndexOf('?'));

        return url;
    }

    private string GetConfigPath(string url)
    {
        return "";
    }
    #endregion

    //*********************************************************************************************** 
    #region LOADFROMFILE
    //*********************************************************************************************** 

    private IEnumerator LoadXmlFromFile(string filePath)
    {
        if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("LoadXmlFromFile: " + filePath, this);
        // Reads the cached copy through WWW with a file url, in the same way as a download.
        WWW fileWWW = new WWW(filePath);
        yield return fileWWW;
        if (fileWWW.isDone == false || fileWWW.error != null)
        {
            OnXmlLoadFailEvent(filePath);
        }
        else
        {
            ReadXmlFromFile(fileWWW.text, fileWWW.url);
        }
        yield break;
    }
    #endregion

    //*********************************************************************************************** 
    #region TIMEOUT
    //*********************************************************************************************** 

    private IEnumerator XmlTimeout(WWW www, PMSemafor loadingInProgress, float timeout)
    {
        // Polls once per frame against real time, so Time.timeScale does not stretch the timeout.
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < timeout)
        {
            yield return new WaitForEndOfFrame();
        }

        // Acts only if the download is still pending; in that case it reports the failure and
        // disposes the request itself.
        if(loadingInProgress.IsBlocked)
        {
            if (PMLogger.DEBUG) PMLogger.Log("DISPOSO XMLO");
            loadingInProgress.Block();
            OnXmlLoadFailEvent(www.url);
            www.Dispose(); // disposed WWW non blocking - LoadXml should not wait for this method to end
        }

        yield break;
    }
    #endregion

    //*********************************************************************************************** 
    #region READ
    //*********************************************************************************************** 

    private void ReadXmlFromFile(string xmlFileText, string xmlFileUrl)
    {
        xmlParamsDict = new Dictionary<string, string>();
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, DTDs and external entities referenced by the text are not fetched.
        xmlDoc.XmlResolver = null;

        try
        {
            xmlDoc.LoadXml(xmlFileText);
        }
        catch (System.Exception ex)
        {
            Debug.Log("Exception during Read XML From file: " + ex.Message);
            OnXmlLoadFailEvent(xmlFileUrl);
            return;
        }

        XmlNode configNode = null;
        // Looks only at top-level nodes for an element named config; nested config elements are
        // not found.
        for (int i = 0; i != xmlDoc.ChildNodes.Count; i++)
        {
            if (xmlDoc.ChildNodes[i].Name.Equals("config"))
                configNode = xmlDoc.ChildNodes[i];
        }

        if (configNode != null)
        {
            for (int i = 0; i != configNode.ChildNodes.Count; i++)
            {
                XmlNode node = configNode.ChildNodes[i];
                // using clear ContainsKey to prevent exceptions
                if (!xmlParamsDict.ContainsKey(node.Name.Trim()))
                    xmlParamsDict.Add(node.Name.Trim(), node.InnerText.Trim());
            }
        }

        // Fires even when there is no config node, in which case the dictionary is empty.
        OnXmlLoadEvent(xmlParamsDict);
    }

    /// <summary>
    /// Advances the reader one node and compares its value exactly with true or false. Any other
    /// text, including a different case, logs a warning and returns false.
    /// </summary>
    private bool CheckXMLNodeValue(XmlReader reader)
    {
        reader.Read();

        if (reader.Value == "true")
        {
            return true;
        }
        else if (reader.Value == "false")
        {
            return false;
        }
        else
        {
            Debug.LogWarning("Bad value in XML node. Value: " + reader.Value + " (should be true/false).");
            return false;
        }
    }
    #endregion

    /// <summary>
    /// Builds the PMXmls folder path under persistent data and creates the folder if it is missing,
    /// so even a path lookup touches the disk.
    /// </summary>
    public static string GetXmlDirectoryPath()
    {
        string leafPath =
            PMUtils.PersistentDataPath + PMUtils.DirSeparator +
                "PMXmls";

        if (Directory.Exists(leafPath) == false)
            Directory.CreateDirectory(leafPath);

        
        return leafPath;
    }
}
