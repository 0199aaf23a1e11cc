/*
 * Draws a centred box with a message and a single confirm button that calls the handler set
 * through addRendererAction.
 */
using UnityEngine;

public class IntroInfo : GUIRendererObject
{
	protected float buttonLocY;
	protected float boxHeight;
	protected float labelHeight;
	
	protected GUISkin currentSkin;
	
	protected float topMargin = 0.24f;
	protected string message;
	protected float widthPerc = 0.8f;
	
	protected float defMargin = 3f;
	protected string buttonLabel;
	protected ActionClickHandler handlerOnConfirm;
	protected float buttonWidthPerc = 0.5f;
	protected float buttonHeight;
	
	protected float buttonHeightPerc = 0.12f;
	
	protected float marginBot = 0.03f;
	
	protected float buttonsRows = 1f;
	
	
	public IntroInfo(MultiResSkin multiResS, string mes) : base(multiResS)
	{
		// Subclasses can override getButtonsRowsNumber to reserve more button rows, each taking
		// buttonHeight + defMargin from the label. On a 600 high screen boxHeight is 456,
		// buttonHeight 72 and labelHeight 456 - 75 = 381, and the button sits at 600 - 18 - 72 =
		// 510.
		buttonsRows = this.getButtonsRowsNumber();
		currentSkin = multiResS.getGUISkinForScreenWidth(Screen.width);
		buttonHeight = buttonHeightPerc*Screen.height;
		
		boxHeight = (1 - topMargin)*Screen.height;
		labelHeight = boxHeight - buttonsRows*(buttonHeight + defMargin);
		
		this.message = mes;		
		
		buttonLocY = Screen.height - marginBot*Screen.height - buttonHeight;
	}
	
	public IntroInfo(MultiResSkin multiResS, string mes, string label, ActionClickHandler handler) : this(multiResS, mes) 
	{
		this.addRendererAction(label, handler, true);
	}
	
	protected virtual float getButtonsRowsNumber(){
		return 1f;
	}

	
	public override void renderInternal ()
	{
		GUI.Box(new Rect(currentX + (Screen.width - widthPerc*Screen.width)/2, topMargin*Screen.height, widthPerc*Screen.width, boxHeight), string.Empty);
		GUI.Label(new Rect(currentX + (Screen.width - widthPerc*Screen.width)/2, topMargin*Screen.height, widthPerc*Screen.width, labelHeight), message);
		
		// The handler is invoked without a null check, so one must be set through
		// addRendererAction before the button can be clicked.
		if(GUI.Button(new Rect(currentX + (Screen.width - buttonWidthPerc*Screen.width)/2, buttonLocY, buttonWidthPerc*Screen.width, buttonHeight), buttonLabel)){
			this.handlerOnConfirm();
		}
		
	}

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Each call replaces the single button's label and handler; the enabled flag is not used.
	/// </summary>
	public override void addRendererAction (string name, ActionClickHandler handler, bool enabled)
	{
		this.buttonLabel = name;
		this.handlerOnConfirm = handler;
	}
}
