/*
 * Draws a shop screen with Unity's immediate-mode GUI. The items view has a category toolbar, a
 * box listing two items per page, a paging control and a return button with the player's money.
 * The details view shows one item with a back button. initForShowing must run before
 * renderInternal, since it builds the per-category lists, the paging control and the skins. The
 * paging control reports page turns through onPageChanged, which moves currentItemIndex (the index
 * of the first item shown) and refills the two-slot currentItems array. Buying charges the player,
 * records the car or part, persists state, removes the item and returns to the first page.
 */
using UnityEngine;
using System.Collections;

public class ShopRenderer : GUIRendererObject, PagingListener {
	private float topMargin = 0.24f;
	private string titleLabel = "YOUR CARS:";
	private string shopLabel = "SHOP:";
	private string[] boxModesTitles = new string[] { "CARS TO BUY", "PARTS TO BUY", "WEAPONS TO BUY" };
	private int labelHeight;
	private float buttonsNum = 4;
	private float defMargin = 3;
	private float topIntMargin;
	private float pagingWidth = 0.35f;
	private PagingControl pagingControl;
	private MultiResSkin multiResSkin;
	private MultiResSkin pagingSkin;
	private GUISkin currentSkin;
	private GUISkin smallerLabelsCurrentSkin;
	private GUISkin rightAlignCurrentSkin;
	private ShopMode currentMode = ShopMode.BUY;
	private ShopStuffCategory currentStuff = ShopStuffCategory.CAR;
	private float buttonWidth;
	private float buttonHeight;
	private float pagingHeight;
	private ArrayList itemsToBuy;

	private int itemsOnPage = 2;
	private int categoryToolbarInt = 0;
	private int lastCategoryToolbarInt = 0;
	private ArrayList[] shopItemsArrays;
	private int[] pagesOfCategoriesCounter = new int[3];
	private int currentItemIndex = 0;
	private float nameWidth = 0.6f;
	private float priceWidth = 0.1f;
	private float nameH;
	private float halfH;
	private float buttonBuyWidth;
	private float ttMarg;
	private int currentPageIndex = 0;
	private ShopItem[] currentItems = new ShopItem[2];
	private ButtonHandled returnButton;
	private ButtonHandled backToShopButton;
	private GameManagerScript gameManager;
	private ShopState currentState = ShopState.SHOW_ITEMS;
	private MenuScript menuScript;
	private ShopItem currentShopItem;

	public ShopRenderer(MultiResSkin pagingSkin,
	                     MultiResSkin multiSkin, ArrayList itsToBuy, GameManagerScript gameM, MenuScript mscript) {
		gameManager = gameM;
		itemsToBuy = itsToBuy;
		menuScript = mscript;
		topIntMargin = 75f;

		// Splits the screen width into buttonsNum equal buttons with a margin on both sides and
		// between them. For example, a width of 800 gives (800 - 5 * 3) / 4 = 196.25.
		buttonWidth = (Screen.width - (buttonsNum + 1) * defMargin) / buttonsNum;

		// Divides the height below the fixed 75 px top margin into 5.5 rows. For example, a height
		// of 480 gives 405 / 5.5 ≈ 73.6.
		buttonHeight = (Screen.height - topIntMargin) / 5.5f;

		// nameWidth and priceWidth start as screen fractions and become pixel widths here, once
		// per renderer.
		nameWidth *= Screen.width;
		priceWidth *= Screen.width;

		this.pagingSkin = pagingSkin;

		multiResSkin = multiSkin;
	}

	public override void initForShowing() {
		categoryToolbarInt = 0;
		lastCategoryToolbarInt = 0;
		currentItemIndex = 0;
		currentPageIndex = 0;
		currentMode = ShopMode.BUY;
		currentStuff = ShopStuffCategory.CAR;
		currentState = ShopState.SHOW_ITEMS;

		Debug.Log("Has cars: " + gameManager.getPlayerCarsNumber());

		// The three lists are indexed by the category's integer value, and every later lookup uses
		// (int)currentStuff the same way.
		shopItemsArrays = new ArrayList[3];
		for (int i = 0; i < 3; i++) {
			shopItemsArrays[i] = getItemsForCategory((ShopStuffCategory)i);
			// Pages hold two items each, so an odd count rounds up: 5 items give 3 pages and 0
			// items give 0 pages.
			pagesOfCategoriesCounter[i] = shopItemsArrays[i].Count % 2 == 0 ? 
					shopItemsArrays[i].Count / 2 : shopItemsArrays[i].Count / 2 + 1;
		}

		// Loads the first pair for CAR, the category just reset above, before the paging control
		// exists.
		setFirstItems();

		// The paging strip sits at the bottom left, 35% of the screen wide and one button tall.
		pagingControl = new PagingControl(pagesOfCategoriesCounter[(int)currentStuff],
		                                  new Rect(0, Screen.height - buttonHeight, Screen.width * pagingWidth, buttonHeight), pagingSkin);

		pagingControl.setPageChangeListener(this);

		currentSkin = multiResSkin.getGUISkinForScreenWidth(Screen.width);
		smallerLabelsCurrentSkin = menuScript.carsSmallerLabelsSkin.getGUISkinForScreenWidth(Screen.width);
		rightAlignCurrentSkin = menuScript.carsRightAlignLabelsSkin.getGUISkinForScreenWidth(Screen.width);

		// nameH is a row height minus the top and bottom margins. buttonBuyWidth is what is left
		// after the margins, the name and price columns and the square "?" button. At 800x480:
		// nameH ≈ 67.6, so the buy button is 800 - 15 - 480 - 80 - 67.6 ≈ 157.4.
		nameH = buttonHeight - defMargin - defMargin;
		halfH = nameH / 2;
		buttonBuyWidth = Screen.width - 5 * defMargin - nameWidth - priceWidth - nameH;

		backToShopButton = new ButtonHandled("BACK TO SHOP", new ActionClickHandler(handleBackToShop));
	}

	private void handleBackToShop() {
		currentState = ShopState.SHOW_ITEMS;
		backToShop();
	}

	/// <summary>
	/// currentItemIndex tracks the first item of the page shown. Only steps of one page and jumps
	/// to the first or last page refill the items. Any other jump leaves currentItems and
	/// currentItemIndex as they were, while currentPageIndex still moves.
	/// </summary>
	public void onPageChanged(int currentPage, int allPages) {
		int newInd = 0;

		if (allPages == 0) { // empty category
			currentItems[0] = null;
			currentItems[1] = null;
		} else if (currentPage == 0) {
			setFirstItems();
		} else if (currentPage != currentPageIndex && currentPage == pagesOfCategoriesCounter[(int)currentStuff] - 1) {
			// Finds the first index of the last page, then subtracts 2 because
			// getNextItemsOfCategory adds 2 back. With 5 items: 4 - 2 = 2, which yields items[4]
			// and null with index 4. With 6 items: 4 - 2 = 2, which yields items[4] and items[5].
			currentItemIndex = shopItemsArrays[(int)currentStuff].Count %2 == 0 ? 
				shopItemsArrays[(int)currentStuff].Count - 2 : shopItemsArrays[(int)currentStuff].Count - 1;
			currentItemIndex -= 2;
			currentItems = getNextItemsOfCategory(currentItemIndex, out newInd, currentStuff);
			currentItemIndex = newInd;
		} else if (currentPage == currentPageIndex + 1) {
			currentItems = getNextItemsOfCategory(currentItemIndex, out newInd, currentStuff);
			currentItemIndex = newInd;
		} else if (currentPage == currentPageIndex - 1) {
			currentItems = getPrevItemsOfCategory(currentItemIndex, out newInd, currentStuff);
			currentItemIndex = newInd;
		}

		// Updated last so the comparisons above still see the previous page.
		currentPageIndex = currentPage;
	}

	/// <summary>
	/// Starting from -2 makes getNextItemsOfCategory's +2 land on index 0. An empty category gets
	/// two null slots, so no rows are drawn.
	/// </summary>
	private void setFirstItems() {
		if (pagesOfCategoriesCounter[(int)currentStuff] > 0) {
			int newInd = 0;
			currentItemIndex = -2;
			currentItems = getNextItemsOfCategory(currentItemIndex, out newInd, currentStuff);
			currentItemIndex = 0;
		} else { // empty category
			currentItems = new ShopItem[2];
		}
	}

	/// <summary>
	/// Only the "RETURN TO GAME" action is kept; other names are ignored.
	/// </summary>
	public override void addRendererAction(string name, ActionClickHandler handler, bool enabled) {
		if (name.Equals("RETURN TO GAME")) {
			returnButton = new ButtonHandled(name, handler);
		}
	}

	private void renderBackButton() {
		int w;

		if (returnButton != null) {
			// The return button is two toolbar buttons wide at the bottom right. The money label
			// sits right-aligned just above it.
			w = (int)(2 * buttonWidth);
			returnButton.render((int)(currentX + Screen.width - w - defMargin), (int)(Screen.height - buttonHeight - defMargin), w, (int)buttonHeight);

			GUI.skin = rightAlignCurrentSkin;
			GUI.Label(new Rect(currentX + Screen.width - w - 3 * defMargin, Screen.height - buttonHeight - defMargin - nameH, w, nameH), "MONEY: " + gameManager.getCurrentMoney());
		}
	}

	private void renderBackToShopButton() {
		int w;
		
		if (backToShopButton != null) {
			w = (int)(2 * buttonWidth);
			backToShopButton.render((int)(currentX + Screen.width - w - defMargin), (int)(Screen.height - buttonHeight - defMargin), w, (int)buttonHeight);
		}
	}

	/// <summary>
	/// Reads index + 2 into the first slot and index + 3 into the second, and leaves null where the
	/// list is too short. newInd moves to index + 2 only if that slot exists. Example: 3 items from
	/// index 0 gives items[2], null and newInd 2.
	/// </summary>
	private ShopItem[] getNextItemsOfCategory(int index, out int newInd, ShopStuffCategory cat) {
		int ind = index;
		ShopItem[] its = new ShopItem[2];
		newInd = ind;
		ind += 2;

		if (shopItemsArrays[(int)cat].Count > ind) {
			its[0] = (ShopItem)shopItemsArrays[(int)cat][ind];
			newInd = ind;
		}

		ind++;

		if (shopItemsArrays[(int)cat].Count > ind) {
			its[1] = (ShopItem)shopItemsArrays[(int)cat][ind];
		}

		return its;
	}

	/// <summary>
	/// Fills the second slot from index - 1 and the first from index - 2. newInd ends on the lowest
	/// index read, or 0 if neither is read.
	/// </summary>
	private ShopItem[] getPrevItemsOfCategory(int index, out int newInd, ShopStuffCategory cat) {
		int ind = index;
		ShopItem[] its = new ShopItem[2];
		newInd = 0;
		ind--;

		if (ind >= 0) {
			its[1] = (ShopItem)shopItemsArrays[(int)cat][ind];
			newInd = ind;
		}

		ind--;

		if (ind >= 0) {
			its[0] = (ShopItem)shopItemsArrays[(int)cat][ind];
			newInd = ind;
		}

		return its;
	}

	/// <summary>
	/// Keeps the original order of itemsToBuy within each category.
	/// </summary>
	private ArrayList getItemsForCategory(ShopStuffCategory cat) {
		ArrayList myItems = new ArrayList();

		for (int i = 0; i < itemsToBuy.Count; i++) {
			if (((ShopItem)itemsToBuy[i]).getCategory() == cat)
				myItems.Add(itemsToBuy[i]);
		}

		return myItems;
	}

	private void renderStuffModesButtons() {
		float startX;
		// The "SHOP:" label takes the first button slot, and the toolbar spans the next three. The
		// selected tab index is cast directly to a category.
		GUI.Label(new Rect(currentX + defMargin, topIntMargin + 5, buttonWidth, buttonHeight), shopLabel);
		startX = 2 * defMargin + buttonWidth;

		categoryToolbarInt = GUI.Toolbar(
				new Rect(currentX + startX, topIntMargin, 3 * buttonWidth, buttonHeight),
				categoryToolbarInt, ShopItem.stuffCategoriesNames);

		// Only the change of tab resets paging, since the toolbar runs again on every GUI pass.
		// setPagesNumber turns to page 0, whose listener call loads the new category's first pair.
		if (lastCategoryToolbarInt != categoryToolbarInt) {
			lastCategoryToolbarInt = categoryToolbarInt;
			currentStuff = (ShopStuffCategory)categoryToolbarInt;
			currentPageIndex = 0;
			currentItemIndex = 0;

			pagingControl.setPagesNumber(pagesOfCategoriesCounter[(int)currentStuff]);
		}
	}

	private void renderBottomBox() {
		// ttMarg is set here on every pass, and renderCurrentShopItems places its rows from it, so
		// this method must run first.
		ttMarg = topIntMargin + buttonHeight;
		GUI.Box(new Rect(currentX + defMargin, ttMarg, Screen.width - 2 * defMargin, Screen.height - ttMarg - defMargin), string.Empty);

		GUI.skin = smallerLabelsCurrentSkin;

		GUI.Label(new Rect(currentX + 2 * defMargin, ttMarg + defMargin, Screen.width, nameH), boxModesTitles[(int)currentStuff]);
	}

	private void renderCurrentShopItems() {
		// The first row starts below the box title; the second row is one buttonHeight lower.
		float yloc = ttMarg + 2 * defMargin + nameH;

		if (currentItems[0] != null) {
			renderShopItem(yloc, currentItems[0]);
		}

		if (currentItems[1] != null) {
			yloc += buttonHeight;
			renderShopItem(yloc, currentItems[1]);
		}
	}

	private void renderShopItem(float yloc, ShopItem item) {
		// Cars use the full row height for the name. Any other category is cast to PartItem, and
		// its row is split into two half-height lines: the name, then the subcategory in
		// parentheses.
		float hh = nameH;
		float xx = 2 * defMargin;

		if (item.getCategory() != ShopStuffCategory.CAR)
			hh = halfH;

		GUI.Label(new Rect(currentX + xx, yloc + defMargin, nameWidth, hh), item.itemName);

		if (item.getCategory() != ShopStuffCategory.CAR) {
			GUI.Label(new Rect(currentX + xx, yloc + hh + defMargin, nameWidth, hh), "(" + ((PartItem)item).getSubcategoryName() + ")");
		}

		xx += defMargin + nameWidth;

		GUI.Label(new Rect(currentX + xx, yloc + defMargin, priceWidth, hh), string.Empty + item.price);

		xx += defMargin + priceWidth;

		if (GUI.Button(new Rect(currentX + xx, yloc + defMargin, nameH, nameH), "?")) {
			showItemDetails(item);
		}

		xx += nameH + defMargin;

		// In BUY mode the buy button is greyed when money is below the price. GUI.enabled is
		// restored afterwards so later controls are drawn active.
		GUI.enabled = gameManager.getCurrentMoney() >= item.price || currentMode == ShopMode.SELL;

		if (GUI.Button(new Rect(currentX + xx, yloc + defMargin, buttonBuyWidth, nameH), currentMode == ShopMode.BUY ? "BUY" : "SELL")) {
			if (currentMode == ShopMode.BUY)
				handleBuy(item);
			else
				handleSellItem(item);
		}

		GUI.enabled = true;
	}

	private void removeItem(ShopItem item) {
		ShopStuffCategory cat = item.getCategory();

		// The page count drops only when the count is odd before removal. 3 items (2 pages) become
		// 2 items (1 page), while 4 items (2 pages) become 3 items and keep 2 pages.
		if (shopItemsArrays[(int)cat].Count % 2 != 0)
			pagesOfCategoriesCounter[(int)cat]--;

		shopItemsArrays[(int)cat].Remove(item);
	}

	private void handleBuy(ShopItem item) {
		// Money is checked again here, so no purchase runs with too little money even if the
		// button was pressed.
		if (gameManager.getCurrentMoney() >= item.price) {
			gameManager.decreaseMoney(item.price);
			if (item.getCategory() == ShopStuffCategory.CAR) {
				gameManager.addCarById(item.destPrefabId);

				Debug.Log("Has cars: " + gameManager.getPlayerCarsNumber());

				// After a car is added, the menu's tablica object is destroyed and then recreated.
				menuScript.destroyTablicaObject();
				menuScript.createTablicaIfNeeded();
			} else {
				gameManager.addPartById(item.id);
			}

			// State is persisted before the item leaves the local shop list.
			gameManager.persistState();
			removeItem(item);

			// Paging returns to page 0 with the updated page count, and setFirstItems loads that
			// page's pair directly.
			currentPageIndex = 0;
			currentItemIndex = 0;
					
			pagingControl.setPagesNumber(pagesOfCategoriesCounter[(int)currentStuff]);
			setFirstItems();
		}
	}

	private void handleSellItem(ShopItem item) {

	}

	/// <summary>
	/// Replaces the prefab spawned by showItemDetails with the menu's tablica object and clears the
	/// item shown. handleBackToShop switches the state before calling this.
	/// </summary>
	private void backToShop() {
		menuScript.destroyTablicaObject();
		menuScript.createTablicaIfNeeded();
		currentShopItem = null;
	}

	/// <summary>
	/// Parts and weapons both come from the part prefabs, and weapons are placed 2 units lower. If
	/// no prefab is found, the view still switches to details and the previous object stays in the
	/// scene.
	/// </summary>
	private void showItemDetails(ShopItem item) {
		currentShopItem = item;
		currentState = ShopState.SHOW_DETAILS;

		GameObject t = null;
		Vector3 offset = Vector3.zero;

		if (item.getCategory() == ShopStuffCategory.CAR) {
			t = gameManager.getCarPrefabById(item.destPrefabId);
		} else if (item.getCategory() == ShopStuffCategory.PART) {
			t = gameManager.getPartPrefabById(item.destPrefabId);
		} else if (item.getCategory() == ShopStuffCategory.WEAPON) {
			t = gameManager.getPartPrefabById(item.destPrefabId);
			offset = new Vector3(0, -2, 0);
		}

		if (t != null) {
			menuScript.destroyTablicaObject();
			menuScript.tablicaObject = (GameObject)Object.Instantiate(t, 
					menuScript.cameraTargetPosition.position + offset, menuScript.cameraTargetPosition.rotation);
		}
	}

	/// <summary>
	/// Cars show their name at the top and two stat lines at the bottom. Parts show a name and one
	/// stat only for ENGINE and WHEEL subcategories; any other subcategory draws no labels.
	/// </summary>
	private void renderShopItemDetails(ShopItem item) {
		if (item.getCategory() == ShopStuffCategory.CAR) {
			CarItem car = (CarItem)item;
			float yy = topIntMargin;
			float hh = halfH;
			GUI.skin = currentSkin;
			GUI.Label(new Rect(currentX + defMargin, yy, Screen.width, nameH), car.itemName);

			// Two half-height lines are stacked up from the bottom edge, with a margin between
			// them and below.
			yy = Screen.height - 2 * hh - 2 * defMargin;
			GUI.skin = smallerLabelsCurrentSkin;
			GUI.Label(new Rect(currentX + defMargin, yy, Screen.width, hh), "TOP SPEED: " + car.topSpeed + " mph");
			yy += defMargin + hh;
			GUI.Label(new Rect(currentX + defMargin, yy, Screen.width, hh), "MAX WHEEL TURN: " + car.wheelsMaxAngle);
		} else {
			PartItem p = (PartItem)item;
			if (p.getSubcategory() == PartSubcategory.ENGINE) {
				EngineItem eng = (EngineItem)item;
				GUI.skin = currentSkin;
				float yy = 60;
				GUI.Label(new Rect(currentX + defMargin, yy, Screen.width, nameH), eng.itemName);

				yy = Screen.height - nameH - defMargin;
				GUI.skin = smallerLabelsCurrentSkin;

				GUI.Label(new Rect(currentX + defMargin, yy, Screen.width, nameH), "ADDITIONAL SPEED: " + eng.additionalSpeed);
			} else if (p.getSubcategory() == PartSubcategory.WHEEL) {
				WheelItem whe = (WheelItem)item;
				GUI.skin = currentSkin;
				float yy = 60;
				GUI.Label(new Rect(currentX + defMargin, yy, Screen.width, nameH), whe.itemName);

				yy = Screen.height - nameH - defMargin;
				GUI.skin = smallerLabelsCurrentSkin;

				GUI.Label(new Rect(currentX + defMargin, yy, Screen.width, nameH), "ADDITIONAL TURN: " + whe.angleModifier);
			}
		}

	}

	public override void renderInternal() {
		GUI.skin = currentSkin;

		// The skin is switched before each group because each render helper expects its own skin
		// to be set.
		if (currentState == ShopState.SHOW_ITEMS) {
			renderBottomBox();

			GUI.skin = currentSkin;
			renderStuffModesButtons();
			pagingControl.setX(currentX);
			pagingControl.render(); 
			
			GUI.skin = smallerLabelsCurrentSkin;
			renderCurrentShopItems();

			renderBackButton();
		} else {
			renderBackToShopButton();
			if (currentShopItem != null) {
				renderShopItemDetails(currentShopItem);
			}
		}
	}
}
