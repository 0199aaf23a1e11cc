/*
 * Runs the main menu scene. Start builds one renderer per menu screen plus info and question
 * dialogs, wires their buttons to the private handlers below, and picks the first screen. One
 * renderer is active at a time. Each switch hides the old one, keeps it in prevRenderer and shows
 * the new one, so OnGUI and Update keep drawing and moving the old screen until it reports hidden.
 * The scene also places a preview object at cameraTargetPosition, and once a level load starts it
 * draws only the loading label.
 */
using UnityEngine;
using System.Collections;

public class MenuScript : MonoBehaviour {
	
	public MultiResSkin optionsMultiResSkin;
	public MultiResSkin pagingSkin;
	public MultiResSkin carsSkin;
	public MultiResSkin carsSmallerLabelsSkin;
	public MultiResSkin carsRightAlignLabelsSkin;
	public MultiResSkin shopSkin;
	public MultiResSkin introInfoSkin;
	private OptionsRenderer optionsRenderer;
	private MainViewMenuRenderer mainViewRenderer;
	private CarsRenderer carsRenderer;
	private ShopRenderer shopRenderer;
	private ControlsRenderer controlsRenderer;
	private TuningRenderer tuningRenderer;
	private IntroInfo introInfo;
	private QuestionDialog newGameQuestionRender;
	/// <summary>
	/// Shown from the GO button when no current car is set, unlike needToBuyCarGeneric, which CARS
	/// and TUNING show when the player owns no cars.
	/// </summary>
	private IntroInfo needToBuyCar; // info on how to buy a car first
	private IntroInfo needToBuyCarGeneric; // info on how to buy a car first
	public Texture carsTXT;
	public Texture tuningTXT;
	public Texture shopTXT;
	public Texture goTXT;
	public Texture optionsTXT;
	public Texture iLikeTXT;
	
	private float titleWidthPercent=0.6f; // the width of the title should be 60% of the entire screen width
	private ClickableImage gameTitle;
	public Texture titleTXT;

	/// <summary>
	/// The renderer that was active before the last switch; it is still drawn and moved while it is
	/// not hidden.
	/// </summary>
	private GUIRendererObject prevRenderer;
	private GUIRendererObject activeRenderer;
	/// <summary>
	/// Set by loadLevelWithLoading and never cleared in this script, so from then on OnGUI draws
	/// only the loading label.
	/// </summary>
	private bool loading = false;	
	
	public int newsBoxY = 65;
	public GUISkin newsBoxSkin;
	public string newsToShow;
	
	public GameManagerScript gameManager; // reference to game manager
	private ArrayList itemsToBuy; // list of items for shop.
	
	public GameObject tablicaPrefab; // the object used for Tablica
	public Transform cameraTargetPosition; // where tablica should be located
	public GameObject tablicaObject; // the instantiated Tablica object;
	

	
	// Use this for initialization
	void Start () 
	{
		
		gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		// Built before ShopRenderer, which is handed this same list, so later refills by
		// initItemsToBuy reach the shop.
		itemsToBuy = new ArrayList();
		
		// init items to buy list. Populate items to buy only
		// items which player still does not have.
		initItemsToBuy();
		
		optionsRenderer = new OptionsRenderer(optionsMultiResSkin,"OPTIONS",2,3,0.25f,0.125f,0.03f);
		controlsRenderer = new ControlsRenderer(gameManager, optionsMultiResSkin,"CONTROLS",1,4,0.25f,0.2f,0.03f);
		mainViewRenderer = new MainViewMenuRenderer(carsTXT,tuningTXT,shopTXT,goTXT,optionsTXT,iLikeTXT);
		carsRenderer = new CarsRenderer(pagingSkin, carsSkin, this); 
		shopRenderer = new ShopRenderer(pagingSkin,shopSkin,itemsToBuy, gameManager, this);
		tuningRenderer = new TuningRenderer(pagingSkin, carsSkin, this);
		
		introInfo = new IntroInfo(introInfoSkin, newsToShow);
		newGameQuestionRender = new QuestionDialog(new ActionClickHandler(onNewGameConfirmed),
													new ActionClickHandler(onReturnToGame),
													introInfoSkin,
													"ARE YOU SURE YOU WANT TO START A NEW GAME?");
		needToBuyCar = new IntroInfo(introInfoSkin,"BUY A CAR FIRST!\n\n\nYou don't have a car selected for race.\nBuy a car in the \"Shop\".\n\nNext tap \"GO\" button in menu to start the race.");
		needToBuyCar.addRendererAction("BACK",new ActionClickHandler(onReturnToGame),true);
		
		needToBuyCarGeneric = new IntroInfo(introInfoSkin,"BUY A CAR FIRST!\n\nBuy a car in the \"Shop\" first.\nThen you will be able to tune it and upgrade.");
		needToBuyCarGeneric.addRendererAction("BACK",new ActionClickHandler(onReturnToGame),true);
		
		// With game news pending, the intro text is shown first and its OK button moves to the
		// main view.
		if (!gameManager.showGameNews) {
			activeRenderer = mainViewRenderer;
		} else {
			activeRenderer = introInfo;
		}
		activeRenderer.show();
		addMainViewActions();
		addOptionsActions();
		addControlsActions();
		addShopActions();
		
		// Example: with Screen.width 1280 the title is 768 px wide; a 512 px texture gets scale
		// 1.5 and x = (1280-768)/2 = 256, which centres it.
		int titleWidth = (int)(titleWidthPercent*Screen.width);
		float titleScale = ((float)titleWidth) / titleTXT.width;
		gameTitle = new ClickableImage(titleTXT,titleScale,(Screen.width-titleWidth)/2,0,null,true);
		
		createTablicaIfNeeded();
		gameManager.playMenuMusic();
		
	}
	
	/// <summary>
	/// Does nothing while a preview object exists, so callers that need a fresh one must call
	/// destroyTablicaObject first.
	/// </summary>
	public void createTablicaIfNeeded () {
		if (tablicaObject == null) {
			if (gameManager.getPlayerCarsNumber()==0) {
				// player does not have the car yet. instantite default Tablica object.
				tablicaObject = (GameObject)Instantiate(tablicaPrefab,cameraTargetPosition.position,cameraTargetPosition.rotation);
			} else {
				Debug.Log("Instantiating car!!!");
				// player HAS the car. Instantiate his car and copy the parts.
				tablicaObject  = (GameObject)Instantiate(gameManager.getCurrentPlayerCar(),
															cameraTargetPosition.position,
															cameraTargetPosition.rotation);
				// now we need to copy parts from the car
				
				RaldaraCar tablicaCar = tablicaObject.GetComponent<RaldaraCar>();
				// The instance gets the parts of the current player car copied onto it, so the
				// preview shows them.
				tablicaCar.copyPartsFromCar(gameManager.getCurrentPlayerCar().GetComponent<RaldaraCar>());
							
			}
		} 
	}
	
	public void destroyTablicaObject () {
		if (tablicaObject!=null) {
			Destroy(tablicaObject);
			tablicaObject = null;
		}
	}

	/// <summary>
	/// Refills the list in place rather than replacing it, because ShopRenderer holds this
	/// instance. A car is offered only if it has a CarItem, the player owns no car under its
	/// destPrefabId and its id is below 100. A part is offered only if it has a PartItem and the
	/// player does not own it. A null prefab array adds nothing.
	/// </summary>
	private void initItemsToBuy () {
		Debug.Log("INIT ITEMS CALLED");
		itemsToBuy.Clear(); // remove all items from list
		
		// add all possible items to choose from. Exclude the ones which
		// player already have.
		
		if (gameManager.carsPrefabs!=null) {
			for (int i=0;i<gameManager.carsPrefabs.Length;i++) {
				CarItem item = gameManager.carsPrefabs[i].GetComponent<CarItem>();
				if (item!=null && gameManager.getPlayerCarById(item.destPrefabId) == null 
					&& item.id<100) { //  only non brain cars (with id less than 100)
					itemsToBuy.Add(item);
				}
			}
		}
		
		if (gameManager.partsPrefabs!=null) {
			for (int i=0;i<gameManager.partsPrefabs.Length;i++) {
				Debug.Log("Checking item to add...");
				PartItem item = gameManager.partsPrefabs[i].GetComponent<PartItem>();			
				if (item!=null && gameManager.getPlayerPartById(item.id) == null) {
					itemsToBuy.Add(item);
				}
			}
		}
		
	}

	void OnGUI () {
		if (loading == true)
		{
			gameManager.renderLoadingLabel();	
			return;
		}
		if (gameTitle!=null) {
			gameTitle.render();
		}
		// The previous renderer is drawn first so the active one appears on top; it is skipped
		// when it is the same object, which happens if a screen replaces itself.
		if (activeRenderer!=null) {
			if (prevRenderer!=null && prevRenderer!=activeRenderer && !prevRenderer.isHidden()) {
				prevRenderer.render();
			}
			if (!activeRenderer.isHidden()) {
				activeRenderer.render();
			}
		}
	}
		
	private void exitGame () {
		Application.Quit();
	}
	
	private void checkBack () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// if main menu is in action then exit, otherwise return to main menu
			if (activeRenderer == mainViewRenderer) {
				exitGame();
			} else {
				onReturnToGame();
			}
			
		}
	}
	
	public void loadLevelWithLoading (int ll) {
		loading = true;
		Application.LoadLevel(ll);
	}
	
	
	#region ONCLICK HANDLERS
	
	// On renderer evnets
	private void onNewGameConfirmed () {
		// The preview is rebuilt after the reset so it matches the new game's cars, either the
		// default prefab or the current car.
		gameManager.initNewGame();
		this.destroyTablicaObject();
		this.createTablicaIfNeeded();
		onReturnToGame();
	}
	
	// Options window events
	private void addOptionsActions () {
		optionsRenderer.addRendererAction("NEW GAME",new ActionClickHandler(onNewGame),true);
		optionsRenderer.addRendererAction("PROFILE", new ActionClickHandler(onShowDashboard), true);
		optionsRenderer.addRendererAction("SOUND/GRAPHICS", new ActionClickHandler(onReturnToGame), false);
		optionsRenderer.addRendererAction("CONTROLS",new ActionClickHandler(onShowControls), true);
		optionsRenderer.addRendererAction("QUIT GAME",new ActionClickHandler(exitGame),true);
		optionsRenderer.addRendererAction("RETURN TO GAME",new ActionClickHandler(onReturnToGame),true);

	}
	
	private void addMainViewActions () {
		mainViewRenderer.addRendererAction("CARS",new ActionClickHandler(onCarsClicked),true);
		mainViewRenderer.addRendererAction("TUNING",new ActionClickHandler(onTuningClicked),true);
		mainViewRenderer.addRendererAction("SHOP",new ActionClickHandler(onShopClicked),true);
		mainViewRenderer.addRendererAction("GO",new ActionClickHandler(onGoClicked),true);
		mainViewRenderer.addRendererAction("OPTIONS",new ActionClickHandler(onOptions),true);
		mainViewRenderer.addRendererAction("ILIKE",new ActionClickHandler(onILike),true);
		introInfo.addRendererAction("OK let's start the game!",new ActionClickHandler(onIntroConfirmed),true);
	}
	
	private void onILike () {
		 Application.OpenURL ("http://game-page.example/like");
	}
	
	private void onIntroConfirmed () {
		gameManager.connectToOpenFeint();
		// Clearing the flag makes Start choose the main view instead of the intro while it stays
		// false.
		gameManager.showGameNews = false;
		if (activeRenderer!=null) {
			activeRenderer.hide();
			prevRenderer = activeRenderer;
			activeRenderer = mainViewRenderer;
			activeRenderer.show();
		}
	}
	
	/// <summary>
	/// Unlike replaceActiveRenderer, this switch makes no initForShowing call on the target.
	/// </summary>
	private void onShowControls () {
		if (activeRenderer!=null) {
			activeRenderer.hide (); 
		}
		prevRenderer = activeRenderer;
		activeRenderer = controlsRenderer;
		activeRenderer.show ();
	}
	
	private void onReturnFromControls () {
		// Sensitivity is saved on leaving the controls screen as well as before each steering
		// change.
		gameManager.persistCurrentControlSensitivity();
		onShowOptions();
	}
	
	private void onShowOptions () {
		if (activeRenderer!=null) {
			activeRenderer.hide (); 
		}
		prevRenderer = activeRenderer;
		activeRenderer = optionsRenderer;
		activeRenderer.show ();
	}
	
	private void addControlsActions () {
		SteeringMethod steeringM = gameManager.getSteeringMethod();
		controlsRenderer.addRendererAction("BACK",new ActionClickHandler(onReturnFromControls),true);
		// Each steering button is disabled exactly when its method is the current one, so only the
		// other methods can be picked.
		controlsRenderer.addRendererAction("ARROWS",new ActionClickHandler(onArrowsControl),steeringM!=SteeringMethod.ARROWS);
		controlsRenderer.addRendererAction("STEERING WHEEL",new ActionClickHandler(onSteeringWheelControl),steeringM!=SteeringMethod.STEERING_WHEEL);
		controlsRenderer.addRendererAction("G-SENSOR",new ActionClickHandler(onGSensorControl),steeringM!=SteeringMethod.GSENSOR);
	}
	
	private void onGSensorControl () {
		gameManager.persistCurrentControlSensitivity();
		gameManager.setSteeringMethod(SteeringMethod.GSENSOR);
		gameManager.persistCurrentControl();
		// Asks the controls screen to refresh its button states after the method change.
		controlsRenderer.updateEnableState();
	}
	
	private void onSteeringWheelControl () {
		gameManager.persistCurrentControlSensitivity();
		gameManager.setSteeringMethod(SteeringMethod.STEERING_WHEEL);
		gameManager.persistCurrentControl();
		controlsRenderer.updateEnableState();
	}
	
	private void onArrowsControl () {
		gameManager.persistCurrentControlSensitivity();
		gameManager.setSteeringMethod(SteeringMethod.ARROWS);
		gameManager.persistCurrentControl();
		controlsRenderer.updateEnableState();
	}
	
	private void addShopActions () {
		shopRenderer.addRendererAction("RETURN TO GAME",new ActionClickHandler(onReturnToGame),true);
		carsRenderer.addRendererAction("RETURN",new ActionClickHandler(onReturnToGame), true);
		tuningRenderer.addRendererAction("RETURN",new ActionClickHandler(onReturnToGame), true);
	}
	
	private void onCarsClicked () {
		// A null list and an empty list both lead to the generic buy-a-car info.
		if (gameManager.getPlayerCars()!=null && gameManager.getPlayerCars().Count > 0) {
			replaceActiveRenderer(carsRenderer);
		} else {
			replaceActiveRenderer(needToBuyCarGeneric);
		}		
	}
	
	private void onTuningClicked () {
		if (gameManager.getPlayerCars()!=null && gameManager.getPlayerCars().Count > 0) {
			replaceActiveRenderer(tuningRenderer);
		} else {
			replaceActiveRenderer(needToBuyCarGeneric);
		}		
	}
	
	private void onShopClicked () {
		initItemsToBuy();
		replaceActiveRenderer(shopRenderer);
	}
	
	private void onGoClicked () {
		// A current car id of -1 means no car is selected, so the map menu level is not loaded.
		if (gameManager.getCurrentCarId()!=-1) {
			renderMapMenu();
		} else {
			replaceActiveRenderer(needToBuyCar);
		}
	}
	
	private void renderMapMenu() {
		loadLevelWithLoading(gameManager.getMapMenuLevelId());
	}
	
	private void onOptions () {
		replaceActiveRenderer(optionsRenderer);
	}
	
	/// <summary>
	/// If newRend is already active, it becomes prevRenderer too, and OnGUI then draws it only
	/// once.
	/// </summary>
	private void replaceActiveRenderer (GUIRendererObject newRend) {
		// init for showing before making the render active, otherwise hide() call
		// for active renderer will change the state incorrectly.
		newRend.initForShowing();
		if (activeRenderer!=null) {
			activeRenderer.hide();
		}
		prevRenderer = activeRenderer;
		activeRenderer = newRend;
		activeRenderer.show();	
	}
	
	private void onNewGame () {
		replaceActiveRenderer(newGameQuestionRender);
	}
	
	private void onReturnToGame () {
		replaceActiveRenderer(mainViewRenderer);
	}
	
	private void onShowDashboard () {
		gameManager.openDashboard();
	}
	
	#endregion
	
	// Update is called once per frame
	void Update () {
		
		if (prevRenderer!=null) {
			prevRenderer.updateLocation();
		}
		if (activeRenderer!=null) {
			activeRenderer.updateLocation();	
		}
				
		// Clicks are passed on by hand only while the main view is active and visible. The y value
		// is flipped because Input.mousePosition starts at the bottom-left while GUI coordinates
		// start at the top-left: on a 720 px screen, mouse y 100 becomes 620.
		if (Input.GetMouseButtonDown(0)
			&& activeRenderer == mainViewRenderer
			&& !activeRenderer.isHidden())  {
				mainViewRenderer.checkClickedHandler(Input.mousePosition.x,Screen.height-Input.mousePosition.y);
		}
		

		checkBack();
	}
	
}
