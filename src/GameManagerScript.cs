/*
 * Keeps the player's garage, money, prizes and settings alive across scenes and stores them in
 * PlayerPrefs. Owned cars and parts are references to the catalog prefabs in carsPrefabs and
 * partsPrefabs, so mount state lives on those shared objects. clearPrefabsData resets that state
 * before loadState rebuilds it. Awake sets defaults, then loadState restores parts, cars, money,
 * steering method and current car, but only when persistState has written its saved marker. Race
 * prizes and best times are read and written per track directly in PlayerPrefs, with prizesCounter
 * caching the prize totals.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameManagerScript : MonoBehaviour
{
	/// <summary>
	/// Best times are stored under this prefix plus the track id, e.g. "TRACK_BESTTIME3" for track
	/// 3.
	/// </summary>
	private const string TRACK_BESTTIME_PREFIX = "TRACK_BESTTIME";

	/// <summary>
	/// Prize keys use the same scheme. The stored value is 0 for no prize, otherwise 1, 2 or 3, and
	/// a lower number is a better prize.
	/// </summary>
	private const string TRACK_PRIZE_PREFIX = "TRACK_PRIZE";

	private OpenFeintFacade openFeint;

	public int mainMenuLevelId;

	/// <summary>
	/// Totals of gold, silver and bronze prizes in slots 0, 1 and 2, rebuilt by updatePrizesCounter
	/// from the stored per-track prizes.
	/// </summary>
	private int[] prizesCounter;

	private SteeringMethod steeringMethod;

	private string name = "Paper Cars";

	private string key = "YOUR_OPENFEINT_KEY";

	private string secret = "YOUR_OPENFEINT_SECRET";

	private string id = "YOUR_OPENFEINT_APP_ID";

	private string SOUND_KEY = "SOUND";

	private string MUSIC_KEY = "MUSIC";

	private string OWNED_CARS_KEY = "OWNED_CARS";

	private string OWNED_PARTS_KEY = "OWNED_PARTS";

	private string MONEY_KEY = "MONEY";

	private string CURRENT_CAR_ID_KEY = "CURRENT_CAR_ID";

	private string SAVED_KEY = "SAVED_STATE";

	private string CURRENT_CONTROL_ID_KEY = "CURRENT_CONTROL_ID";

	public LevelMusic[] levelMusics;

	public AudioClip menuMusic;

	public AudioClip start3SFX;

	public AudioClip start2SFX;

	public AudioClip start1SFX;

	public AudioClip startGoSFX;

	public AudioClip checkpointSFX;

	public AudioClip raceEndApplauseSFX;

	public AudioClip collectableCollectSFX;

	private AudioClip currentlyPlayedClip;

	/// <summary>
	/// When true, getPlayerCarById falls back to indexing carsPrefabs by the id for cars the player
	/// does not own.
	/// </summary>
	private bool mockCars;

	private float currentMoney;

	public float startMoney = 700f;

	private ArrayList playerCars;

	private ArrayList playerParts;

	public GameObject[] carsPrefabs;

	public GameObject[] partsPrefabs;

	public GameObject prizePrefab;

	public int mapMenuLevelId = 1;

	public int firstTrackLevelId = 2;

	public Material defaultWheelMaterial;

	public GameObject lockedLocationPrefab;

	public MultiResSkin raceGUIMultiResSkin;

	public MultiResSkin raceCounterMultiResSkin;

	public MultiResSkin loadingMultiRes;

	public MultiResSkin infoBoxMultiResSkin;

	private GUISkin loadingSkin;

	/// <summary>
	/// Only tracks 0 to 14 count toward prize totals and are reset by clearPrizes.
	/// </summary>
	private int playableMissions = 15;

	/// <summary>
	/// -1 means no car is selected.
	/// </summary>
	private int currentCarId = -1;

	public bool showGameNews = true;

	/// <summary>
	/// Both factors feed getPotentialPrize: a car sells for about 75% of its price, shifted by up
	/// to 10% either way.
	/// </summary>
	private float valueBasePriceFactor = 0.75f;

	private float valueModif = 0.2f;

	/// <summary>
	/// One sensitivity per steering method, indexed by the enum's int value, so SteeringMethod
	/// values must stay within 0..3 to fit the four slots Awake creates.
	/// </summary>
	private float[] sensitivities;

	public void setCurrentCarId(int id)
	{
		currentCarId = id;
	}

	public float getCurrentMoney()
	{
		return currentMoney;
	}

	public void decreaseMoney(float m)
	{
		currentMoney -= m;
	}

	public void increaseMoney(float m)
	{
		currentMoney += m;
	}

	public void renderLoadingLabel()
	{
		GUI.skin = loadingSkin;
		GUI.Label(new Rect(0f, 0f, Screen.width, Screen.height), "LOADING...");
	}

	public float getCurrentControlSensitivity()
	{
		return sensitivities[(int)steeringMethod];
	}

	public float getSensitivity(SteeringMethod meth)
	{
		return sensitivities[(int)meth];
	}

	public GameObject getLockedPrefab()
	{
		return lockedLocationPrefab;
	}

	/// <summary>
	/// Returns true only when the counted prizes cover the requirements. A surplus of a better
	/// prize stands in for a worse one: spare gold counts as silver, and spare gold and silver
	/// count as bronze.
	/// </summary>
	public bool isLocationLocked(int levelId, int requiredGold, int requiredSilver, int requiredBronze)
	{
		// Works on a copy, so prizesCounter itself is never changed.
		int[] prizesLeft = new int[3];
		for (int i = 0; i < 3; i++)
		{
			prizesLeft[i] = prizesCounter[i];
			Debug.Log("Prize: " + prizesLeft[i]);
		}
		prizesLeft[0] -= requiredGold;
		if (prizesLeft[0] < 0)
		{
			Debug.Log("444");
			return false;
		}
		// Example: with {3, 1, 0} and 1 gold, 2 silver, 2 bronze required, 2 gold remain and cover
		// the silver, 0 gold carries over, 1 silver moves to bronze, and 1 < 2 returns false; with
		// 1 bronze required it returns true.
		int allRequiredSilver = requiredSilver;
		// After this, requiredSilver is the silver still owed once spare gold is used; zero or
		// less means gold covered it all.
		requiredSilver -= prizesLeft[0];
		if (requiredSilver > 0)
		{
			prizesLeft[1] -= requiredSilver;
			if (prizesLeft[1] < 0)
			{
				Debug.Log("555");
				return false;
			}
		}
		else
		{
			// Gold left after paying for all the silver is added to silver, so it can count toward
			// bronze below.
			prizesLeft[0] -= allRequiredSilver;
			prizesLeft[1] += prizesLeft[0];
		}
		// Whatever silver remains, including carried-over gold, counts as bronze.
		prizesLeft[2] += prizesLeft[1];
		if (prizesLeft[2] < requiredBronze)
		{
			Debug.Log("666");
			return false;
		}
		return true;
	}

	public void updatePrizesCounter()
	{
		prizesCounter = calculateCurrentPrizes();
	}

	public void setCurrentControlSensitivity(float s)
	{
		sensitivities[(int)steeringMethod] = s;
	}

	/// <summary>
	/// The catalog prefab itself goes into playerCars after setPropertiesFromShopItems runs on it,
	/// and the new car becomes current. Unknown ids do nothing.
	/// </summary>
	public void addCarById(int idCar)
	{
		GameObject carPrefabById = getCarPrefabById(idCar);
		if (carPrefabById != null)
		{
			carPrefabById.GetComponent<RaldaraCar>().setPropertiesFromShopItems(this, true);
			playerCars.Add(carPrefabById);
			setCurrentCarId(idCar);
		}
	}

	/// <summary>
	/// Returns false when no cars remain (then no car is current) or the first remaining car has no
	/// CarItem. Otherwise the first car becomes current, using its destPrefabId.
	/// </summary>
	public bool removePlayerCarById(int idCar)
	{
		// A car not found in playerCars is ignored, but the current car is still reset below.
		GameObject playerCarById = getPlayerCarById(idCar);
		if (playerCarById != null)
		{
			playerCars.Remove(playerCarById);
		}
		if (playerCars.Count <= 0)
		{
			setCurrentCarId(-1);
			return false;
		}
		// The first remaining car becomes current, whichever car was current before.
		playerCarById = (GameObject)playerCars[0];
		if (playerCarById != null)
		{
			CarItem carItem = playerCarById.GetComponent<CarItem>();
			if (carItem != null)
			{
				setCurrentCarId(carItem.destPrefabId);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The result is rounded down to a multiple of 5. For a price of 100 the base is 75 and the
	/// shift lies within -10..+10, so a sum of 77.3 gives 15 fives and returns 75.
	/// </summary>
	public float getPotentialPrize(CarItem item)
	{
		float baseValue = valueBasePriceFactor * item.price;
		float randomShift = (UnityEngine.Random.value - 0.5f) * valueModif * item.price;
		int fives = (int)((randomShift + baseValue) / 5f);
		return fives * 5f;
	}

	/// <summary>
	/// Scales Random.value by the car count and truncates it to pick an index. At least one car
	/// must be owned.
	/// </summary>
	public GameObject getRandomPlayerCarPrefab()
	{
		return (GameObject)playerCars[(int)(UnityEngine.Random.value * playerCars.Count)];
	}

	/// <summary>
	/// Returns the first owned part whose PartItem.id matches, or null.
	/// </summary>
	public GameObject getPlayerPartById(int id)
	{
		for (int i = 0; i < playerParts.Count; i++)
		{
			PartItem partItem = ((GameObject)playerParts[i]).GetComponent<PartItem>();
			if (partItem != null && id == partItem.id)
			{
				return (GameObject)playerParts[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the live list, so callers that change it change the owned cars.
	/// </summary>
	public ArrayList getPlayerCars()
	{
		return playerCars;
	}

	/// <summary>
	/// Matches on CarItem.id, not on array position.
	/// </summary>
	public GameObject getPlayerCarById(int id)
	{
		for (int i = 0; i < playerCars.Count; i++)
		{
			CarItem carItem = ((GameObject)playerCars[i]).GetComponent<CarItem>();
			if (carItem != null && id == carItem.id)
			{
				return (GameObject)playerCars[i];
			}
		}
		// This fallback treats the id as a position in carsPrefabs instead.
		if (mockCars)
		{
			return carsPrefabs[id];
		}
		return null;
	}

	public GameObject getCurrentPlayerCar()
	{
		return getPlayerCarById(currentCarId);
	}

	public int getPlayerCarsNumber()
	{
		return playerCars.Count;
	}

	public int getCurrentCarId()
	{
		return currentCarId;
	}

	/// <summary>
	/// Parts are kept unique. Adding an id that is already owned leaves the list unchanged, so
	/// loadPlayerCars can re-add mounted parts that loadPlayerParts already restored.
	/// </summary>
	public void addPartById(int id)
	{
		GameObject partPrefabById = getPartPrefabById(id);
		if (partPrefabById != null)
		{
			Debug.Log("Adding part to the player list");
			if (!playerParts.Contains(partPrefabById))
			{
				playerParts.Add(partPrefabById);
			}
		}
	}

	/// <summary>
	/// -1 marks a part as not mounted, the same value clearMountedParts uses.
	/// </summary>
	public void unmountPartById(int itemid)
	{
		GameObject playerPartById = getPlayerPartById(itemid);
		if (playerPartById != null)
		{
			PartItem partItem = playerPartById.GetComponent<PartItem>();
			if (partItem != null)
			{
				partItem.setMountedToCar(-1);
			}
		}
	}

	/// <summary>
	/// Both the part and the car must be owned. The part records the car id, then the car's
	/// RaldaraCar, if present, takes the part.
	/// </summary>
	public void mountPartToCarById(int itemid, int carId)
	{
		GameObject playerPartById = getPlayerPartById(itemid);
		if (playerPartById != null)
		{
			GameObject playerCarById = getPlayerCarById(carId);
			if (playerCarById != null)
			{
				PartItem partItem = playerPartById.GetComponent<PartItem>();
				if (partItem != null)
				{
					partItem.setMountedToCar(carId);
					if (playerCarById.GetComponent<RaldaraCar>() != null)
					{
						Debug.Log("Mounting part in the car!");
						playerCarById.GetComponent<RaldaraCar>().setPartItem(partItem);
					}
				}
			}
		}
	}

	/// <summary>
	/// Takes the car object directly, so the car need not be in playerCars yet; loadPlayerCars
	/// mounts parts this way before adding the car.
	/// </summary>
	private void mountPartToCar(int itemid, GameObject car)
	{
		GameObject playerPartById = getPlayerPartById(itemid);
		if (playerPartById != null && car != null)
		{
			PartItem partItem = playerPartById.GetComponent<PartItem>();
			if (partItem != null)
			{
				partItem.setMountedToCar(car.GetComponent<CarItem>().id);
				if (car.GetComponent<RaldaraCar>() != null)
				{
					Debug.Log("Mounting part in the car!");
					car.GetComponent<RaldaraCar>().setPartItem(partItem);
				}
			}
		}
	}

	private void Start()
	{
	}

	/// <summary>
	/// Order matters: prefab mount state is cleared before loadState remounts saved parts, and the
	/// lists exist before loadState fills them.
	/// </summary>
	private void Awake()
	{
		Debug.Log("Awake called!");
		// Keeps this object, and so the player state, alive across scene loads.
		DontDestroyOnLoad(transform.gameObject);
		clearPrefabsData();
		currentMoney = startMoney;
		playerCars = new ArrayList();
		playerParts = new ArrayList();
		sensitivities = new float[4];
		for (int i = 0; i < 4; i++)
		{
			sensitivities[i] = 0.5f;
			// PlayerPrefs.GetFloat returns 0 for a missing key, so 0 means no stored value and the
			// 0.5 default stays.
			float storedSensitivity = loadControlSensitivity(i);
			if (storedSensitivity != 0f)
			{
				sensitivities[i] = storedSensitivity;
			}
		}
		openFeint = new OpenFeintFacadeAndroid();
		Debug.Log("Loading current state...");
		loadState();
		loadingSkin = loadingMultiRes.getGUISkinForScreenWidth(Screen.width);
		updatePrizesCounter();
	}

	/// <summary>
	/// Resets money, ownership, mount state and prizes, then saves at once, so the saved marker now
	/// points at this empty state.
	/// </summary>
	public void initNewGame()
	{
		currentMoney = startMoney;
		currentCarId = -1;
		playerCars = new ArrayList();
		playerParts = new ArrayList();
		clearPrefabsData();
		clearPrizes();
		persistState();
	}

	public void clearPrefabsData()
	{
		clearMountedParts();
		clearCars();
	}

	private void clearMountedParts()
	{
		for (int i = 0; i < partsPrefabs.Length; i++)
		{
			partsPrefabs[i].GetComponent<PartItem>().setMountedToCar(-1);
		}
	}

	private void clearCars()
	{
		for (int i = 0; i < carsPrefabs.Length; i++)
		{
			carsPrefabs[i].GetComponent<RaldaraCar>().clearItems();
		}
	}

	/// <summary>
	/// Stores 2 for on and 1 for off. 0 is what an unwritten key returns, and shouldMusicSound
	/// reads that as on too.
	/// </summary>
	public void setPlayingSound(bool flag)
	{
		PlayerPrefs.SetInt(SOUND_KEY, flag ? 2 : 1);
	}

	/// <summary>
	/// An unset key (0) counts as on, as does 2.
	/// </summary>
	public bool shouldMusicPlay()
	{
		int music = PlayerPrefs.GetInt(MUSIC_KEY);
		return music == 2 || music == 0;
	}

	public bool shouldMusicSound()
	{
		int sound = PlayerPrefs.GetInt(SOUND_KEY);
		return sound == 2 || sound == 0;
	}

	/// <summary>
	/// levelId is only logged; the clip is picked at random from all levelMusics. A null pick stops
	/// playback, and a pick equal to the current clip keeps it playing without a restart.
	/// </summary>
	public void playLevelMusic(int levelId)
	{
		if (shouldMusicPlay())
		{
			Debug.Log("Getting music for: " + levelId);
			AudioClip randomClipForLevel = getRandomClipForLevel();
			if (randomClipForLevel == null)
			{
				audio.Stop();
				currentlyPlayedClip = null;
			}
			if (randomClipForLevel != currentlyPlayedClip)
			{
				audio.Stop();
				audio.clip = randomClipForLevel;
				audio.Play();
				currentlyPlayedClip = randomClipForLevel;
			}
		}
	}

	/// <summary>
	/// Does nothing when the menu clip is already playing. Unlike playLevelMusic, it does not check
	/// shouldMusicPlay.
	/// </summary>
	public void playMenuMusic()
	{
		if (menuMusic != null && menuMusic != currentlyPlayedClip)
		{
			audio.Stop();
			audio.clip = menuMusic;
			audio.Play();
			currentlyPlayedClip = menuMusic;
		}
	}

	/// <summary>
	/// Returns the clip of the first entry with a matching levelId, or null.
	/// </summary>
	private AudioClip getProperClipForLevel(int levelId)
	{
		for (int i = 0; i < levelMusics.Length; i++)
		{
			if (levelMusics[i].levelId == levelId)
			{
				return levelMusics[i].clip;
			}
		}
		return null;
	}

	private AudioClip getRandomClipForLevel()
	{
		return levelMusics[UnityEngine.Random.Range(0, levelMusics.Length)].clip;
	}

	/// <summary>
	/// Looks up the catalog prefab by CarItem.id. Returns null when nothing matches or the array is
	/// unset.
	/// </summary>
	public GameObject getCarPrefabById(int id)
	{
		if (carsPrefabs != null)
		{
			for (int i = 0; i < carsPrefabs.Length; i++)
			{
				CarItem carItem = carsPrefabs[i].GetComponent<CarItem>();
				if (carItem != null && carItem.id == id)
				{
					return carsPrefabs[i];
				}
			}
		}
		return null;
	}

	public GameObject getPartPrefabById(int id)
	{
		if (partsPrefabs != null)
		{
			for (int i = 0; i < partsPrefabs.Length; i++)
			{
				PartItem partItem = partsPrefabs[i].GetComponent<PartItem>();
				if (partItem != null && partItem.id == id)
				{
					return partsPrefabs[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Initializes OpenFeint only on the first call, then reports whether a user is logged in. The
	/// callers below act only when it returns true.
	/// </summary>
	public bool connectToOpenFeint()
	{
		if (!openFeint.isInitialized())
		{
			openFeint.Init(name, key, secret, id, 0);
		}
		return openFeint.isUserLoggedIn();
	}

	public bool openDashboard()
	{
		if (connectToOpenFeint())
		{
			openFeint.OpenDashboard();
			return true;
		}
		return false;
	}

	public bool openLeaderboardWithId(int leaderboardId)
	{
		if (connectToOpenFeint())
		{
			openFeint.LaunchDashboardWithLeaderboardID(leaderboardId.ToString());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Scores are hundredths of a second, truncated, so 12.345 s submits 1234. The track id doubles
	/// as the leaderboard id.
	/// </summary>
	public bool postTrackResult(int trackId, float time)
	{
		int score = (int)(time * 100f);
		if (connectToOpenFeint())
		{
			openFeint.SubmitScore(trackId.ToString(), score);
			return true;
		}
		return false;
	}

	public int getMainMenuLevelId()
	{
		return mainMenuLevelId;
	}

	public int getFirstTrackLevelId()
	{
		return firstTrackLevelId;
	}

	public int getMapMenuLevelId()
	{
		return mapMenuLevelId;
	}

	/// <summary>
	/// Tracks follow the first track level: with the default of 2, track 0 is level 2 and track 3
	/// is level 5.
	/// </summary>
	public int getTrackLevelId(int trackNum)
	{
		return firstTrackLevelId + trackNum;
	}

	public SteeringMethod getSteeringMethod()
	{
		return steeringMethod;
	}

	public bool hasMultitouch()
	{
		return Input.multiTouchEnabled;
	}

	public bool hasTouchSupport()
	{
		return true;
	}

	/// <summary>
	/// 1 m/s is about 2.237 mph, so 10 m/s gives about 22.4.
	/// </summary>
	public float Convert_Meters_Per_Second_To_Miles_Per_Hour(float value)
	{
		return value * 2.23693633f;
	}

	/// <summary>
	/// Returns 0 when no time has been stored for the track.
	/// </summary>
	public float loadBestTimeForTrack(int trackId)
	{
		return PlayerPrefs.GetFloat(TRACK_BESTTIME_PREFIX + trackId);
	}

	public void storeLocalRecord(int trackId, float bestPlayerTime)
	{
		PlayerPrefs.SetFloat(TRACK_BESTTIME_PREFIX + trackId, bestPlayerTime);
	}

	/// <summary>
	/// Keeps the best prize: a new value is written only if it is lower than the stored one or
	/// nothing is stored. With silver (2) stored, gold (1) replaces it and bronze (3) does not. 0
	/// is lower than any prize, so clearPrizes can erase it.
	/// </summary>
	public void storeRacePrize(int trackId, int priceType)
	{
		int storedPrize = loadRacePrize(trackId);
		if (priceType < storedPrize || storedPrize == 0)
		{
			PlayerPrefs.SetInt(TRACK_PRIZE_PREFIX + trackId, priceType);
		}
		updatePrizesCounter();
	}

	public int[] calculateCurrentPrizes()
	{
		// Example: stored prizes 1, 1 and 3 on three tracks give {2, 0, 1}.
		int[] prizes = new int[3];
		// Only tracks 0..playableMissions-1 count. Stored values must be 0..3, or prizes[prize - 1]
		// goes out of range.
		for (int i = 0; i < playableMissions; i++)
		{
			int prize = loadRacePrize(i);
			if (prize != 0)
			{
				prizes[prize - 1]++;
			}
		}
		return prizes;
	}

	/// <summary>
	/// Each storeRacePrize call recomputes the counter, and the counter is then zeroed outright.
	/// </summary>
	private void clearPrizes()
	{
		for (int i = 0; i < playableMissions; i++)
		{
			storeRacePrize(i, 0);
		}
		prizesCounter = new int[3];
	}

	public int loadRacePrize(int trackId)
	{
		return PlayerPrefs.GetInt(TRACK_PRIZE_PREFIX + trackId);
	}

	public void setSteeringMethod(SteeringMethod method)
	{
		steeringMethod = method;
	}

	/// <summary>
	/// Returns PartItem components, not GameObjects. With onlyUnmounted, parts mounted on any car
	/// are left out.
	/// </summary>
	public ArrayList getPlayerPartsBySubcategory(PartSubcategory subcategory, bool onlyUnmounted)
	{
		ArrayList parts = new ArrayList();
		for (int i = 0; i < playerParts.Count; i++)
		{
			PartItem partItem = ((GameObject)playerParts[i]).GetComponent<PartItem>();
			if (partItem == null || partItem.getSubcategory() != subcategory)
			{
				continue;
			}
			Debug.Log("Checking part...");
			if (onlyUnmounted && partItem.isMounted())
			{
				continue;
			}
			Debug.Log("Adding to result");
			parts.Add(partItem);
		}
		return parts;
	}

	/// <summary>
	/// Applies the same filter by category and returns PartItem components.
	/// </summary>
	public ArrayList getPlayerItemsByCategory(ShopStuffCategory category, bool onlyUnmounted)
	{
		ArrayList parts = new ArrayList();
		for (int i = 0; i < playerParts.Count; i++)
		{
			PartItem partItem = ((GameObject)playerParts[i]).GetComponent<PartItem>();
			if (partItem == null || partItem.getCategory() != category)
			{
				continue;
			}
			if (!onlyUnmounted || !partItem.isMounted())
			{
				parts.Add(partItem);
			}
		}
		return parts;
	}

	private void persistPlayerCars()
	{
		// Each car becomes carId/engineId/wheelId/weaponId, with -1 for a missing piece, e.g.
		// "0/3/-1/7;2/-1/-1/-1".
		string cars = string.Empty;
		for (int i = 0; i < playerCars.Count; i++)
		{
			int carId = -1;
			int engineId = -1;
			int wheelId = -1;
			int weaponId = -1;
			RaldaraCar raldaraCar = ((GameObject)playerCars[i]).GetComponent<RaldaraCar>();
			CarItem carItem = ((GameObject)playerCars[i]).GetComponent<CarItem>();
			if (raldaraCar != null)
			{
				if (carItem != null)
				{
					carId = carItem.id;
				}
				if (raldaraCar.getEngineItem() != null)
				{
					engineId = raldaraCar.getEngineItem().id;
				}
				if (raldaraCar.getWheelItem() != null)
				{
					wheelId = raldaraCar.getWheelItem().id;
				}
				if (raldaraCar.getWeaponItem() != null)
				{
					weaponId = raldaraCar.getWeaponItem().id;
				}
				cars = cars + carId + "/" + engineId + "/" + wheelId + "/" + weaponId;
				// The separator is skipped only after the last index. A car without RaldaraCar can
				// leave a stray ';', which loadPlayerCars skips because the piece does not split
				// into four fields.
				if (i != playerCars.Count - 1)
				{
					cars += ";";
				}
			}
		}
		PlayerPrefs.SetString(OWNED_CARS_KEY, cars);
	}

	private void persistPlayerParts()
	{
		// Ids are joined by ';', e.g. "3;5;7". Mount state is not saved here; it is rebuilt from
		// the car string.
		string parts = string.Empty;
		for (int i = 0; i < playerParts.Count; i++)
		{
			PartItem partItem = ((GameObject)playerParts[i]).GetComponent<PartItem>();
			if (partItem != null)
			{
				parts = parts + partItem.id;
				if (i != playerParts.Count - 1)
				{
					parts += ";";
				}
			}
		}
		PlayerPrefs.SetString(OWNED_PARTS_KEY, parts);
	}

	public void persistCurrentControlSensitivity()
	{
		// The key carries the steering method index, e.g. "SENSITIVITY2", matching
		// loadControlSensitivity.
		PlayerPrefs.SetFloat("SENSITIVITY" + (int)steeringMethod, getCurrentControlSensitivity());
	}

	public float loadControlSensitivity(int index)
	{
		return PlayerPrefs.GetFloat("SENSITIVITY" + index);
	}

	public void persistMoney()
	{
		PlayerPrefs.SetFloat(MONEY_KEY, currentMoney);
	}

	public void persistCurrentCarId()
	{
		PlayerPrefs.SetInt(CURRENT_CAR_ID_KEY, currentCarId);
	}

	public void persistCurrentControl()
	{
		PlayerPrefs.SetInt(CURRENT_CONTROL_ID_KEY, (int)steeringMethod);
	}

	private void loadCurrentControl()
	{
		steeringMethod = (SteeringMethod)PlayerPrefs.GetInt(CURRENT_CONTROL_ID_KEY);
	}

	/// <summary>
	/// The marker is written last, and loadState restores nothing unless it reads 5.
	/// </summary>
	public void persistState()
	{
		Debug.Log("Persisting state");
		persistPlayerCars();
		persistPlayerParts();
		persistCurrentCarId();
		persistMoney();
		persistCurrentControl();
		PlayerPrefs.SetInt(SAVED_KEY, 5);
	}

	/// <summary>
	/// loadPlayerParts clears playerParts, so it runs before loadPlayerCars adds the mounted parts.
	/// Without the marker, the Awake defaults stay.
	/// </summary>
	public void loadState()
	{
		if (isStateSaved())
		{
			Debug.Log("Loading saved state");
			loadPlayerParts();
			loadPlayerCars();
			loadMoney();
			loadCurrentControl();
			loadCurrentCarId();
		}
	}

	public bool isStateSaved()
	{
		return PlayerPrefs.GetInt(SAVED_KEY) == 5;
	}

	private void loadMoney()
	{
		currentMoney = PlayerPrefs.GetFloat(MONEY_KEY);
	}

	private void loadCurrentCarId()
	{
		currentCarId = PlayerPrefs.GetInt(CURRENT_CAR_ID_KEY);
	}

	private void loadPlayerParts()
	{
		playerParts.Clear();
		string savedParts = PlayerPrefs.GetString(OWNED_PARTS_KEY);
		if (savedParts != null)
		{
			string[] partIds = savedParts.Split(';');
			for (int i = 0; i < partIds.Length; i++)
			{
				// Empty pieces, from an empty string or a stray ';', are skipped. A non-numeric
				// piece makes int.Parse throw.
				if (partIds[i].Length <= 0)
				{
					continue;
				}
				int partId = int.Parse(partIds[i]);
				if (partId != -1)
				{
					addPartById(partId);
				}
			}
		}
	}

	private void loadPlayerCars()
	{
		playerCars.Clear();
		string savedCars = PlayerPrefs.GetString(OWNED_CARS_KEY);
		if (savedCars != null)
		{
			string[] cars = savedCars.Split(';');
			for (int i = 0; i < cars.Length; i++)
			{
				Debug.Log("Loaded cars string: " + cars[i]);
				string[] ids = cars[i].Split('/');
				// Pieces without exactly four fields are skipped, including the single empty piece
				// of an empty string.
				if (ids.Length != 4)
				{
					continue;
				}
				int carId = int.Parse(ids[0]);
				int engineId = int.Parse(ids[1]);
				int wheelId = int.Parse(ids[2]);
				int weaponId = int.Parse(ids[3]);
				if (carId != -1)
				{
					Debug.Log("Adding car of id: " + carId);
					// Parts are added and mounted before the car enters playerCars, and
					// setPropertiesFromShopItems runs after the mounts.
					GameObject carPrefabById = getCarPrefabById(carId);
					if (carPrefabById != null)
					{
						if (engineId != -1)
						{
							addPartById(engineId);
							mountPartToCar(engineId, carPrefabById);
						}
						if (wheelId != -1)
						{
							addPartById(wheelId);
							mountPartToCar(wheelId, carPrefabById);
						}
						if (weaponId != -1)
						{
							addPartById(weaponId);
							mountPartToCar(weaponId, carPrefabById);
						}
						Debug.Log("Adding new car to list");
						carPrefabById.GetComponent<RaldaraCar>().setPropertiesFromShopItems(this, true);
						playerCars.Add(carPrefabById);
					}
				}
			}
		}
	}
}
