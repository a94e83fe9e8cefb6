/*
 * Static lookup tables for the store. All of them are keyed by IAPItemID except popupQuestions,
 * which uses an IAPItemID's string name, and vehiclesToIAPsMap, which is keyed by VehicleType.
 * They give the currency cost of each car unlock and of game items, the size of consumable packs,
 * and the items and currency that packs grant. They also give the popup text for some purchases,
 * the purchases each item depends on, and the unlock ID for each vehicle type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IAP
{
    /// <summary>
    /// Every table is a static readonly dictionary built when the class is first used. Readonly
    /// fixes only the reference, so entries can still be added or changed at run time, and every
    /// caller sees the change. The entries set these values: each car unlock costs the amount in
    /// its ID, and iap_unlock_car_25000 and iap_unlock_car_25000_2 both cost 25000. continue_level
    /// costs 1, and every listed consumable has a pack size of 1. iap_continue_level_pack_25 grants
    /// 25 continue_level items, and each currency pack grants the amount in its ID, from 3000 to
    /// 300000. popupQuestions is read with IAPItemID.ToString(), the enum member name, as its key.
    /// </summary>
    public static class IAPStoreData
    {
        /// <summary>
        /// Starts empty, so a lookup here finds nothing until entries are added at run time.
        /// </summary>
        public static readonly Dictionary<IAPItemID, int> starRequirements = new Dictionary<IAPItemID, int>();

        // IAP independent (iap real currency purchases only)
        //------------------
        public static readonly Dictionary<IAPItemID, int> iapCurrencyCost = new Dictionary<IAPItemID, int>
        {
            {IAPItemID.iap_unlock_car_500,500},
            {IAPItemID.iap_unlock_car_800,800},
            {IAPItemID.iap_unlock_car_2800,2800},
            {IAPItemID.iap_unlock_car_4000,4000},
            {IAPItemID.iap_unlock_car_5200,5200},
            {IAPItemID.iap_unlock_car_8700,8700},
            {IAPItemID.iap_unlock_car_15000,15000},
            {IAPItemID.iap_unlock_car_25000,25000},
            {IAPItemID.iap_unlock_car_30000,30000},
            {IAPItemID.iap_unlock_car_25000_2,25000},
            {IAPItemID.iap_unlock_car_33000,33000},
            {IAPItemID.iap_unlock_car_46000,46000},
            {IAPItemID.iap_unlock_car_57000,57000},
            {IAPItemID.iap_unlock_car_75000,75000},
            {IAPItemID.iap_unlock_car_73000,73000},
            {IAPItemID.iap_unlock_car_80000,80000},
        };

        // IAP independent (can be used only by game not by IAP!!!)
        //------------------
        public static readonly Dictionary<GameItemID, int> gameItemCurrencyCost = new Dictionary<GameItemID, int>
        {
            {GameItemID.continue_level,1},
        };

        // ---------------------- Completely independent —>>

        public static readonly Dictionary<IAPItemID, int> consumablePackSize = new Dictionary<IAPItemID, int>()
        {
            { IAPItemID.iap_level_singular, 1},
            { IAPItemID.iap_skip_level, 1},
            { IAPItemID.iap_continue_level_pack_25,1},
            { IAPItemID.iap_currency_pack_3k,1},
            { IAPItemID.iap_currency_pack_10k,1},
            { IAPItemID.iap_currency_pack_25k,1},
            { IAPItemID.iap_currency_pack_55k,1},
            { IAPItemID.iap_currency_pack_100k,1},
            { IAPItemID.iap_currency_pack_300k,1},
        };

        //this means that pack gives apropriate game item 
        public static readonly Dictionary<IAPItemID, IAPGameItemPackData[]> iapGameItemPacks = new Dictionary<IAPItemID, IAPGameItemPackData[]>()
        {
            { IAPItemID.iap_continue_level_pack_25, new IAPGameItemPackData[] { new IAPGameItemPackData() { itemID = GameItemID.continue_level, count = 25 } }},
        };

        // ---------------------- Completely independent —<<


        // Completely depends on IAP
        //------------------
        public static readonly Dictionary<IAPItemID, int> iapCurrencyPacks = new Dictionary<IAPItemID, int>()
        {
            { IAPItemID.iap_currency_pack_3k, 3000 },
            { IAPItemID.iap_currency_pack_10k, 10000 },
            { IAPItemID.iap_currency_pack_25k, 25000 },
            { IAPItemID.iap_currency_pack_55k, 55000 },
            { IAPItemID.iap_currency_pack_100k, 100000 },
            { IAPItemID.iap_currency_pack_300k, 300000 },
        };

        // Depends completely on IAP
        //------------------
        public static readonly Dictionary<string, PopupContent> popupQuestions = new Dictionary<string, PopupContent>()
        {
            { IAPItemID.iap_no_ads.ToString(), new PopupContent("Remove Ads", "Would you like to Remove Ads?", new string[] { "Yes", "No" })},
            { IAPItemID.iap_level_Fun.ToString(), new PopupContent("Would you like to unlock Fun Mode?", "In Fun Mode you get More Time, a FREE Second Chance if you crash & No Ads for FREE.", new string[] { "Yes", "No" })},
            { IAPItemID.iap_level_Kids.ToString(), new PopupContent("Would you like to unlock Easy Mode?", "In Easy Mode you get More Time to win 3 Stars, the Cars are smaller, get a FREE Second Chance if you crash & No Ads for FREE. It's the Perfect distraction for the Kids.", new string[] { "Yes", "No" }) },
            { IAPItemID.iap_level_Baby.ToString(), new PopupContent("Would you like to unlock Invincible Mode?", "In Invincible Mode you never fail the Missions if you crash & you'll get Unlimited Time Rewinds. Also removes Ads for FREE. It's the Perfect distraction for your Toddler.", new string[] { "Yes", "No" }) },
            { IAPItemID.iap_deluxe.ToString(), new PopupContent("Would you like to unlock the Deluxe Pack?", "The Deluxe Pack unlocks ALL Game Modes, ALL Levels & ALL Features. This offers by far the Best Value.", new string[] { "Yes", "No" })},
        };

        // Depend on IAP
        //------------------
        public static readonly Dictionary<IAPItemID, IAPItemID[]> iapUnlockDependencies = new Dictionary<IAPItemID, IAPItemID[]>
        {
            {IAPItemID.iap_level_all, new IAPItemID [] {IAPItemID.iap_deluxe }},
            {IAPItemID.iap_level_Baby, new IAPItemID [] {IAPItemID.iap_deluxe }},
            {IAPItemID.iap_level_Fun, new IAPItemID [] {IAPItemID.iap_deluxe }},
            {IAPItemID.iap_level_Kids, new IAPItemID [] {IAPItemID.iap_deluxe }},
            {IAPItemID.iap_no_ads, new IAPItemID [] {IAPItemID.iap_deluxe }},
            {IAPItemID.iap_unlimited_chances, new IAPItemID [] {IAPItemID.iap_deluxe }},
            {IAPItemID.iap_unlock_car_500, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_800, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_2800, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_4000, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_5200, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_8700, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_15000, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_25000, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_30000, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_25000_2, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_33000, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_46000, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_57000, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_75000, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_73000, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_car_80000, new IAPItemID [] {IAPItemID.iap_deluxe, IAPItemID.iap_unlock_all_cars }},
            {IAPItemID.iap_unlock_all_cars, new IAPItemID [] {IAPItemID.iap_deluxe }},
        };

        /// <summary>
        /// Maps each of 16 vehicle types to its car unlock ID. These are the same 16 IDs that key
        /// iapCurrencyCost, so a vehicle's price takes two lookups: Car3 gives iap_unlock_car_2800,
        /// which costs 2800. Each of these IDs also appears in iapUnlockDependencies with
        /// iap_deluxe and iap_unlock_all_cars listed. Every other key there lists only iap_deluxe,
        /// and iap_deluxe has no entry of its own. For a vehicle type with no entry here, the
        /// indexer throws KeyNotFoundException and TryGetValue returns false.
        /// </summary>
        public static readonly Dictionary<VehicleType, IAPItemID> vehiclesToIAPsMap = new Dictionary<VehicleType, IAPItemID>()
        {
            { VehicleType.Car1, IAPItemID.iap_unlock_car_500},
            { VehicleType.Car2, IAPItemID.iap_unlock_car_800},
            { VehicleType.Car3, IAPItemID.iap_unlock_car_2800},
            { VehicleType.Car4, IAPItemID.iap_unlock_car_4000},
            { VehicleType.Car5, IAPItemID.iap_unlock_car_5200},
            { VehicleType.Car6, IAPItemID.iap_unlock_car_8700},
            { VehicleType.Car7, IAPItemID.iap_unlock_car_15000},
            { VehicleType.Car8, IAPItemID.iap_unlock_car_25000},
            { VehicleType.Car9, IAPItemID.iap_unlock_car_30000},
            { VehicleType.ChevroletSilverado, IAPItemID.iap_unlock_car_25000_2},
            { VehicleType.SORcn12Bus, IAPItemID.iap_unlock_car_33000},
            { VehicleType.ScaniaTruck, IAPItemID.iap_unlock_car_46000},
            { VehicleType.FlatbedTwoTruck, IAPItemID.iap_unlock_car_57000},
            { VehicleType.KenworthW900, IAPItemID.iap_unlock_car_75000},
            { VehicleType.Car15, IAPItemID.iap_unlock_car_73000},
            { VehicleType.Car16, IAPItemID.iap_unlock_car_80000},
        };
    }
}
