using UnityEngine;

public abstract class PartItem : ShopItem {
	
	public override ShopStuffCategory getCategory() {
		return ShopStuffCategory.PART;
	}
	
	/// <summary>
	/// Id of the car to which this part is attached, -1- if this part is not attached to any car
	/// </summary>
	protected int mountedCarId = -1;
	
	public void setMountedToCar(int id) {
		mountedCarId = id;
	}

	/// <summary>
	/// Any id other than -1 counts as mounted.
	/// </summary>
	public bool isMounted() {
		return (mountedCarId != -1);
	}
	
	private void Start() {
		Debug.Log("Overriding start");
		mountedCarId = -1;
	}
	
	private void Awake() {
		Debug.Log("Awake of part");
		mountedCarId = -1;
	}

	public abstract string getSubcategoryName();
	public abstract PartSubcategory getSubcategory();
}
