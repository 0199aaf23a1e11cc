using UnityEngine;
using System.Collections;

/// <summary>
/// Computer-driven car that steers toward a per-car randomized list of waypoints and brakes when it
/// exceeds each waypoint's speed limit.
/// </summary>
public class AICar : GenericCar {
	public GameObject waypointContainer;
	public GameObject currentWaypoints;
	private ArrayList waypoints;
	private int currentWaypoint;
	public bool moveInLoop;
	private bool move;
	public float accuracyToWaypoint = 5.0f;
	public float carSpeedModifier = 1.0f;
	
	private bool limitFromWaypoints = true;
	
	
	//get the input for determining the direction on the curve
	protected override void GetInputValues(Vector3 relativeVelocity)
	{
		NavigateTowardsWaypoint(relativeVelocity);
	}
	
	protected override void setupAdditionalItems()
	{
		GetWaypoints();
	}
	
	
	
	private void GetWaypoints()
	{
		InstantiateWaypointsForCar();
		waypoints = new ArrayList ();
		// zisk bodov v danej lokalite
		Transform[] wps = currentWaypoints.GetComponentsInChildren<Transform>();
		foreach (Transform t in wps){
			WaypointPoints _wps = t.gameObject.GetComponent<WaypointPoints>();
			if (_wps != null) {
				// load waypoint points
				if( _wps.alternativeWaypoints!= null && _wps.alternativeWaypoints.Length > 0) {
					// Picks one alternative uniformly; the modulo guards the case Random.value
					// returns exactly 1, which would otherwise index one past the end.
					int selected = (int)(Random.value*_wps.alternativeWaypoints.Length) % _wps.alternativeWaypoints.Length;
					GameObject selectedWaypoint = _wps.alternativeWaypoints[selected];
					Waypoint wa = selectedWaypoint.GetComponent<Waypoint>();
					float radius = wa!=null? wa.radius : 1.0f;
					// Jitters the point inside the waypoint radius but keeps the original height,
					// so a 3-unit radius moves the target up to 3 units horizontally only.
					Vector3 currPoint = Random.insideUnitSphere*radius + selectedWaypoint.transform.position;
					currPoint.y = selectedWaypoint.transform.position.y;
					// A limit of -1 means unlimited and is kept as -1; any other limit is scaled
					// by carSpeedModifier, e.g. 20 * 0.9 gives 18.
					waypoints.Add(new PositionAndSpeed(currPoint, wa!=null && wa.topAllowedThrottle!=-1? wa.topAllowedThrottle*carSpeedModifier : -1));
				}
			}
		}
	}
	
	/// <summary>
	/// Falls back to the scene object named "Waypoints" only when none was assigned in the
	/// inspector.
	/// </summary>
	private void InstantiateWaypointsForCar()
	{
		if (currentWaypoints == null) {
			GameObject wc = GameObject.Find ("Waypoints");
			currentWaypoints = wc;
		}
	}
	
	
	
	protected override void playEngineSound ()
	{
	}
	
	protected override void adjustEngineSound ()
	{
	}
	
	void    Update()
	{
		handleInUpdate();		
	}
	
	
	protected override void handleInUpdate()
	{
		if(!isCarReady){
			return;
		}
		
		if(Time.timeScale == 0){
			return;
		}
		if(!move){
			return;
		}
		relativeVelocity = transform.InverseTransformDirection (rigidbody.velocity);
		//inputs    
        GetInputValues(relativeVelocity);
		
		
		//check if the car is flipped 
        Check_If_Car_Is_Flipped();
		
		
		//visuals
        UpdateWheelGraphics(relativeVelocity);
		UpdateGear(relativeVelocity);
	}
	
	void FixedUpdate()
	{
		handleInFixedUpdate();
	}
	
	
	//Start is called always after Awake only if the script is enabled
	//Awake is called even if script is disabled
	void    Start () {
		gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		setupCar();
		move = true;
		Debug.Log("AI car started");
	}
	
	
	protected override void handleInFixedUpdate()
	{
		if(!isCarReady){
			return;
		}
		
		if(Time.timeScale == 0){
			return;
		}
		if(!move){
			return;
		}
		//calculte inputs
		CalculateState ();
		
	    //friction
	    UpdateFriction(relativeVelocity);
	    
	    //drag
	    UpdateDrag(relativeVelocity);
	  
	    //engine
	    CalculateEnginePower (relativeVelocity);
		
		
	    //control Throttle
	    ApplyThrottle(canDrive, relativeVelocity);
		
	    //control Steering
	    ApplySteering(canSteer, relativeVelocity);
	}
	
	
	private void NavigateTowardsWaypoint(Vector3 relativeVelocity)
	{
		// Assumes GetWaypoints produced at least one point; an empty list throws here.
		PositionAndSpeed curWaypoint = (PositionAndSpeed)waypoints[currentWaypoint];
		// The target is flattened to the car's own height so a slope doesn't tilt the direction.
		Vector3 dir = transform.InverseTransformPoint(new Vector3(curWaypoint.position.x, transform.position.y, curWaypoint.position.z));
		
		
		// Steer is the sideways component of the unit direction, so it is always within -1..1.
		steer = dir.x / dir.magnitude;
		
		
		// -2 marks "no limit" here, distinct from the -1 used in PositionAndSpeed.
		float maxAllowed = -2.0f;
		if(curWaypoint.maxAlowedThrottle != -1 ){
			maxAllowed = curWaypoint.maxAlowedThrottle;
		}
		
		// With steer bounded to -1..1 this branch is always taken.
		if(Mathf.Abs(steer) < 1.9f)
		{
			// Full throttle when dead ahead, dropping toward -1 as the target moves sideways or
			// behind.
			throttle = dir.z / dir.magnitude - Mathf.Abs(steer);
			if(limitFromWaypoints){
				if(maxAllowed!= -2.0f && relativeVelocity.z > maxAllowed){
					throttle = -1;
				}
			}
		} 
		else {
			throttle = -1;
		}
		
		
				
		//now calculate the distance between the car and the waypoint
        //when it gets close to within a certain range, switch to the next waypoint
        if (dir.magnitude < accuracyToWaypoint)
        {
            currentWaypoint++;
            //if it goes beyond the number of waypoints in the list, repeat the sequence
            if(currentWaypoint >= waypoints.Count){
				if(moveInLoop){
					currentWaypoint = 0;
					curWaypoint = (PositionAndSpeed)waypoints[currentWaypoint];
					// Looping teleports the car just short of the first point and stops it, rather
					// than driving back.
					transform.position = curWaypoint.position-Vector3.forward*0.1f;
					rigidbody.velocity=Vector3.zero;
					throttle = 0;
					steer = 0;
				}else{
            		// Without looping the index stays on the last waypoint and the car stops being
            		// updated.
            		currentWaypoint = waypoints.Count-1;
					move = false;
				}
			}
        }
	}
}




/// <summary>
/// A waypoint target; maxAlowedThrottle of -1 means no speed limit, otherwise it is compared with
/// forward speed.
/// </summary>
public class PositionAndSpeed{
	public Vector3 position;
	public float maxAlowedThrottle;
	public PositionAndSpeed(Vector3 pos, float max)
	{
		position = pos;
		maxAlowedThrottle = max;
	}
}
