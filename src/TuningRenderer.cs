/*
 * Draws a tuning screen for the player's current car: its name, the engine, wheels and weapon
 * mounted on it, each with a CHANGE button, and its speed and turn stats. CHANGE switches to a
 * scrollable list of the player's parts of that kind, fetched from the game manager. In that list,
 * the first row takes the mounted part off and any other row mounts the chosen part. Either choice
 * reapplies the car's properties, persists state, rebuilds the menu's tablica object and returns
 * to the main view with refetched lists. initForShowing must run before renderInternal. Without a
 * car, only a message and the return button show.
 */
using UnityEngine;
using System.Collections;

public class TuningRenderer : GUIRendererObject {
	private float topMargin = 0.24f;
	private string titleLabel = "SELECTED CAR:  ";
	private float pagingXLocation = 0.66f;
	private float pagingWidth = 0.33f;
	private float pagingTop = 0.13f;
	private int labelHeight;
	private int topIntMargin;

	private int leftMargin = 3;
	private float buttonsNum = 3.5f;
	private float defMargin = 3;

	private float nameWidth = 0.4f;
	private float priceWidth = 0.1f;
	private float bottomBoxLocY = 0.75f;

	private float ttMarg;
	private float buttonWidth;
	private float buttonHeight;

	private float nameH;
	private float halfH;
	private float buttonBuyWidth;
	
	private PagingControl pagingControl;
	private MultiResSkin multiResSkin;
	private MultiResSkin pagingSkin;
	private GUISkin currentSkin;
	private GUISkin smallerLableSkin;
	private MenuScript menuScript;
	private GameManagerScript gameManager;
	private RaldaraCar currentCar;
	private ButtonHandled returnButton;
	private ButtonHandled backToShopButton;

	private ArrayList enginesToMount;
	private ArrayList wheelsToMount;
	private ArrayList weaponsToMount;

	private ArrayList selectedArrayList;
	private ShopStuffCategory selectedCategory;
	private PartSubcategory selectedSubcategory;

	private RenderState renderState = RenderState.MAIN_VIEW;
	private enum RenderState {MAIN_VIEW, SELECTION_LIST};

	private Vector2 scrollPosition;
	private int prevSelect = 0;

	public TuningRenderer(
		MultiResSkin pagingSkin,
		MultiResSkin multiSkin, MenuScript mScript) {
		menuScript = mScript;
		// Both are screen fractions turned into pixels. At a height of 480: topIntMargin = 115 and
		// labelHeight = 62.
		topIntMargin = (int)(Screen.height * topMargin);
		labelHeight = (int)(Screen.height * pagingTop);
		
		// With 3.5 buttons per row at a width of 800: (800 - 4.5 * 3) / 3.5 ≈ 224.7.
		buttonWidth =  (Screen.width - (buttonsNum + 1) * defMargin) / buttonsNum;

		buttonHeight = (Screen.height - topIntMargin) / 5.5f;

		nameWidth *= Screen.width;
		priceWidth *= Screen.width;

		nameH = buttonHeight - defMargin - defMargin;
		halfH = nameH / 2;
		buttonBuyWidth = Screen.width - 5 * defMargin - nameWidth - priceWidth - nameH;

		ttMarg = topIntMargin + 0.7f * buttonHeight;
		multiResSkin = multiSkin;
		currentSkin = multiResSkin.getGUISkinForScreenWidth(Screen.width);
		smallerLableSkin = menuScript.carsSmallerLabelsSkin.getGUISkinForScreenWidth(Screen.width);
		// Read once from menuScript here, so menuScript.gameManager must already be set when this
		// renderer is built.
		gameManager = menuScript.gameManager;

		this.pagingSkin = pagingSkin;

		bottomBoxLocY *= Screen.height;
	}

	public override void initForShowing() {
		// currentCar changes only when the game manager returns a car object; otherwise the
		// previous value stays.
		updateSelectedCar();
		updateArrays();

		// The button is rebuilt on each showing, and clicking it returns to the main view.
		backToShopButton = new ButtonHandled("BACK", new ActionClickHandler(handleBackToCars));
	}

	private void updateArrays() {
		Debug.Log("Updating arrays!");

		enginesToMount = gameManager.getPlayerPartsBySubcategory(PartSubcategory.ENGINE, true);

		Debug.Log("" + enginesToMount.Count);

		wheelsToMount = gameManager.getPlayerPartsBySubcategory(PartSubcategory.WHEEL, true);
		weaponsToMount = gameManager.getPlayerItemsByCategory(ShopStuffCategory.WEAPON, true);
	}

	/// <summary>
	/// Builds a list label with the part's bonus. The type checks run in order, and any other type
	/// yields null.
	/// </summary>
	private string prepareString(PartItem item) {
		if (item is EngineItem) {
			EngineItem eng = (EngineItem)item;
			return eng.itemName + "(+" + eng.additionalSpeed + " mph)";
		} else if (item is WheelItem) {
			WheelItem whe = (WheelItem)item;
			return whe.itemName + "(+" + whe.angleModifier + " degrees)";
		} else if (item is WeaponItem) {
			WeaponItem wea = (WeaponItem)item;
			return wea.itemName;
		}

		return null;
	}

	/// <summary>
	/// Row 0 is "NONE" for weapons and "REGULAR" for parts. This shifts every part down one row, so
	/// row r maps to items[r - 1].
	/// </summary>
	private void renderItemsList(float xx, float yy, float width, float height, ArrayList items, ShopStuffCategory cat, PartSubcategory subcat) {
		int selectedRow = -1;

		GUILayout.BeginArea(new Rect(currentX + xx, yy, width, height));

		int itemsC = items.Count;
		string[] itemStrings = new string[itemsC + 1];

		itemStrings[0] = (cat == ShopStuffCategory.WEAPON) ? "NONE" : "REGULAR";

		for (int i = 0; i < itemsC; i++) {
			itemStrings[i + 1] = prepareString((PartItem)items[i]);
		}

		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		// Passing -1 each pass means no row stays highlighted, and a row index comes back only on
		// the pass it is clicked.
		selectedRow = GUILayout.SelectionGrid(-1, itemStrings, 1);

		if (selectedRow >= 0) {
			if (selectedRow == 0) {
				PartItem item = null;

				// Row 0 clears whichever mounted part matches the list's category and subcategory,
				// then unmounts it by id. Nothing happens if that slot is already empty.
				if (cat == ShopStuffCategory.PART && (subcat == PartSubcategory.ENGINE) && currentCar.getEngineItem() != null) {
					item = currentCar.getEngineItem();
					currentCar.setEngineItem(null);
				}

				if (cat == ShopStuffCategory.PART && (subcat == PartSubcategory.WHEEL) && currentCar.getWheelItem() != null) {
					item = currentCar.getWheelItem();
					currentCar.setWheelItem(null);
				}

				if (cat == ShopStuffCategory.WEAPON && currentCar.getWeaponItem() != null) {
					item = currentCar.getWeaponItem();
					currentCar.setWeaponItem(null);
				}

				if (item != null)
					gameManager.unmountPartById(item.id);
			} else {
				// Mounts the chosen part by its id onto the car identified by its car item's id.
				gameManager.mountPartToCarById(((PartItem)items[selectedRow - 1]).id, currentCar.getCarItem().id);
			}

			// The car's properties are rebuilt from its mounted items before state is saved.
			// handleBackToCars then refetches the lists so they reflect the change.
			currentCar.setPropertiesFromShopItems(gameManager, true);
			gameManager.persistState();
			menuScript.destroyTablicaObject();
			menuScript.createTablicaIfNeeded();
			handleBackToCars();
		}
		// These run even on the click pass, keeping the GUILayout begin and end calls paired.
		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}

	private void updateSelectedCar() {
		GameObject currentCarObject = gameManager.getCurrentPlayerCar();

		if (currentCarObject != null)
			currentCar = currentCarObject.GetComponent<RaldaraCar>();
	}

	private void handleBackToCars() {
		renderState = RenderState.MAIN_VIEW;
		updateArrays();
	}

	public override void renderInternal() {
		GUI.skin = currentSkin;
		// Without a car, the label is twice as tall to fit the message.
		float yy = currentCar == null ? labelHeight * 2 : labelHeight;
		GUI.Label(new Rect(currentX + leftMargin, topIntMargin, Screen.width, yy),
			currentCar != null ? titleLabel + currentCar.getCarItem().itemName : "YOU DON'T HAVE ANY CARS YET. BUY SOME IN THE SHOP");

		if (currentCar != null) {
			if (renderState == RenderState.MAIN_VIEW) {
				renderCurrentCarDetails();
				renderBackButton();
			} else {
				// The list fills the space between the title label and the bottom button row.
				float py = topIntMargin + labelHeight + defMargin;
				renderItemsList( 
					defMargin, py, 
					Screen.width - 2 * defMargin, 
					Screen.height - 2 * defMargin - py - buttonHeight, 
					selectedArrayList, selectedCategory, selectedSubcategory);
				renderBackToShopButton();
			}
		} else {
			renderBackButton();
		}
	}

	private void renderCurrentCarDetails() {
		float yy = topIntMargin;
		float hh;

		GUI.skin = currentSkin;
		hh = nameH;

		yy = topIntMargin + labelHeight + defMargin;
		// Labels take three quarters of the width, and the CHANGE buttons take the last quarter.
		// At a width of 800: 600 px to the split, a 594 px label and a 197 px button.
		float xx3_4 = 0.75f * Screen.width;
		float wideWid = xx3_4 - 2 * defMargin;
		float narrowWid = Screen.width - xx3_4 - defMargin;

		// CHANGE is greyed when the player owns no parts of that kind and none is mounted.
		// GUI.enabled also dims the label drawn before the button.
		GUI.enabled = enginesToMount.Count > 0 || currentCar.getEngineItem() != null;
		GUI.Label(new Rect(currentX + defMargin, yy, wideWid, hh), "ENGINE: " + (currentCar.getEngineItem() != null ? currentCar.getEngineItem().itemName : "REGULAR"));
		if (GUI.Button(new Rect(currentX + xx3_4, yy, narrowWid, hh), "CHANGE")) {
			renderState = RenderState.SELECTION_LIST;
			selectedCategory = ShopStuffCategory.PART;
			selectedSubcategory = PartSubcategory.ENGINE;
			selectedArrayList = enginesToMount;
		}

		yy += defMargin + hh;
		GUI.enabled = wheelsToMount.Count > 0 || currentCar.getWheelItem() != null;

		GUI.Label(new Rect(currentX + defMargin, yy, wideWid, hh), "WHEELS: " + (currentCar.getWheelItem() != null ? currentCar.getWheelItem().itemName : "REGULAR"));
		if (GUI.Button(new Rect(currentX + xx3_4, yy, narrowWid, hh), "CHANGE")) {
			renderState = RenderState.SELECTION_LIST;
			selectedCategory = ShopStuffCategory.PART;
			selectedSubcategory = PartSubcategory.WHEEL;
			selectedArrayList = wheelsToMount;
		}

		yy += defMargin + hh;
		GUI.enabled = weaponsToMount.Count > 0 || currentCar.getWeaponItem() != null;

		GUI.Label(new Rect(currentX + defMargin, yy, wideWid, hh), "WEAPON: " + (currentCar.getWeaponItem() != null ? currentCar.getWeaponItem().itemName : "NONE"));
		// The weapon branch leaves selectedSubcategory unchanged; renderItemsList checks the
		// subcategory only for PART.
		if (GUI.Button(new Rect(currentX + xx3_4, yy, narrowWid, hh), "CHANGE")) {
			renderState = RenderState.SELECTION_LIST;
			selectedCategory = ShopStuffCategory.WEAPON;
			selectedArrayList = weaponsToMount;
		}

		// Restored before the stat labels so they are drawn active.
		GUI.enabled = true;

		yy += defMargin + hh;
		GUI.Label(new Rect(currentX + defMargin, yy, Screen.width, hh), "TOP SPEED: " + currentCar.topSpeed + " mph");

		yy += defMargin + hh;
		GUI.Label(new Rect(currentX + defMargin, yy, Screen.width, hh), "MAX WHEEL TURN: " + currentCar.maximumTurn);
	}
	
	/// <summary>
	/// The return button and the back button share the same bottom-right spot, one button wide.
	/// Each render state draws only one of them.
	/// </summary>
	private void renderBackButton() {
		int w;
		
		if (returnButton != null) {
			w = (int)buttonWidth;
			returnButton.render((int)(currentX + Screen.width - w - defMargin), (int)(Screen.height - buttonHeight - defMargin), w, (int)buttonHeight);
		}
	}
	
	private void renderBackToShopButton() {
		int w;
		
		if (backToShopButton != null) {
			w = (int)buttonWidth;
			backToShopButton.render((int)(currentX + Screen.width - w - defMargin), (int)(Screen.height - buttonHeight - defMargin), w, (int)buttonHeight);
		}
	}

	/// <summary>
	/// Only the "RETURN" action is kept; other names are ignored.
	/// </summary>
	public override void addRendererAction(string name, ActionClickHandler handler, bool enabled) {
		if (name.Equals("RETURN")) {
			returnButton = new ButtonHandled(name, handler);
		}
	}
}
