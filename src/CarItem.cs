/*
 * Shop entry for a car that carries its top speed and wheel angle and reports the CAR category.
 */
using UnityEngine;

public class CarItem : ShopItem {
	
	public float topSpeed = 0;
	public float wheelsMaxAngle = 0;
	
	public override ShopStuffCategory getCategory() {
		return ShopStuffCategory.CAR;
	}
}
