/*
 * Draws a corner minimap that maps world X/Z positions between two marker transforms into a screen
 * rectangle. Collectables are baked into a texture as small white squares, and the player car is
 * drawn as a rotated icon. Awake must run before initMapPoints, because it converts the fractional
 * layout fields to pixels and reads the world bounds that scaleToGUI needs. initMapPoints gathers
 * the collectables and builds the texture, and refreshPoints rebuilds it. Update tracks the car,
 * and OnGUI draws the box, the texture and the car.
 */
using UnityEngine;
using System.Collections;

public class CollectableMap : MonoBehaviour {

	/// <summary>
	/// Layout fields start as screen fractions and are multiplied to pixels once in Awake; for
	/// example, 0.8 on a 1000 pixel wide screen becomes 800.
	/// </summary>
	public float xGuiLocPercentage= 0.8f;
	public float yGuiLocPercentage= 0.8f;
	public float wPercentage= 0.2f;
	public float hPercentage= 0.2f;

	public Transform minPositionPoint;
	public Transform maxPositionPoint;

	private Vector3 minLocation;
	private Vector3 maxLocation;

	public CollectableContainer collectableEngine;
	private GameObject playerCar;
	private Vector3 playerPos= Vector2.zero;
	private ArrayList collectableObjects;
	private Rect[] objectsToRender;

	private float areaWidth,areaHeight;
	/// <summary>
	/// Icon size as a fraction of screen height, turned into pixels in Awake, where
	/// pointHeightPercHalf is recomputed from it and replaces its initial value.
	/// </summary>
	private float pointHeightPerc= 0.02f;
	private float pointHeightPercHalf= 0.02f;
	private float defMargin= 0.03f;



	public GUITexture collectablePointTexture;
	public Texture carPointTexture;

	private Rect mapRect;
	private int ind;

	
	
	private GUISkin currentSkin;
	public MultiResSkin multiSkin;

	private Rect playerPosRect;
	private float angle;

	private Texture2D tempTexture;
	private Color32[] colorArray;


	void Awake() {
		hPercentage*= Screen.height;
		wPercentage*= Screen.width;

		xGuiLocPercentage*= Screen.width;
		yGuiLocPercentage*= Screen.height;

		pointHeightPerc*= Screen.height;

		pointHeightPercHalf= pointHeightPerc / 2.0f;

		minLocation= minPositionPoint.position;
		maxLocation= maxPositionPoint.position;

		// World extent along X and Z; scaleToGUI divides by these, so the two marker transforms
		// must differ in both X and Z.
		areaWidth= maxLocation.x - minLocation.x;
		areaHeight= maxLocation.z - minLocation.z;

		defMargin*= Screen.height;
		currentSkin= multiSkin.getGUISkinForScreenWidth(Screen.width);
	}

	public void initMapPoints() {
		Debug.Log("Initiating MAP POINTS");

		// The car may not exist yet; Update keeps searching by tag until it finds it.
		this.playerCar= GameObject.FindWithTag("Player");
		if (this.playerCar != null) {
			Debug.Log("Player car found");
			Debug.Log(playerCar.transform.position);
		}

		this.collectableObjects= new ArrayList();
		for (int lc= 0; lc < this.collectableEngine.collectablesArray.Length; lc++) {
			Collectable cCollectable= collectableEngine.collectablesArray[lc].GetComponentInChildren<Collectable>();
			this.collectableObjects.Add(cCollectable);
		}

		// Each rect holds a collectable's point relative to the map's top-left corner, in the same
		// order as collectableObjects; prepareTexture pairs them by index.
		this.objectsToRender= new Rect[this.collectableObjects.Count];
		for (int lc= 0; lc < this.collectableObjects.Count; lc++) {
			Vector2 cCollectablePos= scaleToGUI(((Collectable)this.collectableObjects[lc]).transform.position);
			this.objectsToRender[lc]= new Rect(cCollectablePos.x - xGuiLocPercentage,
			                                   cCollectablePos.y - yGuiLocPercentage,
			                                   this.pointHeightPerc / 2.0f,
			                                   this.pointHeightPerc / 2.0f);
		}
		this.mapRect= new Rect(xGuiLocPercentage,yGuiLocPercentage,wPercentage,hPercentage);

		this.prepareTexture();

	}

	/// <summary>
	/// Maps world X to screen X and world Z to screen Y inside the map rect less the margin,
	/// flipping Z so that larger Z is higher on screen. With map 200x100 at 800,400 and margin 15,
	/// min X gives 815, max X 985, min Z 485 and max Z 415.
	/// </summary>
	private Vector2 scaleToGUI(Vector3 pos) {
		Vector2 ret= new Vector2(
			this.xGuiLocPercentage + this.defMargin + (pos.x - this.minLocation.x) / this.areaWidth * (this.wPercentage - 2.0f * this.defMargin),
			this.yGuiLocPercentage + this.hPercentage - (pos.z - this.minLocation.z) / this.areaHeight * (this.hPercentage - 2.0f * this.defMargin) - this.defMargin
		);

		return ret;
	}
	
	// Update is called once per frame
	void Update () {
		if (this.playerCar == null) {
			this.playerCar= GameObject.FindWithTag("Player");
		}

		if (this.playerCar != null) {
			playerPos= scaleToGUI(playerCar.transform.position);
			this.playerPosRect= new Rect(playerPos.x - this.pointHeightPercHalf,
			                             playerPos.y - this.pointHeightPercHalf,
			                             this.pointHeightPerc,this.pointHeightPerc);
			this.angle= playerCar.transform.rotation.eulerAngles.y;
		}


	}

	void OnGUI() {
		GUI.skin= this.currentSkin;
		GUI.Box(this.mapRect, string.Empty);

		if (this.objectsToRender != null) {
			this.renderCollectablesMap();
		}

		if (this.playerCar != null) {
			this.renderPlayerCar();
		}

	}


	/// <summary>
	/// Creates the texture once, in whole map pixels, with a cleared template. Each call copies
	/// that template, so inactive collectables disappear, then paints a 2x2 white block for each
	/// active one.
	/// </summary>
	private void prepareTexture() {
		int cWidth= (int)this.wPercentage;
		int cHeight= (int)this.hPercentage;

		if (tempTexture == null) {
			Debug.Log("Clearing texture of size " + cWidth + " " + cHeight);
			this.tempTexture= new Texture2D(cWidth,cHeight,TextureFormat.ARGB32,false);
			this.colorArray= new Color32[cWidth*cHeight];
			for (int lc=0;lc< this.colorArray.Length;lc++) {
				this.colorArray[lc]= Color.clear;
			}
		}

		Color32[] cTempColorArray= new Color32[this.colorArray.Length];
		System.Array.Copy(this.colorArray,cTempColorArray,this.colorArray.Length);

		Debug.Log("(((((( rnedering" + this.objectsToRender.Length);

		for (this.ind=0;this.ind<this.objectsToRender.Length;this.ind++){
			Collectable cCollectable= (Collectable)this.collectableObjects[this.ind];
			if (cCollectable.isObjectActive()) {
				// Texture rows count from the bottom while GUI Y grows downward, so the row is
				// flipped: with map height 100, a point at y 30 lands in row 70.
				int cTextureIndex= (cHeight - (int)this.objectsToRender[this.ind].y) * cWidth
							+ (int)this.objectsToRender[this.ind].x;
				int cTextureIndexPlusOne= cTextureIndex + 1;
				int cTextureIndexPlusOnePlusRow= cTextureIndexPlusOne + cWidth;
				int cTextureIndexPlusRow= cTextureIndex + cWidth;
				
				cTempColorArray[cTextureIndex]= Color.white;
				cTempColorArray[cTextureIndexPlusOne]= Color.white;
				cTempColorArray[cTextureIndexPlusOnePlusRow]= Color.white;
				cTempColorArray[cTextureIndexPlusRow]= Color.white;
			}

		}

		tempTexture.SetPixels32(cTempColorArray);
		tempTexture.Apply();
	}

	public void refreshPoints() {
		this.prepareTexture();
	}

	private void renderScaledPoints() {
		if (this.tempTexture != null) {
			GUI.DrawTexture(this.mapRect,this.tempTexture);
		}
		
	}

	private void renderPlayerCar() {
		// Rotates the GUI matrix around the car's screen point by its yaw, then undoes the
		// rotation so later GUI calls are not rotated.
		GUIUtility.RotateAroundPivot(angle,playerPos);
		GUI.DrawTexture(this.playerPosRect,this.carPointTexture);
		GUIUtility.RotateAroundPivot(-angle,playerPos);
	}


	private void renderCollectablesMap() {
		this.renderScaledPoints();
	}
}
