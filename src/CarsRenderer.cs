/*
 * Shows the player's owned cars two per page, with a pager, a bottom box naming the selected car,
 * and a details view that replaces the list. initForShowing rebuilds the car list, page count and
 * buttons, and must run before rendering. onPageChanged is called back by the PagingControl: it
 * moves currentItemIndex through playerCars and fills the two-slot currentItems array that
 * renderCurrentShopItems draws. currentState chooses between list and details drawing, while
 * showDetails and backToShop swap the 3D car object held by menuScript. Selling goes through a
 * QuestionDialog whose answer callbacks reopen this screen.
 */
using System;
using System.Collections;
using UnityEngine;

public class CarsRenderer : GUIRendererObject, PagingListener
{
	private float topMargin = 0.24f;
	private int labelHeight;
	private int topIntMargin;
	private string titleLabel = "YOUR CARS:";
	private float pagingXLocation = 0.66f;
	private float pagingWidth = 0.33f;
	private float pagingTop = 0.13f;
	private float ttMarg;
	
	private float buttonWidth;
	private float buttonWidth2;
	private float buttonHeight;
	private int leftMargin = 3;
	private float buttonsNum = 3.5f;
	private float buttonsNum2 = 3f;
		
	private float nameH;
	private float halfH;
	
	private float defMargin = 3f;

	private PagingControl pagingControl;
	private MultiResSkin multiResSkin;
	private GUISkin currentSkin;
	private GUISkin smallerLableSkin;
	private MenuScript menuScript;
	private ArrayList playerCars;
	private GameManagerScript gameManager;
	private int currentPageIndex;
	private int currentItemIndex;
	private RaldaraCar[] currentItems;
	
	private int pagesNumber;
	
	private float nameWidth = 0.4f;
	private float priceWidth = 0.1f;
	private float buttonBuyWidth;
	
	private ButtonHandled returnButton;
	private ButtonHandled backToShopButton;
	private ButtonHandled detailsButton;
	private MultiResSkin pagingSkin;
	private RaldaraCar currentCar;
	
	private ShopState currentState;
	
	private float bottomBoxLocY = 0.75f;
	private string selectedCarName = String.Empty;
	
	private QuestionDialog prizeQ;
	private ButtonHandled sellButton;
	
	private float potentialPrize;
	
	/// <summary>
	/// Layout sizes are fixed here from the screen size at construction. On 800x600, topIntMargin
	/// is 144, buttonHeight is (600-144)/5.5 ≈ 82.9, nameH is about 76.9 and halfH about 38.5.
	/// </summary>
	public CarsRenderer (MultiResSkin pagingSkin, MultiResSkin multiSkin, MenuScript mScript) : base()
	{
		this.menuScript = mScript;
		topIntMargin = (int)(Screen.height*topMargin);
		labelHeight = (int)(Screen.height*pagingTop);
		// Both widths subtract 4.5 margins but divide by 3.5 or 3 columns. On an 800 wide screen
		// this gives buttonWidth ≈ 224.7 and buttonWidth2 ≈ 262.2.
		buttonWidth = (Screen.width - (buttonsNum + 1)*defMargin)/buttonsNum;
		buttonWidth2 = (Screen.width - (buttonsNum + 1)*defMargin)/buttonsNum2;
		buttonHeight = (Screen.height - topIntMargin)/5.5f;
		
		// From here on, nameWidth and priceWidth hold pixels rather than fractions of the screen
		// width.
		nameWidth *= Screen.width;
		priceWidth *= Screen.width;
		nameH = buttonHeight - defMargin - defMargin;
		halfH = nameH/2;
		
		buttonBuyWidth = Screen.width - 5*defMargin - nameWidth - priceWidth - nameH;
		
		ttMarg = topIntMargin + 0.7f*buttonHeight;
		multiResSkin = multiSkin;
		currentSkin = multiResSkin.getGUISkinForScreenWidth(Screen.width);
		smallerLableSkin = menuScript.carsSmallerLabelsSkin.getGUISkinForScreenWidth(Screen.width);
		gameManager = menuScript.gameManager;
		this.pagingSkin = pagingSkin;
		
		// bottomBoxLocY likewise becomes a pixel Y, 450 on a 600 high screen.
		bottomBoxLocY *= Screen.height;
	}
	
	/// <summary>
	/// Resets to the first page of the list view and rebuilds the buttons and the car list from the
	/// game manager, so it also refreshes the screen after a sale.
	/// </summary>
	public override void initForShowing(){
		this.currentItemIndex = 0;
		this.currentPageIndex = 0;
		this.currentState = ShopState.SHOW_ITEMS;
		ArrayList items = gameManager.getPlayerCars();
		this.backToShopButton = new ButtonHandled("BACK TO CARS", handleBackToCars);
		this.detailsButton = new ButtonHandled("DETAILS", showCurrentDetails);
		this.sellButton = new ButtonHandled("SELL CAR", sellCurrentCar);
		playerCars = new ArrayList();
		
		// Each entry from the game manager is cast to GameObject and only its RaldaraCar component
		// is kept, so the list order matches the manager's order.
		for (int i = 0; i < items.Count; i++){
			playerCars.Add(((GameObject)items[i]).GetComponent<RaldaraCar>());	
		}
		
		currentItems = new RaldaraCar[2];

		// Two cars per page, rounding up: 5 cars give 2 + 1 = 3 pages, and 4 cars give 2.
		pagesNumber = playerCars.Count%2 == 1 ? playerCars.Count/2 + 1 : playerCars.Count/2;
		if(playerCars.Count == 0){
			pagesNumber = 0;
		}
		
		Debug.Log("Pages number: " + pagesNumber);
		
		// The pager gets the page count and this listener before setFirstItems runs; later page
		// changes then arrive through onPageChanged.
		pagingControl = new PagingControl(pagesNumber, new Rect(Screen.width*pagingXLocation, topIntMargin, Screen.width*pagingWidth, pagingTop*Screen.height), this.pagingSkin);
		this.pagingControl.setPageChangeListener(this);
		
		setFirstItems();
		updateSelectedName();
	}
	
	/// <summary>
	/// When no current car is set, selectedCarName is left unchanged, so the bottom box keeps the
	/// last known name.
	/// </summary>
	private void updateSelectedName(){
		GameObject currentCar = gameManager.getCurrentPlayerCar();
		if(currentCar != null){
			this.selectedCarName = currentCar.GetComponent<CarItem>().itemName;
		}
	}
	
	private void handleBackToCars(){
		this.currentState = ShopState.SHOW_ITEMS;
		backToShop();
	}
	
	private void showCurrentDetails(){
		GameObject currentGO = gameManager.getCurrentPlayerCar();
		if(currentGO != null){
			RaldaraCar car = currentGO.GetComponent<RaldaraCar>();
			CarItem item = currentGO.GetComponent<CarItem>();
			showDetails(car, item);
		}
	}
	
	/// <summary>
	/// The offered prize is stored in potentialPrize when the dialog opens, and onSell later pays
	/// that stored value. The list screen is hidden temporarily while the dialog shows.
	/// </summary>
	private void sellCurrentCar(){
		GameObject currentGO = gameManager.getCurrentPlayerCar();
		if(currentGO != null){
			RaldaraCar car = currentGO.GetComponent<RaldaraCar>();
			CarItem item = currentGO.GetComponent<CarItem>();
			this.potentialPrize = gameManager.getPotentialPrize(item);
			this.prizeQ = new QuestionDialog(onSell, onNo, gameManager.infoBoxMultiResSkin, "THERE IS CUSTOMER WHO WILL PAY" + "\n"+this.potentialPrize
				+" FOR YOUR CAR." + "\n"+"\n"+"DO YOU WANT TO SELL YOUR CAR?");
			this.hideTemporally();
			this.prizeQ.show();
		}
	}
	
	/// <summary>
	/// Re-reads the current car at confirmation. If none is set, nothing is sold, but the dialog
	/// still closes and this screen reappears.
	/// </summary>
	private void onSell(){
		GameObject currentGO = gameManager.getCurrentPlayerCar();
		if(currentGO != null){
			RaldaraCar car = currentGO.GetComponent<RaldaraCar>();
			CarItem item = currentGO.GetComponent<CarItem>();
			sellCar(item);
		}	
		
		this.prizeQ.hide();
		this.show();
	}
	/// <summary>
	/// Pays first, then removes the car by its destPrefabId and persists. It rebuilds the displayed
	/// object through menuScript, then calls initForShowing so the page count and list no longer
	/// include the sold car.
	/// </summary>
	private void sellCar(CarItem item){
		this.gameManager.increaseMoney(this.potentialPrize);
		this.gameManager.removePlayerCarById(item.destPrefabId);
		this.gameManager.persistState();
		
		this.menuScript.destroyTablicaObject();
		menuScript.createTablicaIfNeeded();
		
		initForShowing();
	}
	private void onNo(){
		this.prizeQ.hide();
		this.show();
	}
	
	/// <summary>
	/// Clearing currentCar makes renderCurrentCarDetails draw nothing until showDetails sets a car
	/// again.
	/// </summary>
	private void backToShop(){
		menuScript.destroyTablicaObject();
		menuScript.createTablicaIfNeeded();
		
		this.currentCar = null;
	}
	
	public override void renderInternal(){
		GUI.skin = currentSkin;
		// With no pages the title label is twice as tall, to fit the two-line empty-list message.
		float heightL = pagesNumber == 0 ? labelHeight*2 : labelHeight;
		if(currentState == ShopState.SHOW_ITEMS){
			GUI.Label(new Rect(currentX + leftMargin, topIntMargin, Screen.width, heightL), pagesNumber > 0 ? titleLabel : "YOU HAVE NO CARS YET. \nBUY SOME IN THE SHOP!!!");
			if(pagesNumber > 0){
				renderCurrentShopItems();
				// The pager's X is offset by currentX so it moves with the rest of this screen's
				// controls.
				this.pagingControl.setX(Screen.width*pagingXLocation + currentX);
				this.pagingControl.render();
				renderBottomBox();
			}
			
			renderBackButton();
		} else {
			renderBackToShopButton();
			renderCurrentCarDetails();
		}
		
		// The dialog is drawn after the screen's own controls, so it appears over them.
		if(this.prizeQ != null && !this.prizeQ.isHidden())
		{
			this.prizeQ.render();
		}
	}
	
	public override void updateLocation ()
	{
		base.updateLocation ();
		if(this.prizeQ != null){
			this.prizeQ.updateLocation();
		}
	}
	
	/// <summary>
	/// The name goes at the top, and the five spec rows of height halfH are stacked up from the
	/// bottom. They start at Screen.height - 5·lh - 6·defMargin and add lh + defMargin per row, so
	/// the last row ends 2·defMargin above the screen bottom.
	/// </summary>
	private void renderCurrentCarDetails(){
		float currentLocY = topIntMargin;
		GUI.skin = currentSkin;
		
		if(this.currentCar == null || this.currentCar.getCarItem() == null){
			return;
		}
		// render name label
		GUI.Label(new Rect(currentX + defMargin, currentLocY, Screen.width, nameH), currentCar.getCarItem().itemName);
		
		float lh =  halfH;
		currentLocY = Screen.height - 5f*lh - 6f*defMargin;
		GUI.skin = smallerLableSkin;
		// A missing engine or wheel item shows as REGULAR, and a missing weapon shows as NONE.
		GUI.Label(new Rect(currentX + defMargin, currentLocY, Screen.width, lh), "ENGINE: " + (currentCar.getEngineItem() != null ? currentCar.getEngineItem().itemName : "REGULAR"));	
		
		currentLocY += defMargin + lh;
		GUI.Label(new Rect(currentX + defMargin, currentLocY, Screen.width, lh), "WHEELS: " + (currentCar.getWheelItem() != null ? currentCar.getWheelItem().itemName : "REGULAR"));	
		
		currentLocY += defMargin + lh;
		GUI.Label(new Rect(currentX + defMargin, currentLocY, Screen.width, lh), "WEAPON: " + (currentCar.getWeaponItem() != null ? currentCar.getWeaponItem().itemName : "NONE"));	
		
		currentLocY += defMargin + lh;
		GUI.Label(new Rect(currentX + defMargin, currentLocY, Screen.width, lh), "TOP SPEED: " + currentCar.topSpeed + " mph");	
		currentLocY += defMargin + lh;
		GUI.Label(new Rect(currentX + defMargin, currentLocY, Screen.width, lh), "MAX WHEEL TURN: " + currentCar.maximumTurn);
	}

	/// <summary>
	/// Keeps currentItemIndex equal to the playerCars index of the first car on the shown page.
	/// Only a jump to page 0, a jump to the last page, or a step of one page either way refills
	/// currentItems. Any other jump leaves currentItems as they were, while currentPageIndex is
	/// still updated.
	/// </summary>
	public void onPageChanged(int currentPage, int allPages)
	{
		int newInd = 0;
		if(allPages == 0){
			this.currentItems[0] = null;
			this.currentItems[1] = null;
		} else if(currentPage == 0){
			setFirstItems();
		} else if(currentPage != this.currentPageIndex && currentPage == pagesNumber - 1){
			// Finds the first index of the last page, then steps back 2 because getNextItems adds
			// 2. With 5 cars, 4 - 2 = 2 and getNextItems returns car 4 and null; with 4 cars, 2 -
			// 2 = 0 and it returns cars 2 and 3.
			this.currentItemIndex = playerCars.Count%2 == 0 ? playerCars.Count - 2 : playerCars.Count - 1;
			this.currentItemIndex -= 2;
			currentItems = getNextItems(this.currentItemIndex, out newInd, playerCars);
			this.currentItemIndex = newInd;
		} else if(currentPage == this.currentPageIndex + 1){
			currentItems = getNextItems(this.currentItemIndex, out newInd, playerCars);
			this.currentItemIndex = newInd;
		} else if(currentPage == this.currentPageIndex - 1){
			currentItems = getPrevItems(this.currentItemIndex, out newInd, playerCars);
			this.currentItemIndex = newInd;
		}
		
		this.currentPageIndex = currentPage;
	}
	
	/// <summary>
	/// Starts from index -2 so the +2 in getNextItems lands on index 0. With no pages, currentItems
	/// stays the empty array made in initForShowing.
	/// </summary>
	private void setFirstItems(){
		Debug.Log("Set first called");
		if (pagesNumber > 0){
			int newInd = 0;
			currentItemIndex = -2;
			currentItems = getNextItems(this.currentItemIndex, out newInd, playerCars);
			this.currentItemIndex = 0;
		}
	}
	
	/// <summary>
	/// Fills slot 0 from index + 2 and slot 1 from index + 3, leaving null where the list ends.
	/// newInd moves to index + 2 only when slot 0 was filled; otherwise it stays at index. For
	/// example, index 0 with 3 cars gives car 2 and null, with newInd 2.
	/// </summary>
	private RaldaraCar[] getNextItems(int index, out int newInd, ArrayList list){
		Debug.Log("get next called: " + index);
		int currInd = index;
		RaldaraCar[] ret = new RaldaraCar[2];
		
		newInd = currInd;
		
		currInd += 2;
		if(list.Count > currInd){
			ret[0] = (RaldaraCar)list[currInd];
			newInd = currInd;
		}
		currInd++;
		if(list.Count > currInd){
			ret[1] = (RaldaraCar)list[currInd];
		}
		
		return ret;
	}
	
	/// <summary>
	/// Walks back from index: slot 1 comes from index - 1 and slot 0 from index - 2. newInd becomes
	/// the lowest index read, or 0 if none was read; from index 2 it returns cars 0 and 1 with
	/// newInd 0.
	/// </summary>
	private RaldaraCar[] getPrevItems(int index, out int newInd, ArrayList list){
		int currInd = index;
		RaldaraCar[] ret = new RaldaraCar[2];
		
		newInd = 0;
		
		currInd--;
		if(currInd >= 0){
			ret[1] = (RaldaraCar)list[currInd];
			newInd = currInd;
		}
		currInd--;
		if(currInd >= 0){
			ret[0] = (RaldaraCar)list[currInd];
			newInd = currInd;
		}
		
		return ret;
	}
	
	private void renderCurrentShopItems(){
		// Rows start below the title and pager, at 202 + 6 + 76.9 ≈ 284.9 on 800x600. The second
		// row is one buttonHeight lower and is drawn only when the page has a second car.
		float firstItemY = ttMarg + 2*defMargin + nameH;
		if(currentItems[0] != null){
			renderCar(firstItemY, currentItems[0]);
		}
		if(currentItems[1] != null){
			firstItemY += buttonHeight;
			renderCar(firstItemY, currentItems[1]);
		}
	}
	
	private void renderCar(float yloc, RaldaraCar car){
		float height = nameH;
		
		float currPosX = defMargin;
		
		CarItem item = car.getCarItem();
		
		GUI.Label(new Rect(currentX +  currPosX, yloc + defMargin, nameWidth, height), item.itemName);
		
		// Each row reads, left to right: name label, DETAILS, SELECT CAR, each separated by
		// defMargin.
		currPosX += defMargin + nameWidth;
		
		if(GUI.Button(new Rect(currentX + currPosX, yloc + defMargin, buttonWidth, nameH), "DETAILS")){
			showDetails(car, item);
		}
		
		currPosX += buttonWidth + defMargin;
		
		// SELECT CAR is disabled for the car already chosen. GUI.enabled is restored afterwards so
		// controls drawn later stay clickable.
		GUI.enabled = gameManager.getCurrentCarId() != item.destPrefabId;
		if(GUI.Button(new Rect(currentX + currPosX, yloc + defMargin, buttonWidth, nameH), "SELECT CAR")){
			// The choice is persisted at once, the bottom box name is refreshed, and the displayed
			// object is rebuilt through backToShop.
			gameManager.setCurrentCarId(item.destPrefabId);
			gameManager.persistCurrentCarId();
			updateSelectedName();
			backToShop();
		}
		GUI.enabled = true;
	}
	
	/// <summary>
	/// Switches to the details view and replaces the displayed object with a new instance of the
	/// player's car at the camera target. If the manager has no car for that id, the old object
	/// stays.
	/// </summary>
	private void showDetails(RaldaraCar car, CarItem item){
		this.currentCar = car;
		this.currentState = ShopState.SHOW_DETAILS;
		
		GameObject goToInit = gameManager.getPlayerCarById(item.destPrefabId);
		if(goToInit != null){
			menuScript.destroyTablicaObject();
			menuScript.tablicaObject = (GameObject)GameObject.Instantiate(goToInit, menuScript.cameraTargetPosition.position, menuScript.cameraTargetPosition.rotation);
		} 
	}
	
	private void renderBackButton(){
		// Drawn only after addRendererAction has supplied a RETURN handler. It sits bottom-right
		// and is buttonWidth2 wide.
		if(returnButton != null){
			int w = (int)buttonWidth2;
			returnButton.render((int)(currentX + Screen.width - w - defMargin), (int)(Screen.height - buttonHeight - defMargin), w, (int)buttonHeight);
		}
	}
	
	private void renderBackToShopButton(){
		if(backToShopButton != null){
			// Twice buttonWidth wide and right-aligned at the bottom, in the spot the return
			// button uses in the list view.
			int w = (int)(2*buttonWidth);
			backToShopButton.render((int)(currentX + Screen.width - w - defMargin), (int)(Screen.height - buttonHeight - defMargin), w, (int)buttonHeight);
		}
	}
	
	private void renderBottomBox(){
		// The box spans from bottomBoxLocY to the screen bottom. On the bottom row, DETAILS sits
		// at the left and SELL CAR is centred.
		GUI.Box(new Rect(currentX, bottomBoxLocY, Screen.width, Screen.height - bottomBoxLocY), string.Empty);
		GUI.Label(new Rect(currentX + defMargin, bottomBoxLocY + defMargin, Screen.width, nameH), "SELECTED CAR: " + selectedCarName);
		if(detailsButton != null){
			detailsButton.render((int)(currentX + defMargin), (int)(Screen.height - buttonHeight - defMargin), (int)buttonWidth2, (int)buttonHeight);
		}
		
		if(sellButton != null){
			sellButton.render((int)(currentX + (Screen.width - buttonWidth2)/2) , (int)(Screen.height - buttonHeight - defMargin), (int)buttonWidth2, (int)buttonHeight);
		}
	}
	
	/// <summary>
	/// Only an action named RETURN is kept; other names and the enabled flag are ignored.
	/// </summary>
	public override void addRendererAction (string name, ActionClickHandler handler, bool enabled)
	{
		if(name.Equals("RETURN")){
			this.returnButton = new ButtonHandled(name, handler);
		}
	}
}
