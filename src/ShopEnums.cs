/*
 * Enums for the shop: item categories and subcategories, part types, buy or sell mode, and list or
 * detail view.
 */
using UnityEngine;

public enum ShopStuffCategory{	
	CAR = 0,
	PART = 1,
	WEAPON = 2
}

public enum ShopStuffSubcategory{
	CAR = 0,
	WHEEL = 1,
	ENGINE = 2,
	AMMO = 3,
	GUN = 4	
}

public enum PartSubcategory{	
	ENGINE = 0,
	WHEEL = 1,
	GUN = 2,
	AMMO = 3	
}

public enum ShopMode{
	BUY = 0,
	SELL = 1
}

public enum ShopState{
	SHOW_ITEMS = 0,
	SHOW_DETAILS = 1
}
