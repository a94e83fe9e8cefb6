/*
 * Decides how a vehicle unlock is offered and tracks what the player buys through the currency
 * menus. The static OpenCommon and OpenEndScreen first map the vehicle to its IAP item and store
 * the vehicle in the static vehicleType. The instance reads that field when MenuManager reports
 * one of its two windows opening. Each window subscribes to store events while open and
 * unsubscribes on close. Purchases are turned into three static events: the specific vehicle
 * bought, a currency pack containing it bought, or nothing bought.
 */
using System;
using UnityEngine;
using IAP;
using SimpleAnalytics;
using ParkingGame.Gameplay;
using ParkingGame;

public class CurrencyMenus : MonoBehaviour 
{
    /// <summary>
    /// These names are passed to MenuManager.OpenMenu and CloseMenu. They must match the names of
    /// the menu windows.
    /// </summary>
    public static readonly string CommonEnoughCurrencyMenuName = "CommonCurrencyEnoughMenu";
    public static readonly string CommonNotEnoughCurrencyMenuName = "CommonCurrencyNotEnoughMenu";
    public static readonly string EndScreenEnoughCurrencyMenuName = "EndScreenCurrencyEnoughMenu";
    public static readonly string EndScreenNotEnoughCurrencyMenuName = "EndScreenCurrencyNotEnoughMenu";
	public MenuWindow EnoughCurrencyMenu;
	public MenuWindow NotEnoughCurrencyMenu;
	public DisplayIAPCurrencyCost notEnoughCurrencyIAPCurrencyCount;
    public CurrencyOnlyCondition unlockCarCurrencyCondition;
	public DisplayIAPCurrencyCost unlockCarDisplayIAPCurrencyCount;
    public Transform imagesParent;
    public IAPCondition buyCoinsPackIAPCondition;

    static public VehicleType vehicleType;
    static public VehicleType vehicleToShowOnMissionList = (VehicleType)(-1);

    /// <summary>
    /// Overwritten when a window opens. TryGetValue sets it to default(IAPItemID) if the vehicle
    /// has no mapping.
    /// </summary>
    IAPItemID currentIAP = (IAPItemID)(-1);

    public static void OpenCommon(VehicleType vehicleType)
    {
        IAPItemID itemID;
		// A vehicle with no IAP mapping makes the method do nothing.
		if( IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicleType, out itemID) )
		{
		    // Kept static so that HandleMenuOpen, on whichever instance receives it, can read the
		    // vehicle after the menu opens.
		    CurrencyMenus.vehicleType = vehicleType;
            Debug.Log("vehicleType============="+vehicleType);
            switch (vehicleType) {
            case VehicleType.ChevroletSilverado:
                // For the vehicles listed in these cases, the unlock runs through a video. The
                // lambda captures itemID and, once WatchVideo invokes it, requests the ad-based
                // currency purchase and attaches the UlockAds handlers.
                UnityCallSDK.Instance.WatchVideo (()=>
				{
                    StoreManager.Instance.TryCurrencyPurchaseAds(itemID);
                    UlockAds._Instance.ChangeStoreHandlersAttachment(true);
                });
				break;
			case VehicleType.SORcn12Bus:
				UnityCallSDK.Instance.WatchVideo(() =>
				{
					StoreManager.Instance.TryCurrencyPurchaseAds(itemID);
					UlockAds._Instance.ChangeStoreHandlersAttachment(true);
				});
				break;
            case VehicleType.ScaniaTruck:
				UnityCallSDK.Instance.WatchVideo(() =>
				{
					StoreManager.Instance.TryCurrencyPurchaseAds(itemID);
					UlockAds._Instance.ChangeStoreHandlersAttachment(true);
				});
                break;
			case VehicleType.FlatbedTwoTruck:
				UnityCallSDK.Instance.WatchVideo(() =>
						{ 
						StoreManager.Instance.TryCurrencyPurchaseAds (itemID);
						      UlockAds._Instance.ChangeStoreHandlersAttachment (true);
						});
				break;
			case VehicleType.KenworthW900:
				UnityCallSDK.Instance.WatchVideo(() =>
						{ 
						StoreManager.Instance.TryCurrencyPurchaseAds (itemID);
						      UlockAds._Instance.ChangeStoreHandlersAttachment (true);
						});
				break;
			case VehicleType.Car15 :
				UnityCallSDK.Instance.WatchVideo(() =>
						{ 
						StoreManager.Instance.TryCurrencyPurchaseAds (itemID);
						      UlockAds._Instance.ChangeStoreHandlersAttachment (true);
						});
				break;
			case VehicleType.Car16 :
                    Debug.Log("TryCurrencyPurchase");

                UnityCallSDK.Instance.WatchVideo (() =>
					{
						StoreManager.Instance.TryCurrencyPurchaseAds (itemID);
						UlockAds._Instance.ChangeStoreHandlersAttachment (true);
					});
                break;
			default :
				// Car9 takes the same video path as the cases above. Every other mapped vehicle
				// goes through the currency check.
				if(vehicleType==VehicleType.Car9)
				{
					UnityCallSDK.Instance.WatchVideo (() =>
														{
						StoreManager.Instance.TryCurrencyPurchaseAds (itemID);
						UlockAds._Instance.ChangeStoreHandlersAttachment (true);
					});
				}
				else
				{
					// Only the affordable case opens a menu here. Otherwise the TiShiMgr prompt is
					// shown if it exists, and CommonNotEnoughCurrencyMenuName is not opened.
					if ( StoreManager.Instance.CanAffordCurrencyPurchase(itemID) )
					{
			            MenuManager.Instance.OpenMenu(CommonEnoughCurrencyMenuName);
					}
					else
					{
						if(TiShiMgr._Instance!=null)
						{
							TiShiMgr._Instance.ShowTishi();
						}
					}
				}
				break;
			}
          
		}	
    }
    
    public static void OpenEndScreen(VehicleType vehicleType)
    {
        IAPItemID itemID;
		if( IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicleType, out itemID) )
		{
		    CurrencyMenus.vehicleType = vehicleType;
			// Unlike OpenCommon, the end screen always opens a menu: the enough or the not-enough
			// variant, depending on affordability.
			if ( StoreManager.Instance.CanAffordCurrencyPurchase(itemID) )
			{
                MenuManager.Instance.OpenMenu(EndScreenEnoughCurrencyMenuName);
			}
			else
			{
                MenuManager.Instance.OpenMenu(EndScreenNotEnoughCurrencyMenuName);
			}	
		}	
    }
    
    public static void CloseAll()
    {
        // Skipped when there is no MenuManager. Otherwise all four menus are closed by name,
        // whichever is open.
        if(MenuManager.Instance != null)
        {
            MenuManager.Instance.CloseMenu(CommonEnoughCurrencyMenuName);
            MenuManager.Instance.CloseMenu(CommonNotEnoughCurrencyMenuName);
            MenuManager.Instance.CloseMenu(EndScreenEnoughCurrencyMenuName);
            MenuManager.Instance.CloseMenu(EndScreenNotEnoughCurrencyMenuName);
        }
    }
    
    /// <summary>
    /// These events are static, so subscribers need no reference to a CurrencyMenus instance. They
    /// are raised from instance handlers.
    /// </summary>
    public static event Action SpecificGarageVehicleBought;
    void OnSpecificGarageVehicleBought()
    {
        if(SpecificGarageVehicleBought != null)
        {
            SpecificGarageVehicleBought();
        }
    }
    
    public static event Action CurrencyPackContainingSpecificGarageVehicleBought;
    void OnCurrencyPackContainingSpecificGarageVehicleBought()
    {
        if(CurrencyPackContainingSpecificGarageVehicleBought != null)
        {
            CurrencyPackContainingSpecificGarageVehicleBought();
        }
    }
    
    public static event Action NothingBought;
    void OnNothingBought()
    {
        if(NothingBought != null)
        {
            NothingBought();
        }
    }
    
    void Start()
    {
        MenuManager.Instance.MenuOpen += HandleMenuOpen;
        MenuManager.Instance.MenuClose += HandleMenuClose;

        // Every CloseMenuCommand button under this object reports NothingBought when released.
        foreach(CloseMenuCommand closeMenuCommand in transform.GetComponentsInChildren<CloseMenuCommand>())
        {
            closeMenuCommand.GetComponent<Button>().ButtonUp += CancelButtonClicked;
        }
    }
    
    void HandleMenuOpen(MenuWindow obj)
    {
        // MenuManager raises these events for every menu, so only this instance's two windows are
        // acted on.
        if(obj == EnoughCurrencyMenu)
        {
            EnoughCurrencyMenuOpen();
        }
        else if(obj == NotEnoughCurrencyMenu)
        {
            NotEnoughCurrencyMenuOpen();
        }
    }
    
    void HandleMenuClose(MenuWindow obj)
    {
        if(obj == EnoughCurrencyMenu)
        {
            EnoughCurrencyMenuClose();
        }
        else if(obj == NotEnoughCurrencyMenu)
        {
            NotEnoughCurrencyMenuClose();
        }
    }
    
    void CancelButtonClicked(Button button)
    {
        OnNothingBought();
    }
    
    void EnoughCurrencyMenuOpen()
    {
        // Stays subscribed until the window closes, so every purchase made while it is open
        // reaches EnoughCurrencyInAppSuccess.
        StoreManager.Instance.InAppPurchuaseSuccess += EnoughCurrencyInAppSuccess;
        if(IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicleType, out currentIAP))
        {
            unlockCarCurrencyCondition.itemID = currentIAP;
			unlockCarDisplayIAPCurrencyCount.itemID = currentIAP;
            unlockCarDisplayIAPCurrencyCount.Refresh();

            // Only the child whose GameObject name equals the enum name is shown. For example,
            // VehicleType.ScaniaTruck shows the child named "ScaniaTruck" and hides the rest.
            if(imagesParent != null)
            {
                foreach (Transform child in  imagesParent)
                {
                    if(child.name == vehicleType.ToString())
                    {
                        child.gameObject.SetActive(true);
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    
    void EnoughCurrencyMenuClose()
    {
        // Also called from OnDestroy, so it tolerates a null StoreManager.Instance.
        if(StoreManager.Instance != null)
        {
            StoreManager.Instance.InAppPurchuaseSuccess -= EnoughCurrencyInAppSuccess;
        }
    }
    
    void EnoughCurrencyInAppSuccess(string obj)
    {
        // The window closes only if the item or its dependencies are now owned, not just because
        // some purchase succeeded.
        if(StoreManager.Instance.ItemOrDependenciesPurchaseCheck(currentIAP))
        {
            MenuManager.Instance.CloseMenu(EnoughCurrencyMenu);
        }

        // The event passes the purchased item id as a string. Any id other than
        // currentIAP.ToString(), such as a currency pack, is reported as a pack containing the
        // vehicle.
        if(obj != currentIAP.ToString())
        {
            OnCurrencyPackContainingSpecificGarageVehicleBought();
        }
        else
        {
            // The garage's current vehicle is switched only outside gameplay: when there is no
            // GameManager, or when the game is on the end screen.
            if(GameManager.Instance == null || GameManager.Instance.GameState == GameState.EndGameScreen)
            {
                Garage.GarageConfigDataManager.Instance.Config.CurrentVehicleType = vehicleType;
            }
            OnSpecificGarageVehicleBought();
        }
    }
    
    void NotEnoughCurrencyMenuOpen()
    {   
        StoreManager.Instance.CurrencyCountChanged += HandleCurrencyCountChanged;
        StoreManager.Instance.InAppPurchuaseSuccess += NotEnoughCurrencyInAppSuccess;
        
        if(IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicleType, out currentIAP))
        {
            // The buy button is pointed at the smallest currency pack the store says is enough for
            // this vehicle.
            buyCoinsPackIAPCondition.itemID = StoreManager.Instance.GetLowestCurrencyPackAllowingToBuyItem(currentIAP);
            notEnoughCurrencyIAPCurrencyCount.itemID = currentIAP;
            notEnoughCurrencyIAPCurrencyCount.Refresh();
        }
    }
    
    void HandleCurrencyCountChanged(int obj)
    {
        // Once the balance covers the vehicle, the not-enough window is swapped for the enough
        // window. When MenuManager raises close and open events for these calls, this window's
        // handlers are removed and the other window's are attached.
        if(StoreManager.Instance.CanAffordCurrencyPurchase(currentIAP))
        {
            MenuManager.Instance.CloseMenu(NotEnoughCurrencyMenu);
            MenuManager.Instance.OpenMenu(EnoughCurrencyMenu);
        }
    }
    
    void NotEnoughCurrencyMenuClose()
    {
        if (StoreManager.Instance != null)
        {
            StoreManager.Instance.InAppPurchuaseSuccess -= NotEnoughCurrencyInAppSuccess;
            StoreManager.Instance.CurrencyCountChanged -= HandleCurrencyCountChanged;
        }
    }
    
    /// <summary>
    /// The iapID argument is not used. Success is judged only by whether currentIAP or its
    /// dependencies are now owned.
    /// </summary>
    void NotEnoughCurrencyInAppSuccess(string iapID)
    {          
        if(StoreManager.Instance.ItemOrDependenciesPurchaseCheck(currentIAP))
        {
            OnCurrencyPackContainingSpecificGarageVehicleBought();
            MenuManager.Instance.CloseMenu(NotEnoughCurrencyMenu);
        }   
    }
    
    void OnDestroy()
    {
        // Both cleanup routines run whichever window was open. Removing absent handlers is a
        // no-op.
        EnoughCurrencyMenuClose();
        NotEnoughCurrencyMenuClose();
        
        if(MenuManager.Instance != null)
        {
            MenuManager.Instance.MenuClose -= HandleMenuClose;
            MenuManager.Instance.MenuOpen -= HandleMenuOpen;
        }

        foreach(CloseMenuCommand closeMenuCommand in transform.GetComponentsInChildren<CloseMenuCommand>())
        {
            // Buttons may already be gone during teardown, so each one is checked before
            // unsubscribing.
            if(closeMenuCommand.GetComponent<Button>() != null)
            {
                closeMenuCommand.GetComponent<Button>().ButtonUp -= CancelButtonClicked;
            }
        }
    }
}
