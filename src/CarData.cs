/*
 * Holds a car's private base top speed, base wheel angle, and fitted engine and wheel parts.
 */
using UnityEngine;

public class CarData : MonoBehaviour {
	private float basicTopSpeed=0;
	private float wheelBasicMaxAngle;
	
	private EngineItem engine;
	private WheelItem wheels;
}
