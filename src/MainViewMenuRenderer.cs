/*
 * Lays out six image buttons for the main menu and slides them together horizontally between their
 * places and off-screen left. Handlers are attached in the order addRendererAction is called, and
 * checkClickedHandler passes a click position to the buttons.
 */
using UnityEngine;

public class MainViewMenuRenderer : GUIRendererObject
{
	private int buttonWidth;
	private float topMarginPerc = 0.2f;
	private int topMargin;
	private float buttonWidthToScWidth = 0.29f;
	
	private ClickableImage[] buttons;

	private int buttonsCount = 6;

	private int firstFreeIndex;
		
	public MainViewMenuRenderer(Texture carsTXT, Texture tuningTXT, Texture shopTXT, Texture goTXT, Texture optionsTXT, Texture iLikeTXT) : base()
	{		
		this.currentX = Screen.width;
		topMargin = (int)(topMarginPerc*Screen.height);
		buttons = new ClickableImage[buttonsCount];
		
		// The scale makes goTXT's height a quarter of the screen, and every texture uses the same
		// factor; a 300 high go texture on a 600 high screen gives 0.5. Cars, tuning and shop
		// stack in the left column over the bottom three quarters. Go is centred and options
		// right-aligned on the bottom row, and the last button sits top-right.
		float widthMod = Screen.height/4f/goTXT.height;
		buttonWidth = (int)(widthMod*carsTXT.width);
		int buttonHeight = (int)(widthMod*goTXT.height);
		
		int hloc = Screen.height - 3*buttonHeight;
		int wloc = 0;
		
		buttons[0] = new ClickableImage(carsTXT, widthMod, wloc, hloc);
		hloc += buttonHeight;
		buttons[1] = new ClickableImage(tuningTXT, widthMod, wloc, hloc);
		hloc += buttonHeight;
		buttons[2] = new ClickableImage(shopTXT, widthMod, wloc, hloc);
		wloc = (int)((Screen.width - widthMod*goTXT.width)/2); 
		buttons[3] = new ClickableImage(goTXT, widthMod, wloc, hloc);
		wloc = (int)(Screen.width - widthMod*optionsTXT.width); 
		buttons[4] = new ClickableImage(optionsTXT, widthMod, wloc, hloc);
		wloc = (int)(Screen.width - widthMod*iLikeTXT.width); 
		hloc = 0;
		buttons[5] = new ClickableImage(iLikeTXT, widthMod, wloc, hloc);
	}

	
	public override void renderInternal ()
	{
		for(int i = 0; i < buttonsCount; i++){
			buttons[i].render();
		}
	}
	
	/// <summary>
	/// Moves right by showingSpeed per second until reaching 0, then clamps and marks SHOWN; hiding
	/// mirrors this towards -Screen.width.
	/// </summary>
	protected override void changeLocationOnShow ()
	{
		if(this.currentX < 0){
			currentX += Time.deltaTime*showingSpeed;
		}
		if(currentX >= 0){
			this.currentX = 0;
			this.currShowState = GUIRendererObject.ShowState.SHOWN;
		}
	}
	
	protected override float getInitialX(){
		return -Screen.width;
	}
	
	protected override void changeLocationOnHide ()
	{
		if(this.currentX > -Screen.width){
			currentX -= Time.deltaTime*showingSpeed;
		}
		if(currentX <= -Screen.width){
			this.currentX = -Screen.width;
			this.currShowState = GUIRendererObject.ShowState.HIDDEN;
		}
	}
	
	/// <summary>
	/// Pushes currentX into every button so they all move together.
	/// </summary>
	protected override void update ()
	{
		for(int i = 0; i < buttonsCount; i++){
			buttons[i].setXOffset(currentX);
		}	
	}
	
	/// <summary>
	/// Stops at the first button that reports a hit; later buttons are not checked.
	/// </summary>
	public bool checkClickedHandler(float posx, float posy){
		
		Debug.Log("Checking click at pos: " + posx + " " + posy);
		for(int i = 0; i < buttonsCount; i++){
			bool clicked = buttons[i].checkClicked(posx, posy);
			if(clicked){
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Handlers go to the buttons in construction order: cars, tuning, shop, go, options, then the
	/// top-right one, so callers must register in that order. Calls past six are ignored, and name
	/// is unused.
	/// </summary>
	public override void addRendererAction (string name, ActionClickHandler handler, bool enabled)
	{
		if(firstFreeIndex < buttonsCount) {
			this.buttons[firstFreeIndex].setHandler(handler);
			this.buttons[firstFreeIndex].setEnabled(enabled);
			firstFreeIndex++;
		}
	}
}
