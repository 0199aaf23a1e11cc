/*
 * Map marker for a level. Start loads the saved prize for levelId, shows the matching cup on the
 * prize_cup child and decides whether the marker is locked. A locked marker gets a lock prefab
 * instance as a child at lockedPosition.
 */
using UnityEngine;

public class RaldaraMapLocation : MonoBehaviour
{
	public int levelId;
	
	public Material activeMaterial;
	
	public string levelTitle;
	public string levelDescription;
	
	public int requiredGold;
	public int requiredSilver;
	public int requiredBronze;
	
	private bool lockedFlag = false;
	
	public bool singleRaceLocation;
	
	private RaldaraMapPrizeCup mapPrizeCup;
	
	public string okButtonLabel="START THIS RACE!";
	public string cancelButtonLabel="RETURN TO MAP";
	
	private GameManagerScript gameManager;
	
	private Vector3 lockedPosition = new Vector3(.1f, 0f, 0f);
	
	public bool hasPrize = false;
	
	private void Start ()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		Transform gObj = transform.FindChild("prize_cup");
		// hasPrize stays true when there is no prize_cup child, and for any saved prize value
		// other than 0.
		hasPrize = true;
		if (gObj!=null){
			mapPrizeCup = gObj.GetComponent<RaldaraMapPrizeCup>();
			mapPrizeCup.hidePrizeCup();
			int prizeLevel = gameManager.loadRacePrize(levelId);
			switch(prizeLevel){
			case 0:
				hasPrize = false;
				break;
			case 1:
				mapPrizeCup.showGoldPrize();
				break;	
			case 2:
				mapPrizeCup.showSilverPrize();
				break;	
			case 3:
				mapPrizeCup.showBronzePrize();
				break;	
			}
		}
		setLocked(hasPrize);
	}
	
	public bool isLocked(){
		return lockedFlag;
	}
	
	/// <summary>
	/// Locks when a single-race location already has a prize, or when there is no prize and
	/// gameManager.isLocationLocked returns false. For example, a location that is not single-race
	/// and has hasPrize true is never locked.
	/// </summary>
	private void setLocked(bool forceUnlock){
		if ((singleRaceLocation && forceUnlock) || (
			!(forceUnlock || gameManager.isLocationLocked(levelId, requiredGold, requiredSilver, requiredBronze))
			)){
			GameObject gobj = (GameObject)(Instantiate(gameManager.getLockedPrefab(), transform.position, transform.rotation));
			gobj.transform.parent = transform;
			gobj.transform.localScale = new Vector3(1, 1, 1);
			gobj.transform.localPosition = lockedPosition;
			lockedFlag = true;
		} else {
			lockedFlag = false;
		}
	}
}
