using UnityEngine;
using System.Collections;

/// <summary>
/// Car physics shared by the player's car and the computer's: throttle, brakes, steering, friction
/// and drag on the car's Rigidbody, wheel visuals, gears with the engine sound, and the checkpoints
/// the car has passed. Subclasses give the input and the extra items.
/// </summary>
public class GenericCar : MonoBehaviour {
	
	public bool isCarReady = false;
	/// <summary>
	/// Top forward speed in mph; converted with the game manager's mph factor.
	/// </summary>
	public float topSpeed = 50f;
	/// <summary>
	/// Largest front wheel angle in degrees; a bigger angle turns the car faster.
	/// </summary>
	public float maximumTurn = 15f;
	public Transform[] frontWheels = new Transform[0];
	public Transform[] rearWheels = new Transform[0];
	
	protected GameManagerScript gameManager;
	protected float throttle;
	protected float steer;
	protected Vector3 relativeVelocity;
	protected bool canDrive;
	protected bool canSteer;
	
	/// <summary>
	/// Forward acceleration, braking and reverse in m/s per second at full input.
	/// </summary>
	private float acceleration = 8f;
	private float brakeDeceleration = 16f;
	private float reverseAcceleration = 4f;
	private float handbrakeDeceleration = 30f;
	private float dragDeceleration = 3f;
	private int numberOfGears = 5;
	private bool handbrake;
	private float enginePower;
	private int currentGear;
	private float enginePitch = 1f;
	private float wheelSpin;
	private float flippedTime;
	private float flipAfterSeconds = 3f;
	private float wheelRadius = 0.4f;
	private float reverseSpeedFactor = 0.3f;
	/// <summary>
	/// Below this forward speed (m/s) turning is scaled down, and at rest it stops.
	/// </summary>
	private float fullTurnSpeed = 5f;
	private ArrayList passedCheckpoints = new ArrayList();
	
	void Start () {
		gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		setupCar();
	}
	
	void Update () {
		handleInUpdate();
	}
	
	void FixedUpdate () {
		handleInFixedUpdate();
	}
	
	/// <summary>
	/// Readies the body and wheels, starts the engine sound, then lets the subclass add its items.
	/// </summary>
	protected void setupCar()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		throttle = 0;
		steer = 0;
		playEngineSound();
		setupAdditionalItems();
	}
	
	protected virtual void setupAdditionalItems()
	{
	}
	
	protected virtual void GetInputValues(Vector3 relativeVelocity)
	{
	}
	
	protected virtual void playEngineSound()
	{
		if (audio != null && audio.clip != null) {
			audio.loop = true;
			audio.Play();
		}
	}
	
	protected virtual void adjustEngineSound()
	{
		if (audio != null) {
			audio.pitch = enginePitch;
		}
	}
	
	/// <summary>
	/// The player's frame: the same steps as the computer's car, plus the engine sound.
	/// </summary>
	protected virtual void handleInUpdate()
	{
		if(!isCarReady || Time.timeScale == 0){
			return;
		}
		relativeVelocity = transform.InverseTransformDirection(rigidbody.velocity);
		GetInputValues(relativeVelocity);
		Check_If_Car_Is_Flipped();
		UpdateWheelGraphics(relativeVelocity);
		UpdateGear(relativeVelocity);
		adjustEngineSound();
	}
	
	protected virtual void handleInFixedUpdate()
	{
		if(!isCarReady || Time.timeScale == 0){
			return;
		}
		CalculateState();
		UpdateFriction(relativeVelocity);
		UpdateDrag(relativeVelocity);
		CalculateEnginePower(relativeVelocity);
		ApplyThrottle(canDrive, relativeVelocity);
		ApplySteering(canSteer, relativeVelocity);
	}
	
	protected void CheckHandbrake(bool pressed)
	{
		handbrake = pressed;
	}
	
	private float topSpeedInMetersPerSecond()
	{
		return topSpeed / gameManager.Convert_Meters_Per_Second_To_Miles_Per_Hour(1f);
	}
	
	/// <summary>
	/// Wheels touch the ground only while the car is upright.
	/// </summary>
	protected void CalculateState()
	{
		relativeVelocity = transform.InverseTransformDirection(rigidbody.velocity);
		canDrive = transform.up.y > 0.5f;
		canSteer = canDrive;
	}
	
	/// <summary>
	/// Sideways slip is removed, so the car moves along its heading.
	/// </summary>
	protected void UpdateFriction(Vector3 relativeVelocity)
	{
		if (canDrive) {
			rigidbody.velocity = transform.forward * relativeVelocity.z + transform.up * relativeVelocity.y;
		}
	}
	
	/// <summary>
	/// With no throttle the car rolls to rest; the handbrake stops it hard.
	/// </summary>
	protected void UpdateDrag(Vector3 relativeVelocity)
	{
		float speed = relativeVelocity.z;
		if (handbrake) {
			speed = Mathf.MoveTowards(speed, 0, handbrakeDeceleration * Time.deltaTime);
		} else if (throttle == 0) {
			speed = Mathf.MoveTowards(speed, 0, dragDeceleration * Time.deltaTime);
		}
		setForwardSpeed(speed);
	}
	
	/// <summary>
	/// Throttle against the motion brakes; throttle with it accelerates, more slowly in reverse.
	/// </summary>
	protected void CalculateEnginePower(Vector3 relativeVelocity)
	{
		float speed = forwardSpeed();
		if (throttle == 0 || handbrake) {
			enginePower = 0;
		} else if (speed * throttle < -0.01f) {
			enginePower = throttle * brakeDeceleration;
		} else {
			enginePower = throttle * (throttle > 0 ? acceleration : reverseAcceleration);
		}
	}
	
	protected void ApplyThrottle(bool canDrive, Vector3 relativeVelocity)
	{
		if (!canDrive || enginePower == 0) {
			return;
		}
		float before = forwardSpeed();
		rigidbody.AddForce(transform.forward * enginePower * rigidbody.mass);
		float speed = forwardSpeed();
		// Braking stops at rest; going on backwards needs the next step of reverse throttle.
		if (before * speed < 0) {
			speed = 0;
		}
		float top = topSpeedInMetersPerSecond();
		setForwardSpeed(Mathf.Clamp(speed, -top * reverseSpeedFactor, top));
	}
	
	/// <summary>
	/// Turns the heading by the steer and the wheel angle, scaled by speed and reversed when going
	/// backwards.
	/// </summary>
	protected void ApplySteering(bool canSteer, Vector3 relativeVelocity)
	{
		if (!canSteer) {
			rigidbody.angularVelocity = Vector3.zero;
			return;
		}
		float speed = forwardSpeed();
		float speedFactor = Mathf.Clamp(speed / fullTurnSpeed, -1f, 1f);
		float degreesPerSecond = steer * maximumTurn * 4f * speedFactor;
		rigidbody.angularVelocity = Vector3.up * (degreesPerSecond * Mathf.Deg2Rad);
	}
	
	private float forwardSpeed()
	{
		return transform.InverseTransformDirection(rigidbody.velocity).z;
	}
	
	private void setForwardSpeed(float speed)
	{
		Vector3 local = transform.InverseTransformDirection(rigidbody.velocity);
		local.z = speed;
		rigidbody.velocity = transform.TransformDirection(local);
	}
	
	/// <summary>
	/// A car left upside down or on its side for a few seconds is put back on its wheels.
	/// </summary>
	protected void Check_If_Car_Is_Flipped()
	{
		if (transform.up.y < 0.5f) {
			flippedTime += Time.deltaTime;
			if (flippedTime > flipAfterSeconds) {
				FlipCar();
			}
		} else {
			flippedTime = 0;
		}
	}
	
	/// <summary>
	/// Stands the car upright on its heading and at rest.
	/// </summary>
	public void FlipCar()
	{
		Vector3 heading = transform.forward;
		heading.y = 0;
		if (heading.magnitude < 0.01f) {
			heading = transform.up;
			heading.y = 0;
		}
		transform.rotation = Quaternion.LookRotation(heading, Vector3.up);
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		flippedTime = 0;
	}
	
	/// <summary>
	/// Front wheels show the steer angle; every wheel's "kolo" spins with the speed.
	/// </summary>
	protected void UpdateWheelGraphics(Vector3 relativeVelocity)
	{
		wheelSpin += relativeVelocity.z / wheelRadius * Mathf.Rad2Deg * Time.deltaTime;
		for (int i = 0; i < frontWheels.Length; i++) {
			frontWheels[i].localRotation = Quaternion.Euler(0, steer * maximumTurn, 0);
			spinWheel(frontWheels[i]);
		}
		for (int i = 0; i < rearWheels.Length; i++) {
			spinWheel(rearWheels[i]);
		}
	}
	
	private void spinWheel(Transform wheel)
	{
		Transform model = wheel.Find("kolo");
		if (model != null) {
			model.localRotation = Quaternion.Euler(wheelSpin, 0, 0);
		}
	}
	
	/// <summary>
	/// The gear follows the share of top speed; the engine pitch rises through each gear.
	/// </summary>
	protected void UpdateGear(Vector3 relativeVelocity)
	{
		float share = Mathf.Clamp01(Mathf.Abs(relativeVelocity.z) / topSpeedInMetersPerSecond());
		currentGear = (int)Mathf.Min(numberOfGears - 1, (int)(share * numberOfGears));
		float inGear = share * numberOfGears - currentGear;
		enginePitch = 0.7f + 0.1f * currentGear + 0.6f * inGear;
	}
	
	public void addPassedCheckpoint(GameObject checkpoint)
	{
		if (!passedCheckpoints.Contains(checkpoint)) {
			passedCheckpoints.Add(checkpoint);
		}
	}
	
	public bool passedCheckpoint(GameObject checkpoint)
	{
		return passedCheckpoints.Contains(checkpoint);
	}
	
	public void clearPassedCheckpoints()
	{
		passedCheckpoints.Clear();
	}
}
