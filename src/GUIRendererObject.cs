/*
 * Abstract base for GUI panels that slide in from the left edge and back out. show, hide and
 * hideTemporally only set the state; updateLocation must be called each frame to move currentX
 * and, while moving, run the update hook. render applies the skin and then the subclass's
 * renderInternal, which is expected to draw at currentX. Callbacks fire when a show ends and when
 * a normal hide ends.
 */
using UnityEngine;

public abstract class GUIRendererObject  {
	
	/// <summary>
	/// SHOWING and the two hiding states mean the panel is moving; SHOWN and the two hidden states
	/// mean it is at rest.
	/// </summary>
	protected enum ShowState {
		SHOWING,
		SHOWN,
		HIDDING,
		HIDDEN,
		HIDDING_TEMPORALY,
		HIDDEN_TEMPORALY
	
	}	
		
	/// <summary>
	/// This value is replaced by calculateSpeed with twice the screen width, so a full slide takes
	/// about half a second; at 1000 pixels wide that is 2000 px/s.
	/// </summary>
	protected float showingSpeed = 800; //pixels per second
	protected MultiResSkin multiResSkin;
	protected GUISkin guiSkin;
	protected float currentX;
	
	
	protected ShowState currShowState;
	
	protected ActionClickHandler onShownClbck;
	protected ActionClickHandler onHiddenClbck;
	
	protected float lastTimeDelta;
	
	public GUIRendererObject()
	{
		currentX = Screen.width;
		calculateSpeed();
		currShowState = ShowState.HIDDEN;	
		// The fallback step is kept for frames where Time.deltaTime is zero, such as when
		// timeScale is 0, so the panel keeps sliding while the game is paused.
		lastTimeDelta = (Time.deltaTime != 0)?Time.deltaTime : 0.03f;
	}
	
	public GUIRendererObject(MultiResSkin multiResSkin)
	{
		calculateSpeed();
		currentX = Screen.width;
		this.multiResSkin = multiResSkin;
		currShowState = ShowState.HIDDEN;
		guiSkin = multiResSkin.getGUISkinForScreenWidth(Screen.width);
		lastTimeDelta = (Time.deltaTime != 0)?Time.deltaTime : 0.03f;
	}
	
	private void calculateSpeed()
	{
		showingSpeed = Screen.width*2;
	}

	/// <summary>
	/// Moves right from -Screen.width to 0. On arrival it snaps to 0 and sets SHOWN, which stops
	/// updateLocation from moving it further, then calls onShownClbck.
	/// </summary>
	protected virtual void changeLocationOnShow()
	{
		if(currentX < 0){
			if(Time.deltaTime != 0){
				lastTimeDelta = Time.deltaTime;
			}
			currentX += lastTimeDelta*showingSpeed;
		}
		
		if(currentX >= 0){
			currentX= 0;
			currShowState = ShowState.SHOWN;
			if(onShownClbck!= null){
				onShownClbck();
			}
		}
	}
	
	protected virtual float getInitialX()
	{
		return -Screen.width;
	}
	
	
	/// <summary>
	/// Only a normal hide fires onHiddenClbck; a temporary hide ends in HIDDEN_TEMPORALY with no
	/// callback, and isHidden still reports false for it.
	/// </summary>
	protected virtual void	changeLocationOnHide()
	{
		if(currentX > -Screen.width){
			if(Time.deltaTime != 0){
				lastTimeDelta = Time.deltaTime;
			}
			currentX -= lastTimeDelta*showingSpeed;
		}
		
		if(currentX <= -Screen.width){
			currentX= -Screen.width;
			if(currShowState == ShowState.HIDDING){
				currShowState = ShowState.HIDDEN;
				if(onHiddenClbck != null){
					onHiddenClbck();
				}
			} else if(currShowState == ShowState.HIDDING_TEMPORALY){
				currShowState = ShowState.HIDDEN_TEMPORALY;
			}
		}
	}
	
	/// <summary>
	/// The right-side variants use Time.deltaTime directly with no fallback, so they do not move
	/// while time is stopped; updateLocation calls only the left-side methods.
	/// </summary>
	protected virtual void changeLocationOnShowRight()
	{
		if(currentX > 0){
			currentX -= Time.deltaTime*showingSpeed;
		}
		
		if(currentX <= 0){
			currentX= 0;
			currShowState = ShowState.SHOWN;
		}
	}
	
	protected virtual float getInitialXRight()
	{
		return Screen.width;
	}
	
	protected virtual void	changeLocationOnHideRight()
	{
		if(currentX < Screen.width){
			currentX += Time.deltaTime*showingSpeed;
		}
		
		if(currentX >= Screen.width){
			currentX= Screen.width;
			if(currShowState == ShowState.HIDDING){
				currShowState = ShowState.HIDDEN;
			}else if(currShowState == ShowState.HIDDING_TEMPORALY){
				currShowState = ShowState.HIDDEN_TEMPORALY;
			}
		}
	}
	
	public virtual void updateLocation()
	{
		if(currShowState == ShowState.SHOWING){
			//RECALCULATE CURRENT X; 
			changeLocationOnShow();
			update();
		} else if(currShowState == ShowState.HIDDING || currShowState == ShowState.HIDDING_TEMPORALY){
			changeLocationOnHide();
			update();
		}
	}
	
	/// <summary>
	/// Resetting to getInitialX makes each show start off-screen. hide does not reset, so it slides
	/// out from wherever the panel is.
	/// </summary>
	public void show()
	{
		currShowState = ShowState.SHOWING;
		currentX = getInitialX();
	}
	
	public void hide()
	{
		currShowState = ShowState.HIDDING;
	}
	
	public void hideTemporally()
	{
		currShowState = ShowState.HIDDING_TEMPORALY;
	}
	
	public bool isHidden(){
		return currShowState == ShowState.HIDDEN;	
	}
	
	public void render()
	{
		GUI.skin = guiSkin;
		renderInternal();
	}
	
	protected virtual void update()
	{
		//DO SOMETHING IF NEEDED
	}
	
	public abstract void renderInternal();
		
	//INITIALIZE BEFORE EACH SHOWING
	public virtual	void initForShowing()
	{
	}
	
	public void setOnShownCallback(ActionClickHandler handler)
	{
		onShownClbck = handler;
	}
	
	public void setOnHiddenCallback(ActionClickHandler handler)
	{
		onHiddenClbck = handler;
	}
	
	public abstract void addRendererAction(string name, ActionClickHandler handler, bool enabled);
}
