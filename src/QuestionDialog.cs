/*
 * A yes/no dialog built on IntroInfo. It draws a box with the message and two equal buttons
 * beneath it, and calls the matching delegate when one is clicked. Button captions default to YES
 * and NO, and the second constructor can replace them.
 */
using UnityEngine;

public class QuestionDialog : IntroInfo {
	
	private ActionClickHandler onYes;
	private ActionClickHandler onNo;
	
	protected string yesStr = "YES";
	protected string noStr  = "NO";
	
	public QuestionDialog ( ActionClickHandler onYesH, ActionClickHandler onNoH, MultiResSkin mSki, string mess) : base(mSki, mess)
	{
		onYes = onYesH;
		onNo = onNoH;
		// defMargin is 2% of screen height and sets the gaps on both sides of and between the
		// buttons.
		defMargin = 0.02f*Screen.height;
	}
	
	public QuestionDialog (string yess, string nos, ActionClickHandler onYesH, ActionClickHandler onNoH, MultiResSkin mSki, string mess) : this(onYesH, onNoH, mSki, mess)
	{
		yesStr = yess;
		noStr = nos;
	}
	
	
	public override void renderInternal()
	{
		// Centers the box horizontally and adds currentX so it slides with the panel.
		float startX = currentX + (Screen.width - widthPerc*Screen.width)/2;
		// Two buttons share the box width minus three gaps (left, middle and right): width 800 and
		// margin 20 give (800-60)/2 = 370 each.
		float buttonWidth = (widthPerc*Screen.width - 3* defMargin)/2;
		
		
		GUI.Box(new Rect(startX, topMargin*Screen.height, widthPerc*Screen.width, boxHeight), string.Empty);		
		GUI.Label(new Rect(startX, topMargin*Screen.height, widthPerc*Screen.width, labelHeight), message);
	
	   	//YES BUTTON			
		if(GUI.Button (new Rect (startX+defMargin, buttonLocY, buttonWidth, buttonHeight), yesStr)) {
			onYes();
		} 
	
		// NO button
		if(GUI.Button (new Rect (startX+buttonWidth+2*defMargin, buttonLocY, buttonWidth, buttonHeight), noStr)) {
			onNo();
		} 
	}
	
	

	
	/// <summary>
	/// Adding actions does nothing, because the dialog has only its two fixed buttons.
	/// </summary>
	public override void addRendererAction(string name, ActionClickHandler handler, bool enabled) {

	}
	
	
}
