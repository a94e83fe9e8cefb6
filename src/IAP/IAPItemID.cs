namespace IAP
{
	/// <summary>
	/// The names are the store's product ids (Enum.GetNames is sent to the store); no member may be
	/// -1, which callers use as "none".
	/// </summary>
	public enum IAPItemID
	{
		iap_no_ads,
		iap_deluxe,
		iap_level_all,
		iap_level_Baby,
		iap_level_Kids,
		iap_level_Fun,
		iap_level_singular,
		iap_skip_level,
		iap_more_time,
		iap_unlimited_chances,
		iap_unlimited_ads,
		iap_continue_level_pack_25,
		iap_currency_pack_3k,
		iap_currency_pack_10k,
		iap_currency_pack_25k,
		iap_currency_pack_55k,
		iap_currency_pack_100k,
		iap_currency_pack_300k,
		iap_unlock_all_cars,
		iap_unlock_car_500,
		iap_unlock_car_800,
		iap_unlock_car_2800,
		iap_unlock_car_4000,
		iap_unlock_car_5200,
		iap_unlock_car_8700,
		iap_unlock_car_15000,
		iap_unlock_car_25000,
		iap_unlock_car_30000,
		iap_unlock_car_25000_2,
		iap_unlock_car_33000,
		iap_unlock_car_46000,
		iap_unlock_car_57000,
		iap_unlock_car_75000,
		iap_unlock_car_73000,
		iap_unlock_car_80000
	}
}
