/*
 * Downloads XML configs over HTTP one at a time and reports each result through two events. It
 * also saves and loads config text in a PMLocalConfigs folder under the persistent data path.
 * DownloadConfig starts a coroutine that holds a busy flag, and requests made while busy are
 * logged and dropped. Awake builds the folder path, so loading and saving depend on it having run.
 * XmlResolver is set to null so parsing does not fetch external resources.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using PM.Utils;

public class PMConfigDownloader : MonoBehaviour
{
    /// <summary>
    /// Raised with the URL and the parsed document after a successful download.
    /// </summary>
    public System.Action<string, XmlDocument> ConfigDownloadedEvent;
    /// <summary>
    /// Raised with the URL and a message for an HTTP error, an empty body, or a parse exception.
    /// </summary>
    public System.Action<string, string> ConfigDownloadFailedEvent;

    private string localConfigSaveDir;

    private bool downloading = false;
    private string downloadingUrl;

    #region function
    void Awake()
    {
        localConfigSaveDir = PMUtils.PersistentDataPath + PMUtils.DirSeparator + "PMLocalConfigs" + PMUtils.DirSeparator;
    }

    void OnConfigDownloaded(string url, XmlDocument xmlDoc)
    {
        if (ConfigDownloadedEvent != null)
        {
            ConfigDownloadedEvent(url, xmlDoc);
        }
    }

    void OnConfigDownloadFailed(string url, string errorMessage)
    {
        if (ConfigDownloadFailedEvent != null)
        {
            ConfigDownloadFailedEvent(url, errorMessage);
        }
    }

    #endregion

    #region public
    public void DownloadConfig(string url)
    {
        // Overlapping requests are not queued. The caller must ask again after one of the events
        // fires.
        if (downloading)
        {
            if (PMLogger.DEBUG)
            {
                PMLogger.Log("Can't download config: " + url + ". Already downloading: " + downloadingUrl, this);
            }
        }
        else
        {
            StartCoroutine(DownloadConfigCoroutine(url));
        }
    }

    /// <summary>
    /// Returns null when the file is missing or its text cannot be read or parsed. The failure is
    /// logged, not thrown.
    /// </summary>
    public XmlDocument LoadConfigFromFile(string fileName)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;

        var fullPath = GetLocalConfigFullPath(fileName);
        if (File.Exists(fullPath))
        {
            try
            {
                var reader = new StreamReader(fullPath);
                var text = reader.ReadToEnd();
                xmlDoc.LoadXml(text);
                reader.Close();
                return xmlDoc;
            }
            catch (System.Exception e)
            {
                PMLogger.LogWarning("CAN'T read config file: " + fullPath + "! Exception: " + e.ToString());
            }
        }
        else
        {
            if (PMLogger.DEBUG)
            {
                PMLogger.Log("Config file NOT FOUND! Download the config and save first. " + fullPath, PMLogLevel.HIGH, this);
            }
        }
        return null;
    }

    /// <summary>
    /// The folder is created on demand and an existing file is overwritten. Write errors are
    /// logged, not thrown.
    /// </summary>
    public void SaveConfigToFile(string fileName, string xmlString)
    {
        if (!Directory.Exists(localConfigSaveDir))
        {
            Directory.CreateDirectory(localConfigSaveDir);
        }

        var fullPath = GetLocalConfigFullPath(fileName);
        try
        {
            using (StreamWriter sw = new StreamWriter(fullPath))
            {
                sw.Write(xmlString);
            }

            if (PMLogger.DEBUG)
            {
                PMLogger.Log("Config saved to file SUCCESSFULLY: " + fullPath, this);
            }
        }
        catch (System.Exception e)
        {
            PMLogger.LogWarning("CAN'T save file: " + fullPath + "! Exception: " + e.ToString());
        }
    }
    #endregion

    #region private
    IEnumerator DownloadConfigCoroutine(string url)
    {
        downloading = true;
        downloadingUrl = url;

        WWW www = new WWW(url);
        yield return www;

        // The busy flag is cleared before the events fire, so a handler can start the next
        // download.
        downloading = false;
        // The checks run in order: an HTTP error first, then an empty body, then the parse.
        if (!string.IsNullOrEmpty(www.error))
        {
            OnConfigDownloadFailed(url, "Error: " + www.error);
        }
        else if (string.IsNullOrEmpty(www.text))
        {
            OnConfigDownloadFailed(url, "Downloaded config is empty!");
        }
        else
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(www.text);
                OnConfigDownloaded(url, xmlDoc);
            }
            catch (System.Exception e)
            {
                OnConfigDownloadFailed(url, "Exception: " + e.ToString());
            }
        }
    }

    string GetLocalConfigFullPath(string fileName)
    {
        // The file name is appended as given, so callers supply any extension.
        return localConfigSaveDir + fileName;
    }
    #endregion
}
