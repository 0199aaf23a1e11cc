/*
 * A player car that builds its stats and looks from shop items (car, engine, wheel and weapon) and
 * reads controls each frame. setupAdditionalItems runs three steps in order: it applies the items,
 * which may create a gun under the car, then initGuns finds that gun by name, and only then are
 * the on-screen controls told whether a gun exists. Input comes from touch controls when
 * available, with the keyboard as a fallback, and sets throttle and steer and starts or stops the
 * gun.
 */
using UnityEngine;

public class RaldaraCar : GenericCar {
	
	
	private const string GUN_MOUNT_POINT_ELEMENT_NAME = "gunMountPoint";
	private const string TOP_GUN_NAME = "TopGun";
	
	private Joystick moveJoystick;
	private Joystick shootJoystick;
	private SteeringWheel steeringWheel;
	private Gun topGun;
	
	protected CarItem carItem;
	protected EngineItem engineItem;
	protected WheelItem wheelItem;
	protected WeaponItem weaponItem;
	
	private GameObject gun;
	
	
	/// <summary>
	/// Starts with no items; they are assigned through the setters before setup runs.
	/// </summary>
	void Awake()
	{
		clearItems();
	}
	
	
	public void clearItems()
	{
		carItem=null;
		engineItem=null;
		wheelItem=null;
		weaponItem=null;
	}
	
	
	public WheelItem	 getWheelItem(){
		return wheelItem;
	}
	public CarItem getCarItem(){
		return carItem;
	}
	public EngineItem getEngineItem(){
		return engineItem;
	}
	public WeaponItem getWeaponItem(){
		return weaponItem;
	}
	
	public void setWheelItem(WheelItem w)
	{
		wheelItem = w;
	}
	public void setCarItem(CarItem c)
	{
		carItem = c;
	}
	public void setEngineItem(EngineItem e)
	{
		engineItem = e;
	}
	public void setWeaponItem(WeaponItem w){
		weaponItem = w;
	}
	
	/// <summary>
	/// carItem is not copied because setPropertiesFromShopItems reads it again from this object's
	/// own CarItem component.
	/// </summary>
	public void copyPartsFromCar(RaldaraCar otherCar)
	{
		engineItem = otherCar.getEngineItem();
		wheelItem = otherCar.getWheelItem();
		weaponItem = otherCar.getWeaponItem();
	}
	
	/// <summary>
	/// Any other PartItem subtype is ignored.
	/// </summary>
	public void setPartItem(PartItem en)
	{
		if(en is EngineItem) {
			engineItem = (EngineItem) en;
		} else if(en is WheelItem) {
			wheelItem = (WheelItem) en;
		}
		else if(en is WeaponItem) {
			weaponItem = (WeaponItem) en;
		}
	}
	
	/// <summary>
	/// Base stats come from the CarItem component, then the items adjust them: topSpeed 100 with
	/// additionalSpeed 20 gives 120. Without a CarItem, the engine bonus is added to whatever
	/// topSpeed already holds.
	/// </summary>
	public void setPropertiesFromShopItems(GameManagerScript gmanager, bool isPrefab)
	{
		carItem = GetComponent<CarItem>();
		if (carItem != null)
		{
			topSpeed 			= carItem.topSpeed;
			maximumTurn 		= carItem.wheelsMaxAngle;
		}
		
		if(engineItem!=null)
		{
			topSpeed += engineItem.additionalSpeed;
		}	

		
		if(wheelItem != null)
		{
			maximumTurn += wheelItem.angleModifier;
			// Only the first material is used; materialsArray must have at least one entry.
			Material wheelMaterial = wheelItem.materialsArray[0];
			for(int i = 0; i < frontWheels.Length; i++)
			{
				// Every wheel must have a "kolo/kolo_model" child with a renderer; if Find returns
				// null, the next line throws.
				Transform model = frontWheels[i].transform.Find("kolo/kolo_model");
				model.renderer.material = wheelMaterial;
			}
			
			
			for(int i = 0; i < rearWheels.Length; i++)
			{
				Transform model = rearWheels[i].transform.Find("kolo/kolo_model");
				model.renderer.material = wheelMaterial;
			}
		} 
		else 
		{
			Material defaultWheelMaterial = gmanager.defaultWheelMaterial;
			for(int i = 0; i < frontWheels.Length; i++)
			{
				Transform model = frontWheels[i].transform.Find("kolo/kolo_model");
				model.renderer.material = defaultWheelMaterial;
			}
			
			
			for(int i = 0; i < rearWheels.Length; i++)
			{
				Transform model = rearWheels[i].transform.Find("kolo/kolo_model");
				model.renderer.material = defaultWheelMaterial;
			}
		}
		

		Debug.Log("Checking gun item");
		if(weaponItem!= null){
			Debug.Log("Loking for mount point");
			Transform mountPoint = transform.Find(GUN_MOUNT_POINT_ELEMENT_NAME);
			if(mountPoint != null){
				Debug.Log("Mount point found");
				GameObject thePlayer = GameObject.FindWithTag("Player");
				// A gun is only created for a real car in a scene that has a Player-tagged object.
				// It is named TOP_GUN_NAME and parented to the car so initGuns can find it.
				if(thePlayer != null && !isPrefab){
					Debug.Log("Player car found");
					gun = (GameObject)Instantiate(weaponItem.gameObject, mountPoint.position, transform.rotation);
					gun.name = TOP_GUN_NAME;
					gun.transform.parent = transform;
				}
			} 
		}
	}
	
	
	protected override void setupAdditionalItems()
	{
		Debug.Log("Setuping itmes");
		setPropertiesFromShopItems(gameManager, false);
		initGuns();
		setupMobileJoysticks();
	}

	private void setupMobileJoysticks()
	{
		GameObject raceEng = GameObject.Find("__RaceEngine");
		if(raceEng != null){
			moveJoystick = raceEng.GetComponent<RaldaraRaceEngine>().moveJoystick;
			shootJoystick = raceEng.GetComponent<RaldaraRaceEngine>().shootJoystick;
			steeringWheel = raceEng.GetComponent<RaldaraRaceEngine>().steeringWheel;
			// This needs initGuns to have run, because gun support is judged by whether topGun was
			// found.
			steeringWheel.setGunSupported(topGun != null);
		}
	}
	
	private void initGuns()
	{
		// init top gun
		Transform topGunTransform = transform.Find(TOP_GUN_NAME);
		if(topGunTransform != null){
			// GetComponentInChildren also searches the TopGun object itself.
			topGun = topGunTransform.GetComponentInChildren<Gun>();
			if(topGun != null){
				Debug.Log("FOund top gun");
			} else {
				Debug.Log("No gun found... :( ");
			}
		} else {
			Debug.Log("No gun found... :( ");
		}
	}
	
	protected override void GetInputValues(Vector3 relativeVelocity)
	{
		GetInput();
	}
	
	
	
	private void GetInput()
	{
		bool shooting = false;
		if(gameManager.hasTouchSupport()){
			if(gameManager.getSteeringMethod() == SteeringMethod.JOYSTICK){
				// get joystick steering
				throttle = moveJoystick.position.y;
				steer = moveJoystick.position.x;
				shooting = shootJoystick.position != Vector2.zero;
			} else {
				throttle = steeringWheel.getPedalsThrottle();
				steer = steeringWheel.getWheelAngle();
				CheckHandbrake(steeringWheel.isHandbreakPressed());
				shooting = steeringWheel.isShooting();
			}
			// If the touch controls give no throttle, no steering and no shot, keyboard axes are
			// read instead, so a touch device can still be driven with keys.
			if(throttle == 0&& steer == 0 && !shooting) {
				throttle = Input.GetAxis("Vertical");
				steer = Input.GetAxis("Horizontal");
				shooting = Input.GetButton("Jump");
				CheckHandbrake(Input.GetKey("space"));
			} 
		}
		else
		{
			throttle = Input.GetAxis("Vertical");
			steer = Input.GetAxis("Horizontal");
			shooting = Input.GetButton("Jump");
			CheckHandbrake(Input.GetKey("space"));
			
		}	
		
		// The gun is told to stop on every frame without fire input, not only when the input is
		// released.
		if(shooting){
			shootTopGun();
		} else {
			stopShootingTopGun();
		}
	}
	
	
	private void shootTopGun()
	{
		if(topGun != null){
			topGun.startShooting();
		}
	}
	
	private void stopShootingTopGun()
	{
		if(topGun != null){
			topGun.stopShooting();
		}
	}
}
