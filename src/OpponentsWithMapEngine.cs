/*
 * Adds a collectable checkpoint map to opponent races and refreshes its points whenever the next
 * checkpoint activates.
 */
using UnityEngine;

public class OpponentsWithMapEngine : OpponentsRaceEngine {
		
	public CollectableMap checkpointMap;	
	
	public override void activateNextCheckpoint(){
		base.activateNextCheckpoint();
		if(checkpointMap != null)
		{
			checkpointMap.refreshPoints();
		}
	}
	
	protected override void prepareRaceCheckpoints(){
		
		if(checkpointMap != null)
		{
			// Map points must exist before the base call, because its activateNextCheckpoint
			// reaches the override above and refreshes the map.
			checkpointMap.collectableEngine.activateCollectableItems();
			checkpointMap.initMapPoints();
		}
		
		base.prepareRaceCheckpoints();
		
		if(checkpointMap != null)
		{
			checkpointMap.refreshPoints();
		}
	}	
}
