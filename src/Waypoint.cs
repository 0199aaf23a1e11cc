/*
 * Waypoint data: radius, used for its gizmo sphere, and topAllowedThrottle, which is -1 by
 * default.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{	
	public float radius = 1;
	public float topAllowedThrottle = -1;
}
