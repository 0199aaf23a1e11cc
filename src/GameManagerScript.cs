using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Survives scene loads and holds the player's cars, parts, money and medal counts. Everything it
/// saves goes through PlayerPrefs.
/// </summary>
public class GameManagerScript : MonoBehaviour
{
	private const string TRACK_BESTTIME_PREFIX = "TRACK_BESTTIME";

	private const string TRACK_PRIZE_PREFIX = "TRACK_PRIZE";

	private OpenFeintFacade openFeint;

	public int mainMenuLevelId;

	/// <summary>
	/// Medal totals: index 0 counts prize type 1 (gold), index 1 type 2, index 2 type 3. Rebuilt by
	/// updatePrizesCounter.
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

	private int playableMissions = 15;

	private int currentCarId = -1;

	public bool showGameNews = true;

	private float valueBasePriceFactor = 0.75f;

	private float valueModif = 0.2f;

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
	/// Returns true when the medals cover all three requirements and false on the first shortfall.
	/// A better medal can stand in for a worse one. Example: 3 gold, 1 silver, 0 bronze against
	/// 1/2/1: gold left 2, which covers both silver, so silver stays 1, which then covers the 1
	/// bronze, giving true.
	/// </summary>
	public bool isLocationLocked(int levelId, int requiredGold, int requiredSilver, int requiredBronze)
	{
		int[] array = new int[3];
		for (int i = 0; i < 3; i++)
		{
			array[i] = prizesCounter[i];
			Debug.Log("Prize: " + array[i]);
		}
		array[0] -= requiredGold;
		if (array[0] < 0)
		{
			Debug.Log("444");
			return false;
		}
		int num = requiredSilver;
		// Spare gold counts toward the silver requirement first.
		requiredSilver -= array[0];
		if (requiredSilver > 0)
		{
			array[1] -= requiredSilver;
			if (array[1] < 0)
			{
				Debug.Log("555");
				return false;
			}
		}
		else
		{
			// Silver was fully covered by gold, so only the gold left after that moves down to
			// silver.
			array[0] -= num;
			array[1] += array[0];
		}
		// Remaining silver, including any passed-down gold, counts toward bronze.
		array[2] += array[1];
		if (array[2] < requiredBronze)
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
	/// The prefab itself is stored, not an instance, so changes land on the shared prefab. This is
	/// why clearPrefabsData resets mounted parts and car items. The added car becomes the current
	/// one.
	/// </summary>
	public void addCarById(int idCar)
	{
		GameObject carPrefabById = getCarPrefabById(idCar);
		if (carPrefabById != null)
		{
			GameObject gameObject = carPrefabById;
			gameObject.GetComponent<RaldaraCar>().setPropertiesFromShopItems(this, true);
			playerCars.Add(gameObject);
			setCurrentCarId(idCar);
		}
	}

	/// <summary>
	/// Returns false when no cars remain (then no car is current) or the first remaining car has no
	/// CarItem. Otherwise the first car becomes current, using its destPrefabId.
	/// </summary>
	public bool removePlayerCarById(int idCar)
	{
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
		playerCarById = (GameObject)playerCars[0];
		if (playerCarById != null)
		{
			CarItem component = playerCarById.GetComponent<CarItem>();
			if (component != null)
			{
				setCurrentCarId(component.destPrefabId);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Resale value is 75% of price, shifted by up to ±10% of price, then truncated to a multiple
	/// of 5. Price 1000 with Random.value 0.8: 750 + 60 = 810.
	/// </summary>
	public float getPotentialPrize(CarItem item)
	{
		float num = valueBasePriceFactor * item.price;
		float num2 = (UnityEngine.Random.value - 0.5f) * valueModif * item.price;
		float num3 = num2 + num;
		int num4 = (int)(num3 / 5f);
		return (float)num4 * 5f;
	}

	/// <summary>
	/// Needs at least one owned car; on an empty list the index lookup throws.
	/// </summary>
	public GameObject getRandomPlayerCarPrefab()
	{
		float num = UnityEngine.Random.value * (float)playerCars.Count;
		return (GameObject)playerCars[(int)num];
	}

	public GameObject getPlayerPartById(int id)
	{
		for (int i = 0; i < playerParts.Count; i++)
		{
			PartItem component = ((GameObject)playerParts[i]).GetComponent<PartItem>();
			if (component != null && id == component.id)
			{
				return (GameObject)playerParts[i];
			}
		}
		return null;
	}

	public ArrayList getPlayerCars()
	{
		return playerCars;
	}

	public GameObject getPlayerCarById(int id)
	{
		for (int i = 0; i < playerCars.Count; i++)
		{
			CarItem component = ((GameObject)playerCars[i]).GetComponent<CarItem>();
			if (component != null && id == component.id)
			{
				return (GameObject)playerCars[i];
			}
		}
		// With mockCars set, id is used as an array index into carsPrefabs, not matched against
		// CarItem.id.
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

	public void addPartById(int id)
	{
		GameObject partPrefabById = getPartPrefabById(id);
		if (partPrefabById != null)
		{
			Debug.Log("Adding part to the player list");
			GameObject gameObject = partPrefabById;
			// The same prefab is never listed twice, so reloading a part that is already owned is
			// harmless.
			if (!playerParts.Contains(gameObject))
			{
				playerParts.Add(gameObject);
			}
		}
	}

	public void unmountPartById(int itemid)
	{
		GameObject playerPartById = getPlayerPartById(itemid);
		if (playerPartById != null)
		{
			PartItem component = playerPartById.GetComponent<PartItem>();
			if (component != null)
			{
				component.setMountedToCar(-1);
			}
		}
	}

	/// <summary>
	/// Does nothing unless both the part and the car are owned.
	/// </summary>
	public void mountPartToCarById(int itemid, int carId)
	{
		GameObject playerPartById = getPlayerPartById(itemid);
		if (playerPartById != null)
		{
			GameObject playerCarById = getPlayerCarById(carId);
			if (playerCarById != null)
			{
				PartItem component = playerPartById.GetComponent<PartItem>();
				if (component != null)
				{
					component.setMountedToCar(carId);
					if (playerCarById.GetComponent<RaldaraCar>() != null)
					{
						Debug.Log("Mounting part in the car!");
						RaldaraCar component2 = playerCarById.GetComponent<RaldaraCar>();
						component2.setPartItem(component);
					}
				}
			}
		}
	}

	private void mountPartToCar(int itemid, GameObject car)
	{
		GameObject playerPartById = getPlayerPartById(itemid);
		if (playerPartById != null && car != null)
		{
			PartItem component = playerPartById.GetComponent<PartItem>();
			if (component != null)
			{
				CarItem component2 = car.GetComponent<CarItem>();
				component.setMountedToCar(component2.id);
				if (car.GetComponent<RaldaraCar>() != null)
				{
					Debug.Log("Mounting part in the car!");
					RaldaraCar component3 = car.GetComponent<RaldaraCar>();
					component3.setPartItem(component);
				}
			}
		}
	}

	private void Start()
	{
	}

	/// <summary>
	/// Prefab mount data is cleared before loadState, because prefabs keep their part links between
	/// runs of this object.
	/// </summary>
	private void Awake()
	{
		Debug.Log("Awake called!");
		UnityEngine.Object.DontDestroyOnLoad(base.transform.gameObject);
		clearPrefabsData();
		currentMoney = startMoney;
		playerCars = new ArrayList();
		playerParts = new ArrayList();
		// One slot per SteeringMethod value, indexed by its int cast. GetFloat returns 0 for a
		// missing key, so a stored 0 is treated as unset and 0.5 is kept.
		sensitivities = new float[4];
		for (int i = 0; i < 4; i++)
		{
			sensitivities[i] = 0.5f;
			float num = loadControlSensitivity(i);
			if (num != 0f)
			{
				sensitivities[i] = num;
			}
		}
		openFeint = new OpenFeintFacadeAndroid();
		Debug.Log("Loading current state...");
		// loadState replaces the start money only when a save marker exists.
		loadState();
		loadingSkin = loadingMultiRes.getGUISkinForScreenWidth(Screen.width);
		// Runs after loadState so the medal totals match the stored prizes.
		updatePrizesCounter();
	}

	public void initNewGame()
	{
		currentMoney = startMoney;
		currentCarId = -1;
		playerCars = new ArrayList();
		playerParts = new ArrayList();
		clearPrefabsData();
		// clearPrizes writes 0 for each track, which storeRacePrize accepts over any stored medal.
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
			GameObject gameObject = partsPrefabs[i];
			PartItem component = gameObject.GetComponent<PartItem>();
			component.setMountedToCar(-1);
		}
	}

	private void clearCars()
	{
		for (int i = 0; i < carsPrefabs.Length; i++)
		{
			GameObject gameObject = carsPrefabs[i];
			RaldaraCar component = gameObject.GetComponent<RaldaraCar>();
			component.clearItems();
		}
	}

	public void setPlayingSound(bool flag)
	{
		// Stored as 1 for off and 2 for on. A missing key reads 0 and counts as on.
		PlayerPrefs.SetInt(SOUND_KEY, (!flag) ? 1 : 2);
	}

	public bool shouldMusicPlay()
	{
		int @int = PlayerPrefs.GetInt(MUSIC_KEY);
		// 0 (key never written) counts as on, the same as 2.
		return @int == 2 || @int == 0;
	}

	public bool shouldMusicSound()
	{
		int @int = PlayerPrefs.GetInt(SOUND_KEY);
		return @int == 2 || @int == 0;
	}

	/// <summary>
	/// levelId appears only in the log. The clip is picked at random from levelMusics. A null pick
	/// stops playback, and the check below then sees no change. Picking the clip already playing
	/// does not restart it.
	/// </summary>
	public void playLevelMusic(int levelId)
	{
		if (shouldMusicPlay())
		{
			Debug.Log("Getting music for: " + levelId);
			AudioClip randomClipForLevel = getRandomClipForLevel();
			if (randomClipForLevel == null)
			{
				base.audio.Stop();
				currentlyPlayedClip = null;
			}
			if (randomClipForLevel != currentlyPlayedClip)
			{
				base.audio.Stop();
				base.audio.clip = randomClipForLevel;
				base.audio.Play();
				currentlyPlayedClip = randomClipForLevel;
			}
		}
	}

	public void playMenuMusic()
	{
		if (!(menuMusic == null) && menuMusic != currentlyPlayedClip)
		{
			base.audio.Stop();
			base.audio.clip = menuMusic;
			base.audio.Play();
			currentlyPlayedClip = menuMusic;
		}
	}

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
		// Range with int arguments excludes the maximum, so the index is valid, but levelMusics
		// must not be empty.
		int num = UnityEngine.Random.Range(0, levelMusics.Length);
		return levelMusics[num].clip;
	}

	public GameObject getCarPrefabById(int id)
	{
		if (carsPrefabs != null)
		{
			for (int i = 0; i < carsPrefabs.Length; i++)
			{
				CarItem component = carsPrefabs[i].GetComponent<CarItem>();
				if (component != null && component.id == id)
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
				PartItem component = partsPrefabs[i].GetComponent<PartItem>();
				if (component != null && component.id == id)
				{
					return partsPrefabs[i];
				}
			}
		}
		return null;
	}

	public bool connectToOpenFeint()
	{
		if (!openFeint.isInitialized())
		{
			// Initialises once, then reports login state. It can return false right after a
			// successful Init.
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

	public bool postTrackResult(int trackId, float time)
	{
		// Score is in hundredths of a second, truncated: 63.257 s gives 6325.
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

	public int getTrackLevelId(int trackNum)
	{
		// Track scenes are consecutive: track 0 is firstTrackLevelId, track 3 is firstTrackLevelId
		// + 3.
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

	public float Convert_Meters_Per_Second_To_Miles_Per_Hour(float value)
	{
		// 10 m/s gives about 22.37 mph.
		return value * 2.23693633f;
	}

	public float loadBestTimeForTrack(int trackId)
	{
		// Returns 0 when the track has no record.
		return PlayerPrefs.GetFloat(TRACK_BESTTIME_PREFIX + trackId);
	}

	public void storeLocalRecord(int trackId, float bestPlayerTime)
	{
		PlayerPrefs.SetFloat(TRACK_BESTTIME_PREFIX + trackId, bestPlayerTime);
	}

	/// <summary>
	/// Lower prize type is better and 0 means none. The stored value changes only on improvement,
	/// when nothing is stored, or when 0 is passed. Passing 0 clears the prize.
	/// </summary>
	public void storeRacePrize(int trackId, int priceType)
	{
		int num = loadRacePrize(trackId);
		if (priceType < num || num == 0)
		{
			PlayerPrefs.SetInt(TRACK_PRIZE_PREFIX + trackId, priceType);
		}
		updatePrizesCounter();
	}

	public int[] calculateCurrentPrizes()
	{
		int[] array = new int[3];
		// Only tracks 0..playableMissions-1 count. Stored values must be 0..3, or array[num - 1]
		// goes out of range.
		for (int i = 0; i < playableMissions; i++)
		{
			int num = loadRacePrize(i);
			if (num != 0)
			{
				array[num - 1]++;
			}
		}
		return array;
	}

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

	public ArrayList getPlayerPartsBySubcategory(PartSubcategory subcategory, bool onlyUnmounted)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < playerParts.Count; i++)
		{
			PartItem component = ((GameObject)playerParts[i]).GetComponent<PartItem>();
			if (!(component != null) || component.getSubcategory() != subcategory)
			{
				continue;
			}
			Debug.Log("Checking part...");
			if (onlyUnmounted && component.isMounted())
			{
				continue;
			}
			Debug.Log("Adding to result");
			arrayList.Add(component);
		}
		return arrayList;
	}

	public ArrayList getPlayerItemsByCategory(ShopStuffCategory category, bool onlyUnmounted)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < playerParts.Count; i++)
		{
			PartItem component = ((GameObject)playerParts[i]).GetComponent<PartItem>();
			if (!(component != null) || component.getCategory() != category)
			{
				continue;
			}
			if (!onlyUnmounted || !component.isMounted())
			{
				arrayList.Add(component);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Saved as "car/engine/wheel/weapon" entries joined by ';', with -1 for an empty slot, e.g.
	/// "3/7/-1/12;5/-1/-1/-1".
	/// </summary>
	private void persistPlayerCars()
	{
		string text = string.Empty;
		for (int i = 0; i < playerCars.Count; i++)
		{
			int num = -1;
			int num2 = -1;
			int num3 = -1;
			int num4 = -1;
			RaldaraCar component = ((GameObject)playerCars[i]).GetComponent<RaldaraCar>();
			CarItem component2 = ((GameObject)playerCars[i]).GetComponent<CarItem>();
			if (component != null)
			{
				if (component2 != null)
				{
					num = component2.id;
				}
				if (component.getEngineItem() != null)
				{
					num2 = component.getEngineItem().id;
				}
				if (component.getWheelItem() != null)
				{
					num3 = component.getWheelItem().id;
				}
				if (component.getWeaponItem() != null)
				{
					num4 = component.getWeaponItem().id;
				}
				text = text + string.Empty + num + "/" + num2 + "/" + num3 + "/" + num4;
				// The separator is skipped only after the last index. A car without RaldaraCar can
				// leave a stray ';', which loadPlayerCars skips because the piece does not split
				// into four fields.
				if (i != playerCars.Count - 1)
				{
					text += ";";
				}
			}
		}
		PlayerPrefs.SetString(OWNED_CARS_KEY, text);
	}

	/// <summary>
	/// Part ids joined by ';'. Mounted parts are written here and again in their car's entry;
	/// addPartById ignores the repeat on load.
	/// </summary>
	private void persistPlayerParts()
	{
		string text = string.Empty;
		for (int i = 0; i < playerParts.Count; i++)
		{
			PartItem component = ((GameObject)playerParts[i]).GetComponent<PartItem>();
			if (component != null)
			{
				text = text + string.Empty + component.id;
				if (i != playerParts.Count - 1)
				{
					text += ";";
				}
			}
		}
		PlayerPrefs.SetString(OWNED_PARTS_KEY, text);
	}

	public void persistCurrentControlSensitivity()
	{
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

	public void persistState()
	{
		Debug.Log("Persisting state");
		persistPlayerCars();
		persistPlayerParts();
		persistCurrentCarId();
		persistMoney();
		persistCurrentControl();
		// The marker is written after all other keys. isStateSaved only checks for this exact
		// value.
		PlayerPrefs.SetInt(SAVED_KEY, 5);
	}

	public void loadState()
	{
		if (isStateSaved())
		{
			Debug.Log("Loading saved state");
			// Parts load before cars. Each car also adds its own mounted parts before mounting
			// them, because mountPartToCar only finds owned parts.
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
		string @string = PlayerPrefs.GetString(OWNED_PARTS_KEY);
		if (@string != null)
		{
			string[] array = @string.Split(';');
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].Length <= 0)
				{
					continue;
				}
				// int.Parse throws on a non-numeric entry. Empty pieces from a trailing or doubled
				// ';' are skipped above.
				int num = int.Parse(array[i]);
				if (num != -1)
				{
					addPartById(num);
				}
			}
		}
	}

	private void loadPlayerCars()
	{
		playerCars.Clear();
		string @string = PlayerPrefs.GetString(OWNED_CARS_KEY);
		if (@string != null)
		{
			string[] array = @string.Split(';');
			for (int i = 0; i < array.Length; i++)
			{
				Debug.Log("Loaded cars string: " + array[i]);
				string[] array2 = array[i].Split('/');
				if (array2.Length != 4)
				{
					continue;
				}
				int num = int.Parse(array2[0]);
				int num2 = int.Parse(array2[1]);
				int num3 = int.Parse(array2[2]);
				int num4 = int.Parse(array2[3]);
				if (num != -1)
				{
					Debug.Log("Adding car of id: " + num);
					GameObject carPrefabById = getCarPrefabById(num);
					if (carPrefabById != null)
					{
						GameObject gameObject = carPrefabById;
						if (num2 != -1)
						{
							addPartById(num2);
							mountPartToCar(num2, gameObject);
						}
						if (num3 != -1)
						{
							addPartById(num3);
							mountPartToCar(num3, gameObject);
						}
						if (num4 != -1)
						{
							addPartById(num4);
							mountPartToCar(num4, gameObject);
						}
						Debug.Log("Adding new car to list");
						gameObject.GetComponent<RaldaraCar>().setPropertiesFromShopItems(this, true);
						playerCars.Add(gameObject);
					}
				}
			}
		}
	}
}
