/*
 * Lists alternative waypoint objects, which DrawWaypointsGizmos draws as spheres.
 */
using UnityEngine;

public class WaypointPoints : MonoBehaviour {
	
	public GameObject[] alternativeWaypoints;
	
}
