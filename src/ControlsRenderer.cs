/*
 * Adds a sensitivity slider below the OptionsRenderer button grid, and enables the steering-method
 * buttons according to the game manager's current method.
 */
using UnityEngine;

public class ControlsRenderer : OptionsRenderer
{
	
	private MenuScript menuScript;
	
	private float sliderHeight = 0.15f;
	
	private float defMargin = 0.01f;
	
	private float sliderWidth;
	
	private GameManagerScript gameManager;
	
	private float sensitivityModifier = 10f;
	
	public ControlsRenderer (GameManagerScript gm, MultiResSkin multiResSkin, string caption, int cols, int rows, float tmarg, float lmarg, float bmarg) : base(multiResSkin, caption, cols, rows, tmarg, lmarg, bmarg)
	{
		this.gameManager = gm;
		
		defMargin *= Screen.height;
		// The grid is rebuilt with sliderHeight added to its bottom margin, which leaves room for
		// the slider box; the box then takes the grid's width.
		buttonsGrid = new ButtonsGrid(cols, rows, marginLeftPercentage, topMarginPercentage + optionsPercentHeight, marginBottomPercentage + sliderHeight);
		sliderWidth = buttonsGrid.getWidth();
	}
	
	/// <summary>
	/// Buttons 1 to 3 are each disabled while their steering method is the active one.
	/// </summary>
	public void updateEnableState(){
		SteeringMethod currMethod = gameManager.getSteeringMethod();
		buttonsGrid.setButtonEnabled(1, !(currMethod == SteeringMethod.ARROWS));
		buttonsGrid.setButtonEnabled(2, !(currMethod == SteeringMethod.STEERING_WHEEL));
		buttonsGrid.setButtonEnabled(3, !(currMethod == SteeringMethod.GSENSOR));
	}
	
	public override void renderInternal(){
		base.renderInternal();
		renderSensitivitySlider();
	}
	
	protected void renderSensitivitySlider(){
		
		// The stored value is multiplied by 10 to fit the slider's 1 to 10 range and divided back
		// afterwards, so stored values run from 0.1 to 1.0; for example, 0.5 shows as 5. The
		// result is written back on every render.
		float currSensitivity = gameManager.getCurrentControlSensitivity();
		currSensitivity *= sensitivityModifier;
		
		Rect boxPos = new Rect(currentX + marginLeftPercentage*Screen.width, (1f-marginBottomPercentage-sliderHeight)*Screen.height - defMargin, sliderWidth, sliderHeight*Screen.height);
		
		GUI.enabled = true;
		GUI.Box(boxPos, "Sensitivity:");
		
		Rect sliderSector = new Rect(boxPos.x + 0.1f*sliderWidth, boxPos.y + boxPos.height/2, 0.8f*boxPos.width, boxPos.height/2);
		currSensitivity = GUI.HorizontalSlider(sliderSector, currSensitivity, 1f, 10f);
		
		currSensitivity /= sensitivityModifier;
		if(currSensitivity != 0){
			gameManager.setCurrentControlSensitivity(currSensitivity);	
		}
	}
}
