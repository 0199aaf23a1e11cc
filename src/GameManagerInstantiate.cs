/*
 * On Awake, makes sure an object named GameManager exists, instantiating the prefab and renaming
 * it if the lookup finds none, then caches its GameManagerScript.
 */
using UnityEngine;
 
public class GameManagerInstantiate : MonoBehaviour {	
	public Transform prefabGameManager;
	private GameManagerScript gameManager;

	void Awake() {
		initiateGameManager();
	}
	
	private void initiateGameManager() {
		if (GameObject.Find("GameManager") == null) {
			Transform manager = (Transform) Instantiate(prefabGameManager);
			manager.name = "GameManager";
		}
		
		gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
	}
}
