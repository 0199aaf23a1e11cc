/*
 * Shows the map cup in gold, silver or bronze by swapping this object's renderer material and
 * enabling the renderer; hidePrizeCup disables the renderer.
 */
using UnityEngine;


public class RaldaraMapPrizeCup : MonoBehaviour
{
	public Material goldPrizeMaterial;
	public Material silverPrizeMaterial;
	public Material bronzePrizeMaterial;
	
	private void Awake ()
	{
	}
	
	private void Start ()
	{
	}
	
	private void Update ()
	{
	}
	
	public void hidePrizeCup(){
		renderer.enabled = false;
	}
	
	public void showGoldPrize(){
		renderer.material = goldPrizeMaterial;
		showPrizeCup();
	}
	
	public void showSilverPrize(){
		renderer.material = silverPrizeMaterial;
		showPrizeCup();
	}
	
	
	public void showBronzePrize(){
		renderer.material = bronzePrizeMaterial;
		showPrizeCup();
	}
	/// <summary>
	/// The shared final step of each show method, run after the material is set.
	/// </summary>
	private void showPrizeCup(){
		renderer.enabled = true;
	}
	
}
