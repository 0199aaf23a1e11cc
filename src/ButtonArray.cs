/*
 * ButtonHandled wraps one immediate-mode GUI button (a caption, an enabled flag and a click
 * delegate), and ButtonsGrid keeps a list of them and draws them as equal-sized cells in row-major
 * order. Cell sizes come from the screen size and the margin fractions once, in the constructor.
 * setXOffset moves the whole grid sideways. render calls GUI.Button, so Unity only accepts it
 * during an OnGUI pass.
 */
using UnityEngine;
using System.Collections;

public class ButtonHandled{
	private string caption;
	private ActionClickHandler clickHandler;
	private bool enabled;
	public ButtonHandled(string c, ActionClickHandler ch)
	{
		caption = c;
		clickHandler = ch;
		enabled = true;
	}
	
	public void setEnabled(bool flag)
	{
		enabled = flag;
	}
	
	public void setCaption(string capt)
	{
		caption = capt;
	}
	
	public void render(int xx, int yy, int ww, int hh)
	{
		// Disabled buttons are drawn greyed and ignore clicks; GUI.enabled is set back to true
		// afterwards so later controls are not disabled too.
		GUI.enabled = enabled;
		if(GUI.Button(new Rect(xx, yy, ww, hh), caption)){
			clickHandler();
		}
		GUI.enabled = true;
	}
}

public class ButtonsGrid{
	private int columns;
	private int rows;
	private int padding;
	private float buttonMarginXPercent;
	private float buttonMarginTopPercent;
	private float buttonMarginBottomPercent;
	
	private ArrayList buttons;
	 int  xmargin;
	int ymargin;
	
	int buttonWidth;
	int buttonHeight;
	
	float currentX;
	
	public ButtonsGrid (int cols, int rs, float margXPerc, float margTopPerc, float margBottomPerc)  
	{
		columns = cols;
		rows = rs;
		buttonMarginXPercent = margXPerc;
		buttonMarginTopPercent = margTopPerc;
		buttonMarginBottomPercent = margBottomPerc;
		buttons = new ArrayList();
		
		// Example: Screen.width 1000, margXPerc 0.1 and 4 columns give xmargin 100 and 800 usable
		// pixels, so each button is 200 wide, because padding is 0 here.
		xmargin = (int)(buttonMarginXPercent*Screen.width);
		int availableWidth = Screen.width - 2 * xmargin;
		buttonWidth = (availableWidth - (columns-1)*padding) / columns;
		
		ymargin = (int)(buttonMarginTopPercent * Screen.height);
		int allBottomMargin =  (int)(buttonMarginBottomPercent * Screen.height);
		int availableHeight = Screen.height - ymargin - allBottomMargin;
		// Height follows the same rule: the top and bottom margins are removed, then the rest is
		// split across rows.
		buttonHeight = (availableHeight-(rows-1)*padding)/rows;
	}
	 
	public void addButton(string name, ActionClickHandler handler, bool enabled)
	{
		ButtonHandled bh = new ButtonHandled(name, handler);
		bh.setEnabled(enabled);
		buttons.Add(bh);
	}
	
	public void	 setXOffset(float xx)
	{
		currentX = xx;
	}
	
	public float getWidth()
	{
		return buttonWidth;
	}
	
	public float getButtonHeight()
	{
		return buttonHeight;
	}
	
	/// <summary>
	/// The index is the order in which addButton was called; an index outside the list makes
	/// ArrayList throw.
	/// </summary>
	public void setButtonEnabled(int index, bool en)
	{
		ButtonHandled bh = (ButtonHandled)buttons[index];
		bh.setEnabled(en);
	}
	
	
	public void render()
	{
		int currX = 0;
		int currY = 0;
		int offsetX = buttonWidth + padding;
		int offsetY = buttonHeight + padding;
		// Buttons fill a row left to right and wrap after columns buttons; rows does not cap the
		// count, so extra buttons continue below the computed area.
		for (int i=0; i< buttons.Count; i++){
			ButtonHandled c = (ButtonHandled)buttons[i];
			c.render((int)currentX + xmargin + currX*offsetX, ymargin+currY*offsetY, buttonWidth  , buttonHeight );
			currX++;
			if(currX == columns ){
				currX = 0;
				currY++;
			}
		}
	}
}
