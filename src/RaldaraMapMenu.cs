/*
 * Runs the level-select map screen. Start converts the layout fractions to pixels once. OnGUI
 * draws the title and then one of three things: a loading label, the open dialog, or a bottom bar
 * with arrow buttons and a return button. The arrow RepeatButtons set moveX/moveZ; the next Update
 * uses them in moveCamera and then zeroes them, so the camera moves only while a button is held.
 * When the camera is still, a click above the bottom bar raycasts into the scene and opens either
 * a start dialog for an unlocked MapObject or a panel explaining why the location is locked.
 */
using UnityEngine;

public class RaldaraMapMenu : MonoBehaviour
{

	private GUISkin buttonSkin;
	public MultiResSkin buttonSkinMs;
	
	public Texture2D upButtonTexture;
    public Texture2D downButtonTexture;	
	public Texture2D rightButtonTexture;
    public Texture2D leftButtonTexture;
    
    private ClickableImage gameTitle;
    public Texture titleTXT;
    
    private RaldaraMapLocation selectedMapLocation;
    private IntroInfo levelDescription;
    
    private bool loading = false;
    
    private GameManagerScript gameManager;
    
    private float moveX = 0;
    private float moveZ = 0;
    
    /// <summary>
    /// Camera speed in units per second; moveCamera multiplies it by Time.deltaTime.
    /// </summary>
    private float stepX = 2;
    /// <summary>
    /// moveCamera tests the position plus a full step, not the scaled one, against these bounds.
    /// For example, at x 43.5 moving right, 43.5+2 exceeds 45, so the camera stays put.
    /// </summary>
    private float cameraMaxX = 45;
    private float cameraMinX = 32;
    
    private float stepZ = 2;
    private float cameraMaxZ = -6;
    private float cameraMinZ = -16;
    
    /// <summary>
    /// These layout values are screen fractions until Start overwrites them in place with pixel
    /// values.
    /// </summary>
    private float titleWidthPercent = 0.6f;
    private Vector2 labelLoc = new Vector2(0.05f, 0.24f);
    private float labelHeight = 0.125f;
    
    private float bottomBarHeight = 0.15f;
    /// <summary>
    /// A fraction of the bar height, not of the screen. On a 600-pixel screen the bar is 90, the
    /// content is 81 and the top margin is 4.5.
    /// </summary>
    private float bottomBarContentHeight = 0.9f;
    private float buttonWidth = 0.5f;
    private float defMargin = 0.01f;
    private float bottomBarItemTopMargin;
    
    public MultiResSkin multiSkin;
    
	void Start ()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();		
		gameManager.updatePrizesCounter();
		
		
		buttonSkin = buttonSkinMs.getGUISkinForScreenWidth(Screen.width);
		
		// The title spans 60% of the screen width and is centred. On a 1000-pixel screen with a
		// 500-pixel texture, titleW is 600, the scale is 1.2 and x is 200.
		int titleW =(int)(titleWidthPercent*Screen.width);
		float titleScale = ((float)titleW)/titleTXT.width;
		gameTitle = new ClickableImage(titleTXT, titleScale, (Screen.width-titleW)/2, 0, null, true);
		
		labelLoc.x *= Screen.width;
		labelLoc.y *= Screen.width;
		
		labelHeight *= Screen.height;
		// This must be scaled before bottomBarContentHeight, which is multiplied by its pixel
		// value.
		bottomBarHeight *= Screen.height;
		bottomBarContentHeight *= bottomBarHeight;
		bottomBarItemTopMargin = (bottomBarHeight-bottomBarContentHeight)/2;
		buttonWidth *= Screen.width;
		defMargin *= Screen.width;
		
		
	}
	
	private void Update ()
	{
		// Clicks are ignored on frames when the camera moved, so holding an arrow never selects a
		// location.
		if (!moveCamera()){	
		if (Input.GetMouseButtonDown(0)){
			
			// Clicks on the bottom bar are skipped so bottom-bar presses do not pick map objects.
			if (Input.mousePosition.y>bottomBarHeight){
				Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				
		    	if (Physics.Raycast(r, out hit, 10000)) {
					// Every object tagged MapObject must carry RaldaraMapLocation.
					if (hit.transform.tag == "MapObject") {
						
						GameObject gObj = hit.transform.gameObject;
						selectedMapLocation = gObj.GetComponent<RaldaraMapLocation>();
						// Unlocked locations get a confirm/cancel dialog; locked ones get a
						// one-button info panel.
						if (!selectedMapLocation.isLocked()){
							levelDescription = new QuestionDialog(selectedMapLocation.okButtonLabel, selectedMapLocation.cancelButtonLabel, 
							                                      new ActionClickHandler(onSelectConfirm),
							                                      new ActionClickHandler(onSelectCancel),
							                                      multiSkin, "\n"+selectedMapLocation.levelTitle+"\n\n"+selectedMapLocation.levelDescription);
							levelDescription.show();
						} else {
							string description = string.Empty;
							// This matches the single-race branch of RaldaraMapLocation.setLocked;
							// other locked locations list the required cups.
							if (selectedMapLocation.singleRaceLocation && selectedMapLocation.hasPrize){
								description = "THIS IS SINGLE RACE LOCATION\nYOU HAVE ALREADY WON THE CUP HERE";
							}
							else {
							description = "THIS LOCATION IS LOCKED.\n\nTO UNLOCK IT YOU NEED TO GAIN AT LEAST:\n\n"+
								selectedMapLocation.requiredGold+" GOLD CUPS\n"+
								selectedMapLocation.requiredSilver+" SILVER CUPS\n"+
								selectedMapLocation.requiredBronze+" BRONZE CUPS";
							
							}
							
							levelDescription = new IntroInfo(multiSkin, selectedMapLocation.levelTitle+"\n\n"+description, 
							                           	"GO BACK", new ActionClickHandler(onSelectCancel));
							levelDescription.show();
							
						}
					}
				}
			}
		}
		}
		
		// Runs every frame whenever a dialog exists, whether it is hidden or shown.
		if (levelDescription != null){
			levelDescription.updateLocation();
		}
	}
	
	private void onSelectConfirm(){
		int levelIndex;
		// A levelId of -1 leads to the main menu level instead of a track.
		if (selectedMapLocation.levelId==-1){
			levelIndex = gameManager.getMainMenuLevelId();
		} else {
			levelIndex = gameManager.getTrackLevelId(selectedMapLocation.levelId);
		}
		loadLevelWithLoading(levelIndex);
	}
	
	private void onSelectCancel(){
		levelDescription.hide();
		selectedMapLocation = null;
	}
	
	/// <summary>
	/// Moves the camera. Returns "false" if there is nothing to do
	/// </summary>
	/// <returns>
	/// Whether the camera was moved.
	/// </returns>
	private bool moveCamera() {
		// Returns false when no arrow was held during the previous OnGUI.
		if (moveX==0 && moveZ==0){
			return false;
		}
		float xx = transform.position.x;
		if (transform.position.x + moveX <=cameraMaxX &&
			transform.position.x + moveX >=cameraMinX){
			xx += moveX * Time.deltaTime;
		}
		float zz = transform.position.z;
		if (transform.position.z + moveZ <=cameraMaxZ &&
			transform.position.z + moveZ >=cameraMinZ){
			zz += moveZ * Time.deltaTime;
		}
		// y is kept, and x and z each change only if their own bounds check passes, so one axis
		// can move while the other is stopped.
		transform.position = new Vector3(xx, transform.position.y, zz);
		// Input is used up each frame; a RepeatButton in OnGUI must set it again for the motion to
		// continue.
		moveX = 0;
		moveZ = 0;
		return true;
	}
	
	private void OnGUI() {
		if (gameTitle != null){
    		gameTitle.render();
		}
		
		// While loading, neither the dialog nor the controls are drawn.
		if (loading) {
			gameManager.renderLoadingLabel();
		} else {
			if (levelDescription != null && !levelDescription.isHidden()){
    			levelDescription.render();
			} else {
				renderMapControls();
			}
		}
	}
	
	private void renderMapControls(){
		// GUI coordinates start at the top, so the bar occupies the last bottomBarHeight pixels.
		// This matches Update's check, which uses the mouse position measured from the bottom.
		float top = Screen.height - bottomBarHeight;
		GUI.Box(new Rect(0, top, Screen.width, bottomBarHeight), string.Empty);
		GUI.skin = buttonSkin;
	
		top += bottomBarItemTopMargin;
      	// The return button fills the right buttonWidth pixels, less one margin.
      	if (GUI.Button(new Rect(Screen.width-buttonWidth, top, buttonWidth- defMargin, bottomBarContentHeight), "RETURN TO PARKING LOT") )
       	{
			loadLevelWithLoading(gameManager.getMainMenuLevelId());
       	}
		
		float defLeft = defMargin;
		
		// The arrow buttons are squares with side bottomBarContentHeight, placed left to right
		// with defMargin gaps: left, right, up, down.
		if (GUI.RepeatButton(new Rect(defLeft, top, bottomBarContentHeight, bottomBarContentHeight), leftButtonTexture) ){
       		moveX=-stepX;
       	}
       	defLeft += defMargin+bottomBarContentHeight;
		
		if (GUI.RepeatButton(new Rect(defLeft, top, bottomBarContentHeight, bottomBarContentHeight), rightButtonTexture) ){
       		moveX=stepX;
       	}
       	defLeft += defMargin+bottomBarContentHeight;
       	
       	
       	
		// Up moves the camera toward +z.
		if (GUI.RepeatButton(new Rect(defLeft, top, bottomBarContentHeight, bottomBarContentHeight), upButtonTexture) ){
       		moveZ=stepZ;
       	}
       	defLeft += defMargin+bottomBarContentHeight;
		
		if (GUI.RepeatButton(new Rect(defLeft, top, bottomBarContentHeight, bottomBarContentHeight), downButtonTexture) ){
       		moveZ=-stepZ;
       	}
	}
	
	/// <summary>
	/// Setting loading switches OnGUI to the loading label; the build index comes from the manager.
	/// </summary>
	public void loadLevelWithLoading(int ll) {
		loading = true;
		Application.LoadLevel(ll);
	}
}
