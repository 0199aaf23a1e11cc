/*
 * Steering input choices; the race engine hides the joysticks unless JOYSTICK is selected.
 */
using UnityEngine;

public enum SteeringMethod
{
	ARROWS = 0,
	STEERING_WHEEL = 1,
	GSENSOR = 2,
	JOYSTICK = 3
}
