/*
 * Draws a texture scaled by a fixed factor at a fixed position, shifted by a horizontal offset.
 * checkClicked tests a point against that same rectangle and runs the handler on a hit. A disabled
 * image is neither drawn nor clickable.
 */
using UnityEngine;

public class ClickableImage  {
	private Texture gtexture;
	private float scale;
	private float posx;
	private float posy;
	
	private int posxint;
	private int posyint;
	
	private int destW;
	private int destH;
	
	private ActionClickHandler handler;
	
	private bool enabled;
	
	float offsetx;
	public ClickableImage(Texture texture, float scale, int posx, int posy, ActionClickHandler handler, bool enabled)
	{
		this.gtexture = texture;
		this.scale = scale;
		
		posxint = posx;
		posyint = posy;
		
		destW = (int)(scale * texture.width);
		destH = (int)(scale * texture.height);
		
		this.handler = handler;
		this.enabled =enabled;
	}
	
	/// <summary>
	/// The image starts disabled with no handler, so call setHandler before setEnabled(true), or a
	/// hit in checkClicked calls a null delegate.
	/// </summary>
	public ClickableImage(Texture texture, float scale, int posx, int posy) : this(texture, scale, posx, posy, null, false)
	{
	}
	
	public void	setXOffset(float xx)
	{
		offsetx = xx;
	}
	
	public void render()
    {
		if(enabled){
            // draw
			GUI.DrawTexture(new Rect(offsetx+posxint, posyint,destW, destH), gtexture, ScaleMode.ScaleToFit);
		}
    }
	
	public void setHandler(ActionClickHandler handler)
	{
		this.handler = handler;
	}
		
	public void setEnabled(bool enabled)
	{
		this.enabled = enabled;
	}
	
	/// <summary>
	/// Bounds are inclusive: with posx 10, destW 50 and offset 0, any cx from 10 to 60 counts as a
	/// hit.
	/// </summary>
	public bool checkClicked(float cx, float cy)
	{
		// check if clicked
		if(enabled &&cx >= offsetx+posxint && cx <= offsetx+posxint+destW && cy>=posyint && cy <= posyint + destH ) {
			handler();
			return true;
		}
		return false;
	}
}
