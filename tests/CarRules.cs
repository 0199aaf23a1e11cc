/*
 * Drives a car in races set up from a car string and checks speed, turning, uprighting, each
 * steering method and gun fire, with each test starting its own game. The car string reads car id,
 * engine, wheels and weapon, with -1 for none; the tuning test in JobTests shows part 10 adding 15
 * mph, 11 adding 5 degrees of wheel turn and 12 mounting the roof gun. Axes set through Host keep
 * their value across frames until set again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The driving rules the races rest on: speed, braking, turning, flipping, the input methods and the gun.</summary>
public class CarRules
{
	[Fact]
	public void SpeedIsCappedByTopSpeedPlusEngineAndBrakingStopsBeforeSlowerReverse()
	{
		// The top speed of 50 plus the turbo's 15 caps the car at 65 mph after six seconds of full
		// throttle.
		Play play = Play.Racing(cars: "1/10/-1/-1", parts: "10");
		Host.SetAxis("Vertical", 1);
		play.Wait(6);
		Assert.Equal(65, Play.Mph, 0);
		// Full reverse brakes first: after one second the car still rolls forward at 25 to 40 mph,
		// and later it backs up, capped at 65 × 0.3 = 19.5 mph.
		Host.SetAxis("Vertical", -1);
		play.Wait(1);
		Assert.InRange(Play.Mph, 25, 40);
		Assert.True(Play.Car.transform.InverseTransformDirection(Play.Car.rigidbody.velocity).z > 0);
		play.Wait(6);
		Assert.True(Play.Car.transform.InverseTransformDirection(Play.Car.rigidbody.velocity).z < 0);
		Assert.Equal(65 * 0.3f, Play.Mph, 0);
		Host.SetAxis("Vertical", 0);
		play.Wait(4);
		Assert.Equal(0, Play.Mph, 2);
		Assert.Empty(Host.Errors);
	}

	static float TurnIn(Play play, float seconds)
	{
		float before = Play.Heading;
		Host.SetAxis("Horizontal", 1);
		play.Wait(seconds);
		Host.SetAxis("Horizontal", 0);
		return Play.Heading - before;
	}

	[Fact]
	public void TurningNeedsMotionAndGrowsWithTheWheelsMaxTurn()
	{
		Play play = Play.Racing(cars: "1/-1/11/-1", parts: "11");
		Assert.Equal(0, TurnIn(play, 1), 3);
		Host.SetAxis("Vertical", 1);
		play.Wait(4);
		float withGripWheels = TurnIn(play, 0.5f);

		play = Play.Racing();
		Host.SetAxis("Vertical", 1);
		play.Wait(4);
		float regular = TurnIn(play, 0.5f);
		Assert.True(regular > 10);
		// Grip wheels turn up to 20 degrees against the regular 15, so half a second of steering
		// at speed turns 20 / 15 ≈ 1.33 times as far, checked to one decimal place.
		Assert.Equal(20f / 15f, withGripWheels / regular, 1);
	}

	[Fact]
	public void AFlippedCarIsPutUprightOnItsHeadingAfterAFewSeconds()
	{
		Play play = Play.Racing();
		// Yaw 30 with roll 180 lays the car on its roof; it stays there for two seconds and by
		// four stands upright on the same 30 degree heading.
		Play.Car.transform.rotation = Quaternion.Euler(0, 30, 180);
		play.Wait(2);
		Assert.True(Play.Car.transform.up.y < 0);
		play.Wait(2);
		Assert.Equal(1, Play.Car.transform.up.y, 3);
		Assert.Equal(30, Play.Heading, 1);
	}

	[Fact]
	public void PedalsDriveAndBrake()
	{
		Play play = Play.Racing();
		play.Hold("GAS", 2);
		float fast = Play.Mph;
		Assert.InRange(fast, 30, 40);
		play.Hold("BRAKE", 1);
		Assert.InRange(Play.Mph, 0, fast - 30);
	}

	[Fact]
	public void ArrowsSteerTowardsTheirSide()
	{
		Play play = Play.Racing();
		Host.SetAxis("Vertical", 1);
		play.Wait(3);
		play.Hold("RIGHT ARROW", 0.5f);
		float right = Play.Heading;
		Assert.True(right > 10);
		play.Hold("LEFT ARROW", 1);
		Assert.True(Play.Heading < right - 10);
	}

	[Fact]
	public void TheSteeringWheelSteersByThePressedAngle()
	{
		Play play = Play.Racing(control: 1);
		Host.SetAxis("Vertical", 1);
		play.Wait(3);
		Host.SetAxis("Vertical", 0);
		Assert.True(Play.Shows("WHEEL"));
		new Session(System.IO.TextWriter.Null).Hold(new Vector2(260, 408), 0.5f);
		Assert.InRange(Play.Heading, 10, 90);
	}

	[Fact]
	public void TheDragWheelTurnsByTheDraggedAngleAndReturnsWhenReleased()
	{
		Play play = Play.Racing("COLLECTING", control: 1);
		Host.SetAxis("Vertical", 1);
		play.Wait(2);
		Host.SetAxis("Vertical", 0);
		SteeringWheelDrag wheel = GameObject.Find("SteeringWheel").GetComponent<SteeringWheelDrag>();
		new Session(System.IO.TextWriter.Null).Drag(new Vector2(160, 300), new Vector2(260, 408), 0.3f);
		Assert.True(Play.Heading > 5);
		play.Wait(1);
		Assert.Equal(0, wheel.getWheelAngle(), 1);
	}

	[Fact]
	public void TiltSteersWithTheGSensor()
	{
		Play play = Play.Racing(control: 2);
		Host.Tilt(new Vector3(0, -0.4f, 0));
		play.Hold("GAS", 1.5f);
		Assert.True(Play.Heading > 10);
		Host.Tilt(new Vector3(0, 0.4f, 0));
		float right = Play.Heading;
		play.Hold("GAS", 1);
		Assert.True(Play.Heading < right);
	}

	[Fact]
	public void TheMoveJoystickDrivesWhenChosenAndIsHiddenOtherwise()
	{
		Play play = Play.Racing(control: 3);
		Assert.True(GameObject.Find("MoveJoystick") != null);
		new Session(System.IO.TextWriter.Null).Hold(new Vector2(110, 310), 2);
		Assert.True(Play.Car.transform.position.z > 5);
		Assert.InRange(Play.Heading, 5, 30);

		Play.Racing(control: 0);
		Assert.Null(GameObject.Find("MoveJoystick"));
	}

	static Rigidbody Target(float z)
	{
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(0, 0, z);
		target.AddComponent<Collider>().size = new Vector3(2, 2, 2);
		return target.AddComponent<Rigidbody>();
	}

	/// <summary>Shots that hit a target ahead (each pushes it by 10 m/s) over presses of the trigger held for the seconds.</summary>
	static float Shots(FireMode mode, int presses, float seconds)
	{
		new Play();
		Gun gun = new GameObject("Gun").AddComponent<Gun>();
		gun.fireMode = mode;
		Rigidbody target = Target(10);
		for (int p = 0; p < presses; p++)
		{
			// Runs the first whole number of frames not below seconds × 30 and calls startShooting
			// in each one: 0.99 s gives 30 frames, the same as 1 s, and 0.1 s gives 3.
			for (int i = 0; i < seconds * 30; i++) { gun.startShooting(); Host.RunFrames(1); }
			gun.stopShooting();
			Host.RunSeconds(1);
		}
		// Each hit adds 10 m/s along z, so 30 m/s reads as three hits.
		return target.velocity.z / 10f;
	}

	[Fact]
	public void GunModesFireOncePerPressAtTheRateWhileHeldOrABurstPerPress()
	{
		// Semi-auto fires once per press whatever its length, full auto fires five times over 30
		// frames, and burst fires three per press even when the press lasts only 3 frames.
		Assert.Equal(2, Shots(FireMode.SEMI_AUTO, 2, 1), 2);
		Assert.Equal(5, Shots(FireMode.FULL_AUTO, 1, 0.99f), 2);
		Assert.Equal(6, Shots(FireMode.BURST, 2, 0.1f), 2);
	}

	[Fact]
	public void AProjectileGunLaunchesACopyAlongItsForward()
	{
		new Play();
		Gun gun = new GameObject("Gun").AddComponent<Gun>();
		gun.fireType = FireType.PHYSIC_PROJECTILE;
		gun.projectilePrefab = Host.Prefab("Bullet", b => b.AddComponent<Rigidbody>());
		// Yaw 90 turns the gun's forward to +x, so after 30 frames the launched Bullet(Clone)
		// should be about 40 units along x.
		gun.transform.rotation = Quaternion.Euler(0, 90, 0);
		gun.startShooting();
		Host.RunFrames(30);
		GameObject bullet = GameObject.Find("Bullet(Clone)");
		Assert.Equal(40, bullet.transform.position.x, 0);
	}

	[Fact]
	public void AMountedGunShootsFromTheCar()
	{
		Play play = Play.Racing(cars: "1/-1/-1/12", parts: "12");
		Assert.True(Play.Shows("FIRE"));
		Rigidbody target = Target(15);
		// Weapon part 12 brings a FIRE control; half a second of the Jump axis must land exactly
		// one hit, 10 m/s, on the target at z = 15, and with control 3 holding the screen at (700,
		// 330) does the same.
		Host.SetAxis("Jump", 1);
		play.Wait(0.5f);
		Assert.Equal(10, target.velocity.z, 2);
		Assert.Empty(Host.Errors);

		Play.Racing(cars: "1/-1/-1/12", parts: "12", control: 3);
		target = Target(15);
		new Session(System.IO.TextWriter.Null).Hold(new Vector2(700, 330), 0.5f);
		Assert.Equal(10, target.velocity.z, 2);
	}
}
