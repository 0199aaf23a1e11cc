/*
 * Draws a pager inside a rectangle as a "<" button, a "current/total" label and a ">" button. The
 * buttons step the page with wrap-around, and the listener is told about every change. setX moves
 * the control sideways.
 */
using UnityEngine;

public class PagingControl  {
	private int currentPage;
	private int allPages;
	
	//Rect
	private Rect area;
	
	private int switchWidth;
	private int numberWidth;
	
	private int	 numberHeight;
	private int numberTopMargin;
	
	private MultiResSkin multiSkin;
	private GUISkin currentSkin;
	
	private PagingListener pageChangeListener;
	
	public PagingControl(int allPages, Rect area, MultiResSkin multiSkin)
	{
		this.allPages = allPages;
		currentPage = 0;
		this.area = area;
		//calculate widths and height
		switchWidth = (int)(area.width / (centerWidthAsp+2));
		numberWidth = (int)(centerWidthAsp * switchWidth);
		// The label is 1/1.2 of the area height and centered vertically by numberTopMargin.
		numberHeight = (int)(area.height / buttonsHeightAsp);
		numberTopMargin = (int)((area.height - numberHeight)/2);
		this.multiSkin = multiSkin;
		this.currentSkin = multiSkin.getGUISkinForScreenWidth(Screen.width);
	}
	
	public void setPageChangeListener(PagingListener p)
	{
		this.pageChangeListener = p;	
	}
	
	private float centerWidthAsp = 1.5f;
	private float	 buttonsHeightAsp = 1.2f;
	 
	public void  setX(float xx)
	{
		area.x = xx;
	}
	
   	public void	 render()
	{
        // renredovat
		GUI.skin = currentSkin;
 		//START
		 
		int currX = (int)area.x;
		// left button
		if(GUI.Button (new Rect(currX, area.y, switchWidth, area.height), "<"))
		{
			changePage(currentPage-1);
		}
		currX += switchWidth;
		// Pages are stored from 0, so the label adds 1, for example "1/5".
		GUI.Label(new Rect(currX, area.y+numberTopMargin, numberWidth, numberHeight), ""+(1+currentPage)+"/"+allPages); 
		currX+=numberWidth;
		if(GUI.Button (new Rect( currX, area.y, switchWidth, area.height), ">"))
		{
			changePage(currentPage+1);
		}
	}
	
	/// <summary>
	/// Changing the count always goes back to the first page and notifies the listener.
	/// </summary>
	public void setPagesNumber(int num)
	{
		allPages = num;
		changePage(0);
	}
	
	
	/// <summary>
	/// Out-of-range pages wrap: with 5 pages, -1 becomes 4 and 5 becomes 0. The listener is called
	/// even when the page does not change.
	/// </summary>
	private void changePage(int pnum)
	{
		currentPage = pnum;
		if(currentPage < 0) {
			currentPage = allPages-1;
		}
		if(currentPage >= allPages) {
			currentPage = 0;
		}
		if(pageChangeListener != null) {
			pageChangeListener.onPageChanged(currentPage, allPages);
		}
	}
}
