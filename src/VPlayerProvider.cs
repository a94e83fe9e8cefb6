/*
 * Creates a music player child object at most once per run, and only when consent was given, the
 * plugin is not in review and the device locale appears in a remote parameter. SetConsent(true)
 * has to come before Initialize, or Initialize returns without doing anything.
 */
using UnityEngine;
using ValintaMusicStreaming;

public class VPlayerProvider : MonoBehaviour, IProvider, IConsent
{
    /// <summary>
    /// Static, so all instances share it. It is set after the first call that gets past the consent
    /// and review checks, even when the locale did not match, so later calls never retry.
    /// </summary>
    private static bool alreadyInitialized = false;
    
    private bool consent = false;
    private bool isProviderEnable = false;
    public bool IsProviderEnable { get { return isProviderEnable; } set { isProviderEnable = value; } }
    public event AdAction FalseBackFromBackgroundEvent;

    public void Initialize(Transform parent, string[] ids)
    {
        if(consent == false)
        {
            return;
        }

        if (PluginManager.IsInReview())
        {
            Debug.LogError("==== vplayer is in review");
            return;
        }
         if (alreadyInitialized == true)
         {
             return;
         }

         Debug.Log("==== vplayer init provider");
         transform.parent = parent;

         if (AvailableLocalization(PluginManager.GetParameter("Valinta_AvailableLocalizations")))
         {
             GameObject vplayer = new GameObject("VPlayer");
             vplayer.transform.parent = this.transform;
             ValintaPlayer valintaPlayer = vplayer.AddComponent<ValintaPlayer>();
             // Only the first id is read, so ids needs at least one element.
             valintaPlayer.ValintaApplicationID = ids[0];
          
              valintaPlayer.InitComponents();

              BRANODEX.VPlayer.Initialize();
         }

         alreadyInitialized = true;
         // The provider is marked enabled even when the locale check created no player.
         isProviderEnable = true;
         
         
    }
    
    /// <summary>
    /// Splits a semicolon list and compares each entry to the device locale. For example, "en;fi"
    /// with device locale "fi" returns true on the second entry.
    /// </summary>
    private bool AvailableLocalization(string localizations)
    {
        // An empty parameter means no locale qualifies.
        if (localizations == string.Empty)
        {
            return false;
        }
        
        string[] localArr = localizations.Split(';');
        
        for (int i = 0; i < localArr.Length; i++)
        {
            if (localArr[i] == PluginManager.GetDeviceLocalization())
            {
                return true;
            }
        }
        
        return false;
    }

    public void SetConsent(bool hasConsent)
    {
        consent = hasConsent;
    }
    
    public void ChangeConsent(bool changeConsent)
    {
        
    }
}
