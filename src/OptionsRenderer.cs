/*
 * Draws a screen with a caption row and a ButtonsGrid of cols × rows buttons under it, with every
 * position a fraction of screen size. The constructor turns these fractions into pixels once.
 * renderInternal passes currentX to the grid so the caption and buttons slide together.
 */
using UnityEngine;

public class OptionsRenderer : GUIRendererObject {
	
	protected float topMarginPercentage = 0.25f;
	protected float marginLeftPercentage = 0.125f;
	protected float marginBottomPercentage = 0.03f;
	// percentage of screen height for the title caption
	protected float optionsPercentHeight = 0.125f;
	
	// buttons grid
	protected ButtonsGrid buttonsGrid;
	
	protected string titleCaption;
	protected int labelHeight;
	protected int topLabelCapt;
	
	public OptionsRenderer(MultiResSkin multiResSkin, string caption, int cols, int rows, float tmarg, float lmarg, float bmarg ) 
		: base (multiResSkin) {
		
		topMarginPercentage = tmarg;
		marginLeftPercentage = lmarg;
		marginBottomPercentage = bmarg;
		titleCaption =caption;
		
		// Initialize menu locations
		topLabelCapt = (int)(topMarginPercentage * Screen.height);
		
		labelHeight = (int) ( optionsPercentHeight * Screen.height); 
		// buttons grid starts below the title caption
		buttonsGrid = new ButtonsGrid(
			cols,rows,
			marginLeftPercentage, topMarginPercentage + optionsPercentHeight, marginBottomPercentage);
			
	}
	
	#region implemented abstract members of GUIRendererObject

	override public void renderInternal ()
	{
		renderTitleCaption();
		buttonsGrid.setXOffset(currentX);
		buttonsGrid.render();
	}
	
	private void renderTitleCaption () {
		GUI.skin = guiSkin;	
		GUI.Label(new Rect(currentX,topLabelCapt,Screen.width,labelHeight),titleCaption);
	}
	
	override public void addRendererAction(string name, ActionClickHandler handler, bool enabled) {
		// Buttons fill the grid in the order they are added.
		buttonsGrid.addButton(name,handler,enabled);
	}
	
	#endregion

}
