// The engine's part that scenes would play: the prefab assets and, for levels 0 to 6, the least set
// of objects each level's scripts look up, with blank named placeholders for art and sound.
using System;
using UnityEngine;

/// <summary>
/// Builds each prefab once in MakeAssets and keeps the references in static fields, so that the
/// level builders and the game manager prefab can reach them. Each level builder then places the
/// scene objects that its level's scripts look up.
/// </summary>
public static class Levels
{
	/// <summary>
	/// The touch zones in Track fit this size. On an 800 by 480 screen, the move zone at x 20 and
	/// the shoot zone at x 620 each end 20 pixels from a side (620 + 160 = 780), and both end at y
	/// 460.
	/// </summary>
	public const int Width = 800, Height = 480;
	/// <summary>The tracks run straight along +z from a spawn point at the origin.</summary>
	public const float Checkpoint1Z = 100, Checkpoint2Z = 200, FinishZ = 300;

	/// <summary>
	/// MakeAssets fills these and the level builders read them, so Boot must run MakeAssets before
	/// it loads any level.
	/// </summary>
	static GameObject gameManager, tablica, prize, locked;
	static GameObject[] playerCars, opponentCars, parts;
	/// <summary>
	/// Checkpoints hands these same two instances to every checkpoint on every track.
	/// </summary>
	static readonly Material checkpointOn = Named(new Material(), "checkpoint_on"), checkpointOff = Named(new Material(), "checkpoint_off");

	/// <summary>Starts the game afresh: a new engine state, the assets, the level builders and level 0.</summary>
	public static void Boot(int seed = 1)
	{
		// The reset comes first, so the assets and builders below are registered against the fresh
		// state with this seed.
		Host.Reset(Width, Height, seed);
		MakeAssets();
		// The track ids that the builders pass to Track are two less than their level numbers. For
		// example, Collecting uses track 3 at level 5, which matches firstTrackLevelId 2 set in
		// MakeAssets.
		Host.RegisterLevel(0, Menu);
		Host.RegisterLevel(1, Map);
		Host.RegisterLevel(2, () => TimeRace());
		Host.RegisterLevel(3, Opponents);
		Host.RegisterLevel(4, HeadToHead);
		Host.RegisterLevel(5, Collecting);
		Host.RegisterLevel(6, Taxi);
		// Level 0 is loaded only after every builder is registered.
		Host.LoadLevel(0);
	}

	/// <summary>
	/// Returns its argument, so a constructor call can be named inline.
	/// </summary>
	static T Named<T>(T o, string name) where T : UnityEngine.Object { o.name = name; return o; }
	static Texture2D Tex(string name, int w = 128, int h = 128) => Named(new Texture2D(w, h), name);
	static AudioClip Clip(string name) => Named(new AudioClip(), name);

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent. Without a
	/// parent they are scene coordinates.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// set runs right after AddComponent, so the fields are filled before the component is
	/// returned.
	/// </summary>
	static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	static Collider Box(GameObject go, float sx, float sy, float sz, bool trigger)
	{
		return Add<Collider>(go, c => { c.size = new Vector3(sx, sy, sz); c.isTrigger = trigger; });
	}

	/// <summary>
	/// A null material name leaves the renderer's material null. The object is returned so calls
	/// can be nested.
	/// </summary>
	static GameObject WithRenderer(GameObject go, string material = null)
	{
		Add<Renderer>(go, r => r.material = material == null ? null : Named(new Material(), material));
		return go;
	}

	/// <summary>
	/// Each skin gets its own child named name, and its two GUISkins are named name + "_low" and
	/// name + "_high".
	/// </summary>
	static MultiResSkin Skin(Transform parent, string name)
	{
		return Add<MultiResSkin>(Obj(name, parent), s =>
		{
			s.lowResSkin = Named(new GUISkin(), name + "_low");
			s.hiResSkin = Named(new GUISkin(), name + "_high");
		});
	}

	static void MakeAssets()
	{
		tablica = Host.Prefab("Tablica", go => WithRenderer(go, "tablica"));
		locked = Host.Prefab("Locked", go => WithRenderer(go, "locked"));
		prize = Host.Prefab("Prize", go => Add<RaldaraMapPrizeCup>(WithRenderer(Obj("prize_cup", go.transform)), CupMaterials));
		// The part ids are 10, 11 and 12, and the car ids are 1 to 3. Shop also uses the id as
		// destPrefabId.
		parts = new[]
		{
			Host.Prefab("TurboEngine", go => Add<EngineItem>(go, e => { Shop(e, 10, 300, "TURBO ENGINE"); e.additionalSpeed = 15; })),
			Host.Prefab("GripWheels", go => Add<WheelItem>(go, w =>
			{
				Shop(w, 11, 200, "GRIP WHEELS");
				w.angleModifier = 5;
				w.materialsArray = new[] { Named(new Material(), "grip_wheel") };
			})),
			Host.Prefab("RoofGun", go =>
			{
				Add<WeaponItem>(go, w => Shop(w, 12, 400, "ROOF GUN"));
				// In SEMI_AUTO mode, Gun fires once per new press of the trigger. A RAYCAST shot
				// pushes any rigidbody it hits within range.
				Add<Gun>(go, g => { g.fireType = FireType.RAYCAST; g.fireMode = FireMode.SEMI_AUTO; });
			}),
		};
		string[] names = { "CITY HATCH", "SPORT COUPE", "RALLY BEAST" };
		// These arrays are indexed by car. For index 2, "RALLY BEAST" costs 1500, has a top speed
		// of 75 and a wheel angle of 20, and its opponent copy drives at 46.
		float[] prices = { 500, 900, 1500 }, speeds = { 50, 60, 75 }, turns = { 15, 18, 20 }, aiSpeeds = { 38, 42, 46 };
		playerCars = new GameObject[3];
		opponentCars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// k holds this pass's index for the lambdas. The for variable i is one variable shared
			// by all passes, so a lambda run after the loop would read 3.
			int k = i;
			playerCars[i] = Host.Prefab("Car" + (i + 1), go =>
			{
				go.tag = "Player";
				// Wheels returns FL, FR, RL, RR in that order, so entries 0 and 1 are the front
				// wheels and 2 and 3 are the rear.
				GameObject[] wheels = Wheels(go);
				Add<RaldaraCar>(go, c => { c.frontWheels = new[] { wheels[0].transform, wheels[1].transform }; c.rearWheels = new[] { wheels[2].transform, wheels[3].transform }; });
				Add<CarItem>(go, c => { Shop(c, k + 1, prices[k], names[k]); c.topSpeed = speeds[k]; c.wheelsMaxAngle = turns[k]; });
				Add<Rigidbody>(go);
				Add<AudioSource>(go, a => a.clip = Clip("engine"));
				// The box collider sits on a "Body" child, 2 wide, 1.5 high and 4 long, and is not
				// a trigger.
				Box(Obj("Body", go.transform), 2, 1.5f, 4, false);
				Obj("gunMountPoint", go.transform, 0, 0.5f, 0.5f);
				Add<BlobShadowController>(Obj("Shadow", go.transform));
			});
			opponentCars[i] = Host.Prefab("Opponent" + (i + 1), go =>
			{
				go.tag = "Opponent";
				GameObject[] wheels = Wheels(go);
				Add<AICar>(go, c => { c.topSpeed = aiSpeeds[k]; c.maximumTurn = 15; c.frontWheels = new[] { wheels[0].transform, wheels[1].transform }; c.rearWheels = new[] { wheels[2].transform, wheels[3].transform }; });
				// The opponent copy shares the id, price and name of the player car with the same
				// index. Its topSpeed is the AI speed, and its wheel angle is fixed at 15.
				Add<CarItem>(go, c => { Shop(c, k + 1, prices[k], names[k]); c.topSpeed = aiSpeeds[k]; c.wheelsMaxAngle = 15; });
				Add<Rigidbody>(go);
				Box(Obj("Body", go.transform), 2, 1.5f, 4, false);
			});
		}
		// This is built after the cars, parts, prize and locked prefabs, because its lambda stores
		// those references.
		gameManager = Host.Prefab("GameManager", go =>
		{
			GameObject music = Obj("Music", go.transform);
			Add<GameManagerScript>(go, g =>
			{
				// The level ids match Boot's registrations. A start of 700 buys "CITY HATCH" at
				// 500 but not "SPORT COUPE" at 900.
				g.mainMenuLevelId = 0; g.mapMenuLevelId = 1; g.firstTrackLevelId = 2; g.startMoney = 700;
				g.carsPrefabs = playerCars; g.partsPrefabs = parts; g.prizePrefab = prize; g.lockedLocationPrefab = locked;
				g.defaultWheelMaterial = Named(new Material(), "default_wheel");
				g.menuMusic = Clip("menu_music"); g.start3SFX = Clip("three"); g.start2SFX = Clip("two"); g.start1SFX = Clip("one");
				g.startGoSFX = Clip("go"); g.checkpointSFX = Clip("checkpoint"); g.raceEndApplauseSFX = Clip("applause");
				g.collectableCollectSFX = Clip("collect");
				// One LevelMusic, on the "Music" child, is given for level 2 only.
				g.levelMusics = new[] { Add<LevelMusic>(music, m => { m.clip = Clip("race_music"); m.levelId = 2; }) };
				g.raceGUIMultiResSkin = Skin(go.transform, "RaceGUISkin");
				g.raceCounterMultiResSkin = Skin(go.transform, "RaceCounterSkin");
				g.loadingMultiRes = Skin(go.transform, "LoadingSkin");
				g.infoBoxMultiResSkin = Skin(go.transform, "InfoBoxSkin");
			});
			Add<AudioSource>(go);
		});
	}

	/// <summary>
	/// destPrefabId always equals id. The description is the lower-cased name, so "TURBO ENGINE"
	/// becomes "turbo engine".
	/// </summary>
	static void Shop(ShopItem item, int id, float price, string name)
	{
		item.id = id; item.destPrefabId = id; item.price = price; item.itemName = name;
		item.description = name.ToLowerInvariant();
	}

	static void CupMaterials(RaldaraMapPrizeCup cup)
	{
		cup.goldPrizeMaterial = Named(new Material(), "gold");
		cup.silverPrizeMaterial = Named(new Material(), "silver");
		cup.bronzePrizeMaterial = Named(new Material(), "bronze");
	}

	/// <summary>
	/// Even i goes left at x -1, and i below 2 goes in front at z 1.5; for example, i = 3 puts
	/// WheelRR at (1, 0, -1.5). GenericCar.spinWheel rotates the child found as "kolo", so that
	/// child holds the rendered "kolo_model".
	/// </summary>
	static GameObject[] Wheels(GameObject car)
	{
		GameObject[] wheels = new GameObject[4];
		string[] names = { "WheelFL", "WheelFR", "WheelRL", "WheelRR" };
		for (int i = 0; i < 4; i++)
		{
			wheels[i] = Obj(names[i], car.transform, i % 2 == 0 ? -1 : 1, 0, i < 2 ? 1.5f : -1.5f);
			WithRenderer(Obj("kolo_model", Obj("kolo", wheels[i].transform).transform));
		}
		return wheels;
	}

	static void Common()
	{
		// Every level builder calls this first, so each scene has a GameManagerInstantiate that
		// points at the game manager prefab.
		Add<GameManagerInstantiate>(Obj("GameManagerInstantiate"), g => g.prefabGameManager = gameManager.transform);
	}

	static void Menu()
	{
		Common();
		GameObject menu = Obj("Menu");
		// A scene-root object at z 5, handed to MenuScript as cameraTargetPosition.
		Transform target = Obj("CameraTarget", null, 0, 0, 5).transform;
		Add<MenuScript>(menu, m =>
		{
			m.optionsMultiResSkin = Skin(menu.transform, "OptionsSkin");
			m.pagingSkin = Skin(menu.transform, "PagingSkin");
			m.carsSkin = Skin(menu.transform, "CarsSkin");
			m.carsSmallerLabelsSkin = Skin(menu.transform, "CarsSmallerLabelsSkin");
			m.carsRightAlignLabelsSkin = Skin(menu.transform, "CarsRightAlignSkin");
			m.shopSkin = Skin(menu.transform, "ShopSkin");
			m.introInfoSkin = Skin(menu.transform, "IntroInfoSkin");
			m.carsTXT = Tex("CARS"); m.tuningTXT = Tex("TUNING"); m.shopTXT = Tex("SHOP"); m.goTXT = Tex("GO");
			m.optionsTXT = Tex("OPTIONS"); m.iLikeTXT = Tex("ILIKE"); m.titleTXT = Tex("TITLE", 512, 128);
			m.newsToShow = "NEWS\n\nNew cars and new tracks are waiting!";
			m.tablicaPrefab = tablica;
			m.cameraTargetPosition = target;
		});
	}

	/// <summary>
	/// The index of each entry is the map location's levelId and its track id, from TIME RACE at 0
	/// to TAXI at 4. Only HEAD TO HEAD is a single race, and it needs one gold.
	/// </summary>
	static readonly (string title, bool single, int gold)[] locations =
	{
		("TIME RACE", false, 0), ("OPPONENTS RACE", false, 0), ("HEAD TO HEAD", true, 1), ("COLLECTING", false, 0), ("TAXI", false, 0),
	};

	static void Map()
	{
		Common();
		// The camera looks straight down (90 degrees about x) from x 38, over the row of locations
		// at z -11.
		GameObject camera = Obj("MapCamera", null, 38, 20, -11);
		camera.tag = "MainCamera";
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
		Add<Camera>(camera, c => c.orthographicSize = 6);
		Add<RaldaraMapMenu>(camera, m =>
		{
			m.buttonSkinMs = Skin(camera.transform, "MapButtonSkin");
			m.multiSkin = Skin(camera.transform, "MapInfoSkin");
			m.upButtonTexture = Tex("UP"); m.downButtonTexture = Tex("DOWN");
			m.leftButtonTexture = Tex("LEFT"); m.rightButtonTexture = Tex("RIGHT");
			m.titleTXT = Tex("MAP TITLE", 512, 128);
		});
		for (int i = 0; i < locations.Length; i++)
		{
			int k = i;
			// Locations sit 4 apart from x 31, so i = 2 puts HEAD TO HEAD at (39, 0, -11).
			GameObject location = Obj(locations[i].title, null, 31 + 4 * i, 0, -11);
			location.tag = "MapObject";
			Box(location, 2, 2, 2, false);
			Add<RaldaraMapLocation>(location, l =>
			{
				// For k = 2 the description reads "Track 3 of the map.".
				l.levelId = k; l.levelTitle = locations[k].title; l.levelDescription = "Track " + (k + 1) + " of the map.";
				l.singleRaceLocation = locations[k].single; l.requiredGold = locations[k].gold;
			});
			Add<RaldaraMapPrizeCup>(WithRenderer(Obj("prize_cup", location.transform, 0, 1, 0)), CupMaterials);
		}
	}

	/// <summary>The parts every track shares, and "__RaceEngine" with the race engine T.</summary>
	static T Track<T>(int trackId, Action<T> set, bool dragWheel = false) where T : RaldaraRaceEngine
	{
		// Runs Common first, like the menu builders, then adds the camera, controls, spawn point
		// and engine.
		Common();
		GameObject camera = Obj("Camera", null, 0, 5, -10);
		camera.tag = "MainCamera";
		Add<Camera>(camera);
		Add<SmoothFollow>(camera);
		GameObject wheelObject = Obj("SteeringWheel");
		// Only Collecting passes true and gets SteeringWheelDrag. The other tracks get
		// SteeringWheel.
		SteeringWheel wheel = dragWheel ? Add<SteeringWheelDrag>(wheelObject) : Add<SteeringWheel>(wheelObject);
		wheel.steeringWheelTexture = Tex("WHEEL", 256, 256);
		wheel.pedalFrontTxt = Tex("GAS", 128, 96); wheel.pedalBackTxt = Tex("BRAKE", 128, 96); wheel.handBreakTxt = Tex("FIRE", 128, 96);
		wheel.leftTxt = Tex("LEFT ARROW"); wheel.rightTxt = Tex("RIGHT ARROW");
		GameObject joysticks = Obj("Joysticks");
		// Both touch zones are 160-pixel squares at y 300, one on each side of the screen.
		Joystick move = Add<Joystick>(Obj("MoveJoystick", joysticks.transform), j => j.touchZone = new Rect(20, 300, 160, 160));
		Joystick shoot = Add<Joystick>(Obj("ShootJoystick", joysticks.transform), j => j.touchZone = new Rect(620, 300, 160, 160));
		GameObject spawn = Obj("SpawnPoint");
		GameObject race = Obj("__RaceEngine");
		T engine = Add<T>(race, e =>
		{
			e.moveJoystick = move; e.shootJoystick = shoot; e.joysticksGameObject = joysticks; e.steeringWheel = wheel;
			e.playersCarSpawnPoint = spawn; e.trackId = trackId; e.leaderboardId = 100 + trackId;
			// The defaults here come before set, so a builder can override them. Checkpoints later
			// replaces this empty array for the three racing tracks, while Collecting and Taxi
			// keep it empty.
			e.checkpointsArray = new GameObject[0];
			// No builder changes these, so every track uses 16, 20 and 30 seconds.
			e.goldTime = 16; e.silverTime = 20; e.bronzeTime = 30;
			set?.Invoke(e);
		});
		// Its centre is at (15, 0, 150) and its box is 10 by 300, so it covers x 10 to 20 along z
		// 0 to 300. That is just beside the 20-wide checkpoint triggers, which span x -10 to 10.
		GameObject death = Obj("DeathZone", race.transform, 15, 0, 150);
		Box(death, 10, 4, 300, true);
		Add<RaldaraDeathZone>(death);
		return engine;
	}

	/// <summary>"__RaceEngine"/Checkpoint1 and 2/trigger, and "__RaceEngine"/Finish/trigger.</summary>
	static void Checkpoints(RaldaraRaceEngine engine)
	{
		// The checkpoints and the finish become children of "__RaceEngine", so their z values are
		// measured from the engine object.
		Transform race = engine.transform;
		float[] at = { Checkpoint1Z, Checkpoint2Z };
		engine.checkpointsArray = new GameObject[at.Length];
		for (int i = 0; i < at.Length; i++)
		{
			GameObject checkpoint = Obj("Checkpoint" + (i + 1), race, 0, 0, at[i]);
			GameObject sign = WithRenderer(Obj("TopSign", checkpoint.transform, 0, 5, 0));
			GameObject trigger = Obj("trigger", checkpoint.transform);
			// A trigger 20 wide, 6 high and 2 deep lies across the road at the checkpoint's z.
			Box(trigger, 20, 6, 2, true);
			Add<RaldaraCheckpoint>(trigger, c => { c.topSign = sign; c.activeStateMaterial = checkpointOn; c.notActiveStateMaterial = checkpointOff; });
			engine.checkpointsArray[i] = checkpoint;
		}
		engine.finish = Obj("Finish", race, 0, 0, FinishZ);
		GameObject line = Obj("trigger", engine.finish.transform);
		Box(line, 20, 6, 2, true);
		Add<RaldaraFinish>(line);
	}

	static CollectableMap MapOf(CollectableContainer container)
	{
		GameObject map = Obj("Map");
		// The map's corners are scene-root objects at (-60, 0, -20) and (60, 0, 340), which take
		// in the spawn at the origin and the finish at 300.
		Transform min = Obj("MapMin", null, -60, 0, -20).transform, max = Obj("MapMax", null, 60, 0, 340).transform;
		return Add<CollectableMap>(map, m =>
		{
			m.collectableEngine = container; m.minPositionPoint = min; m.maxPositionPoint = max;
			m.multiSkin = Skin(map.transform, "MapSkin"); m.carPointTexture = Tex("CAR DOT", 8, 8);
		});
	}

	/// <summary>"Waypoints" every 50 m up the road and past the finish, each with two alternatives.</summary>
	static void Waypoints()
	{
		// k runs from 1 to 7, placing points at z 50 to 350. In each, A at x -2 has radius 1.5 and
		// B at x 2 has radius 1.
		GameObject root = Obj("Waypoints");
		Add<DrawWaypointsGizmos>(root);
		for (int k = 1; k <= 7; k++)
		{
			GameObject point = Obj("WP" + k, root.transform, 0, 0, 50 * k);
			GameObject a = Obj("A", point.transform, -2, 0, 0), b = Obj("B", point.transform, 2, 0, 0);
			Add<Waypoint>(a, w => w.radius = 1.5f);
			Add<Waypoint>(b, w => w.radius = 1f);
			Add<WaypointPoints>(point, w => w.alternativeWaypoints = new[] { a, b });
		}
	}

	static void TimeRace()
	{
		// misionID is 0 here, and 1 for both Collecting and Taxi.
		RaldaraRaceEngine engine = Track<RaldaraRaceEngine>(0, e => e.misionID = 0);
		Checkpoints(engine);
		Add<RALDARARaceGUI>(engine.gameObject);
	}

	static void Opponents()
	{
		OpponentsWithMapEngine engine = Track<OpponentsWithMapEngine>(1, e =>
		{
			e.raceMode = RaceMode.NORMAL;
			// Both opponents start 6 behind the spawn, at x -4 and x 4. HeadToHead uses only the
			// one at x 4.
			e.opponentsCarSpawnPoints = new[] { Obj("OpponentSpawn1", null, -4, 0, -6), Obj("OpponentSpawn2", null, 4, 0, -6) };
			e.allowedOpponentsCars = opponentCars;
		});
		Checkpoints(engine);
		Add<RaldaraRaceGUIOpponentsRace>(engine.gameObject, g => g.raceTitle = "OPPONENTS RACE");
		// This list reads engine.checkpointsArray, so Checkpoints must run first or the array
		// would be empty.
		CollectableContainer checkpoints = Add<CollectableContainer>(Obj("CheckpointList"), c => c.collectablesArray = engine.checkpointsArray);
		engine.checkpointMap = MapOf(checkpoints);
		Waypoints();
	}

	static void HeadToHead()
	{
		OpponentsRaceEngine engine = Track<OpponentsRaceEngine>(2, e =>
		{
			e.raceMode = RaceMode.HEAD_TO_HEAD;
			e.opponentsCarSpawnPoints = new[] { Obj("OpponentSpawn1", null, 4, 0, -6) };
			e.allowedOpponentsCars = opponentCars;
		});
		Checkpoints(engine);
		Add<RaldaraRaceGUIOpponentsRace>(engine.gameObject, g => { g.singleRaceLocation = true; g.raceTitle = "HEAD TO HEAD"; });
		Waypoints();
	}

	/// <summary>Eight items on the road every 30 m; six stay, four are needed.</summary>
	static void Collecting()
	{
		RaldaraRaceEngine engine = Track<RaldaraRaceEngine>(3, e => e.misionID = 1, dragWheel: true);
		Transform items = Obj("Items", engine.transform).transform;
		GameObject[] all = new GameObject[8];
		for (int i = 0; i < all.Length; i++)
		{
			// The eight items sit at z 30, 60, and so on up to 240.
			all[i] = Obj("Item" + (i + 1), items, 0, 0, 30 * (i + 1));
			GameObject trigger = Obj("trigger", WithRenderer(Obj("Model", all[i].transform), "trash_bag").transform);
			Box(trigger, 4, 4, 4, true);
			Add<RaldaraMision1Collectable>(trigger);
		}
		Add<RaldaraMision1Engine>(engine.gameObject, m =>
		{
			// The mission engine itself is handed to MapOf as the map's container.
			m.collectablesArray = all; m.initialItemsNumber = 6; m.numOfItemsToCollect = 4; m.guiMap = MapOf(m);
		});
		Add<RaldaraRaceGUIMision1>(engine.gameObject, g => g.raceTitle = "COLLECTING");
	}

	/// <summary>Person1 at 60 m goes to Place1 at 140 m; Person2 at 200 m goes to Place2 at 280 m.</summary>
	static void Taxi()
	{
		RaldaraRaceEngine engine = Track<RaldaraRaceEngine>(4, e => e.misionID = 1);
		GameObject[] people = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			// Places are at z 140 and 280, and the people at z 60 and 200, so each rider goes 80
			// up the road.
			GameObject place = Obj("Place" + (i + 1), null, 0, 0, 140 + 140 * i);
			GameObject collider = Obj("Collider", place.transform);
			Box(collider, 8, 4, 8, true);
			Add<DestinationColliderScript>(collider, d => { d.deliveringPrize = 150; d.deliveringPenlaty = 40; d.deliveringTime = 20; });
			WithRenderer(Obj("tablica1", place.transform, 0, 3, 0));
			WithRenderer(Obj("redArrowPointer", place.transform, 0, 6, 0));
			GameObject person = people[i] = Obj("Person" + (i + 1), null, 0, 0, 60 + 140 * i);
			// Add runs this lambda at once, while i still holds this pass's value, so only Person1
			// gets woman set.
			Add<TaxiDeliveredItem>(person, t => { t.possibleDeliveringPlaces = new[] { place }; t.woman = i == 0; });
			Add<PersonWatchScript>(WithRenderer(Obj("ItemToDeliver", person.transform, 3, 0, 0)));
			GameObject pickup = Obj("trigger", Obj("Pickup", person.transform).transform);
			Box(pickup, 8, 4, 8, true);
			Add<DeliverableItemColliderScript>(pickup);
		}
		// people holds the Person objects in order, each carrying its TaxiDeliveredItem.
		Add<RaldaraMision2Engine>(engine.gameObject, m => { m.taxiDeliveringItems = people; m.guiMap = MapOf(m); });
		Add<RaldaraRaceGUIMision2>(engine.gameObject, g => g.raceTitle = "TAXI");
	}
}
