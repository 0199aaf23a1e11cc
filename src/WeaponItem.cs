/*
 * Weapon part that overrides the PART category with WEAPON and reports the GUN subcategory.
 */
using UnityEngine;

public class WeaponItem : PartItem
{
	public override ShopStuffCategory getCategory()
	{
		return ShopStuffCategory.WEAPON;
	}
	
	public override string getSubcategoryName() {
		return "GUN";
	}
	
	public override PartSubcategory getSubcategory() {
		return PartSubcategory.GUN;
	}
}
