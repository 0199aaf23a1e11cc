/*
 * Editor gizmo drawing. For each transform under this object that has WaypointPoints, it draws a
 * sphere at every alternative waypoint, sized by that waypoint's Waypoint radius or 1 if it has
 * none.
 */
using UnityEngine;

public class DrawWaypointsGizmos : MonoBehaviour {
	
	public Transform[] waypointsArrays;
	
	private void OnDrawGizmos() {
		
		waypointsArrays = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform tr in waypointsArrays) {
			WaypointPoints wp = tr.gameObject.GetComponent<WaypointPoints>();
			if (wp != null && wp.alternativeWaypoints != null) {
				foreach(GameObject gObj in wp.alternativeWaypoints) {
					Waypoint waypoint = gObj.GetComponent<Waypoint>();
					float radius = (waypoint != null?waypoint.radius:1);
					Gizmos.DrawSphere(gObj.transform.position, radius);
				}
			}
		}
		
	}
}
