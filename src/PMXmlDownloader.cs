using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Fetches one flat XML file and turns the root's direct children into name-to-text pairs.
/// </summary>
public class PMXmlDownloader : MonoBehaviour
{
    public Action<string, Dictionary<string, string>> XmlDownloadedEvent;

    public Action<string, string> XmlDownloadFailedEvent;

    private bool downloading;

    private string urlToDownload;

    private Dictionary<string, string> lastDownloadedDict;

    private void OnXmlDownloaded(string url, Dictionary<string, string> xmlDictionary)
    {
        if (this.XmlDownloadedEvent != null)
        {
            this.XmlDownloadedEvent(url, xmlDictionary);
        }
    }

    private void OnXmlDownloadFailed(string url, string errorMessage)
    {
        if (this.XmlDownloadFailedEvent != null)
        {
            this.XmlDownloadFailedEvent(url, errorMessage);
        }
    }

    public void DownloadXml(string url)
    {
        // Only one download at a time; a request made meanwhile is dropped, not queued.
        if (this.downloading)
        {
            if (PM.Utils.PMLogger.DEBUG)
            {
                PM.Utils.PMLogger.Log("Can't download XML: " + url + ". Already downloading: " + this.urlToDownload, this);
            }
            return;
        }
        base.StartCoroutine(this.DownloadXmlCoroutine(url));

    }

    private IEnumerator DownloadXmlCoroutine(string url)
    {
        if (PM.Utils.PMLogger.DEBUG)
        {
            PM.Utils.PMLogger.Log("Start download XML: " + url, this);
        }
        this.downloading = true;
        this.urlToDownload = url;
        WWW www = new WWW(url);

        yield return www;
        // A transport error is reported first; an empty body counts as a failure too.
        if (!string.IsNullOrEmpty(www.error))
        {
            this.OnXmlDownloadFailed(url, www.error);
        }
        else if (string.IsNullOrEmpty(www.text))
        {
            this.OnXmlDownloadFailed(url, "Downloaded XML is empty!");
        }
        else
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, external entities and DTDs aren't fetched while parsing.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(www.text);
                this.lastDownloadedDict = this.GetDictionaryFromXml(xmlDocument);
                this.OnXmlDownloaded(url, this.lastDownloadedDict);
            }
            catch (Exception ex)
            {
                // Parse errors and a missing root element both end up here as failures instead of
                // stopping the coroutine.
                this.OnXmlDownloadFailed(url, "Exception: " + ex);
            }
        }
        // Cleared on every outcome so the next DownloadXml can run.
        this.downloading = false;
        yield break;
    }

    private Dictionary<string, string> GetDictionaryFromXml(XmlDocument xmlDoc)
    {
        if (PM.Utils.PMLogger.DEBUG)
        {
            PM.Utils.PMLogger.Log("GetDictionaryFromXml", PM.Utils.PMLogLevel.LOW, this);
        }
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        // Only direct children are read; nested elements become their concatenated inner text.
        XmlNodeList childNodes = xmlDoc.DocumentElement.ChildNodes;
        foreach (XmlNode xmlNode in childNodes)
        {
            // If element names repeat, the last one wins.
            dictionary[xmlNode.Name] = xmlNode.InnerText;
        }
        return dictionary;
    }
}
