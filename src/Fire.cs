/*
 * Enums naming fire types (raycast or physics projectile) and fire modes.
 */
using UnityEngine;

public enum FireType{
	RAYCAST = 0,
	PHYSIC_PROJECTILE = 1
}

public enum FireMode
{
	SEMI_AUTO = 0,
	FULL_AUTO = 1,
	BURST = 2
}
