/*
 * Engine part for the shop that adds speed and reports the ENGINE subcategory.
 */
using UnityEngine;

public class EngineItem :PartItem
{
	
	public float additionalSpeed;
	
	public override string getSubcategoryName(){
		return "ENGINE";
	}
	
	public override PartSubcategory getSubcategory() {
		return PartSubcategory.ENGINE;
	}
}
