/*
 * Shop part for wheels that reports the WHEEL subcategory and carries an angle modifier and
 * materials.
 */
using UnityEngine;

public class WheelItem : PartItem {
	public float angleModifier;
	public Material[] materialsArray;


	public WheelItem() {
		
	}

	public override string getSubcategoryName() {
		return "WHEEL";
	}
	
	public override PartSubcategory getSubcategory() {
		return PartSubcategory.WHEEL;
	}
}
