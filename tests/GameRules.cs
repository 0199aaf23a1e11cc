/*
 * Checks the menu and map rules on games built from a prepared save: location locks, kept race
 * prizes, resale offers, the save strings, shop and garage paging, the controls screen and the
 * race dot maps. Save callbacks write money, owned cars, owned parts, the current car and, when
 * given, the control. Prize values read 1 for gold, 2 for silver and 3 for bronze, as the cup
 * names in JobTests bear out.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules the menus and the map rest on: medals, locks, resale, the save string, paging, controls and the dot maps.</summary>
public class GameRules
{
	/// <summary>
	/// The given values are saved as TRACK_PRIZE0, TRACK_PRIZE1 and so on, and the medals are
	/// recounted so that lock checks see them.
	/// </summary>
	static GameManagerScript WithMedals(params int[] prizeTypes)
	{
		new Play(save: () => { for (int i = 0; i < prizeTypes.Length; i++) PlayerPrefs.SetInt("TRACK_PRIZE" + i, prizeTypes[i]); });
		Play.Manager.updatePrizesCounter();
		return Play.Manager;
	}

	[Fact]
	public void LocationsOpenWhenMedalsCoverTheRequirementWithBetterMedalsStandingInForWorse()
	{
		Assert.True(WithMedals(1, 1, 1, 2).isLocationLocked(0, 1, 2, 1));
		Assert.False(WithMedals(2, 2).isLocationLocked(0, 1, 0, 0));
		Assert.False(WithMedals(1).isLocationLocked(0, 1, 1, 0));
		Assert.True(WithMedals(2, 2).isLocationLocked(0, 0, 1, 1));
		Assert.False(WithMedals(2).isLocationLocked(0, 0, 1, 1));
		Assert.True(WithMedals().isLocationLocked(0, 0, 0, 0));
	}

	[Fact]
	public void ARacePrizeIsKeptOnlyWhenBetterAndZeroClearsIt()
	{
		GameManagerScript manager = WithMedals();
		// Lower nonzero values are better: 2 is stored, 3 is refused, and 1 replaces it and then
		// counts as one gold; 0 clears the track.
		manager.storeRacePrize(4, 2);
		manager.storeRacePrize(4, 3);
		Assert.Equal(2, manager.loadRacePrize(4));
		manager.storeRacePrize(4, 1);
		Assert.Equal(new[] { 1, 0, 0 }, manager.calculateCurrentPrizes());
		manager.storeRacePrize(4, 0);
		Assert.Equal(0, manager.loadRacePrize(4));
	}

	[Fact]
	public void AMapLocationWonAsASingleRaceStaysLocked()
	{
		// With TRACK_PRIZE2 set, HEAD TO HEAD shows the already-won message and a Locked marker,
		// while TIME RACE, also won, has no marker.
		Play play = new Play(save: () => { Save.Write(0, "1/-1/-1/-1", "", 1); PlayerPrefs.SetInt("TRACK_PRIZE0", 1); PlayerPrefs.SetInt("TRACK_PRIZE2", 1); }).Start();
		play.Click("GO");
		play.Click("HEAD TO HEAD");
		Assert.True(Play.Shows("YOU HAVE ALREADY WON THE CUP HERE"));
		Assert.NotNull(GameObject.Find("HEAD TO HEAD").transform.Find("Locked(Clone)"));
		Assert.Null(GameObject.Find("TIME RACE").transform.Find("Locked(Clone)"));
	}

	[Fact]
	public void TheResaleOfferIsThreeQuartersOfThePriceShiftedByRandomAndCutToFives()
	{
		GameManagerScript manager = WithMedals();
		CarItem car = manager.carsPrefabs[2].GetComponent<CarItem>();
		for (int seed = 0; seed < 20; seed++)
		{
			Host.Seed(seed);
			// Re-seeding replays the same Random.value, so exact is the unrounded offer of 75% of
			// the price ±10%: with a price of 500 and a value of 0.81 it is 406, and the offer is
			// cut down to 405.
			float exact = 0.75f * car.price + (UnityEngine.Random.value - 0.5f) * 0.2f * car.price;
			Host.Seed(seed);
			float offer = manager.getPotentialPrize(car);
			Assert.Equal(0, offer % 5);
			Assert.InRange(exact - offer, 0, 4.999f);
		}
	}

	[Fact]
	public void TheSaveStringListsCarsWithTheirPartsAndLoadsPastEmptyPieces()
	{
		// Empty pieces before, between and after the semicolons are skipped on load, and
		// persistState writes the two cars and three parts back without them.
		Play play = new Play(save: () => Save.Write(0, ";1/10/-1/12;;2/-1/11/-1;", "10;;11;12;", 2)).Start();
		GameManagerScript manager = Play.Manager;
		Assert.Equal(2, manager.getPlayerCarsNumber());
		RaldaraCar first = manager.getPlayerCarById(1).GetComponent<RaldaraCar>();
		// Car 1 carries engine 10, so 50 + 15 = 65; with the only engine part mounted, the engine
		// list comes back empty.
		Assert.Equal(65, first.topSpeed);
		Assert.Equal("ROOF GUN", first.getWeaponItem().itemName);
		Assert.Empty(manager.getPlayerPartsBySubcategory(PartSubcategory.ENGINE, true).Cast<object>());
		manager.persistState();
		Assert.Equal("1/10/-1/12;2/-1/11/-1", PlayerPrefs.GetString("OWNED_CARS"));
		Assert.Equal("10;11;12", PlayerPrefs.GetString("OWNED_PARTS"));
	}

	static string Page() => Host.DrawList.First(e => e.Kind == "Label" && e.Text.Contains("/") && e.Text.Length <= 5).Text;

	[Fact]
	public void ShopPagesWrapAroundAndDropWhenABuyLeavesAnEvenCount()
	{
		Play play = new Play(save: () => Save.Write(5000, "", "", -1)).Start();
		play.Click("SHOP");
		Assert.Equal("1/2", Page());
		play.Click(">");
		Assert.Equal("2/2", Page());
		Assert.True(Play.Shows("RALLY BEAST"));
		Assert.False(Play.Shows("CITY HATCH"));
		play.Click(">");
		Assert.Equal("1/2", Page());
		play.Click("<");
		Assert.Equal("2/2", Page());
		// The shop shows two cars a page, so three cars make pages 1/2 and 2/2, and buying the one
		// alone on page 2 leaves two cars on one page.
		play.Click("BUY");
		Assert.Equal("1/1", Page());
		Assert.True(Play.Shows("CITY HATCH") && Play.Shows("SPORT COUPE"));
		play.Click("PARTS");
		Assert.Equal("1/1", Page());
		Assert.True(Play.Shows("TURBO ENGINE") && Play.Shows("GRIP WHEELS"));
	}

	[Fact]
	public void GaragePagesHoldTwoCarsAndTheLastPageTheRest()
	{
		Play play = new Play(save: () => Save.Write(0, "1/-1/-1/-1;2/-1/-1/-1;3/-1/-1/-1", "", 1)).Start();
		play.Click("CARS");
		Assert.Equal("1/2", Page());
		Assert.False(Play.Shows("RALLY BEAST"));
		play.Click("<");
		Assert.Equal("2/2", Page());
		Assert.True(Play.Shows("RALLY BEAST"));
		Assert.False(Play.Shows("SPORT COUPE"));
		play.Click("<");
		Assert.True(Play.Shows("SPORT COUPE"));
	}

	[Fact]
	public void ControlsShowTheSensitivityOnATenStepScaleAndDisableTheCurrentMethod()
	{
		Play play = new Play(save: () => { Save.Write(0, "", "", -1, 2); PlayerPrefs.SetFloat("SENSITIVITY2", 0.3f); }).Start();
		play.Click("OPTIONS");
		play.Click("CONTROLS");
		// The slider shows tenths, so 0.3 reads 3; tapping its left edge stores the lowest value,
		// 0.1, and ARROWS then shows 5.
		Assert.Equal("3", Host.DrawList.First(e => e.Kind == "Slider").Text);
		Assert.Equal(new[] { true, true, false }, new[] { "ARROWS", "STEERING WHEEL", "G-SENSOR" }.Select(t => Play.Control(t).Enabled).ToArray());
		DrawEntry slider = Host.DrawList.First(e => e.Kind == "Slider");
		Host.Tap(new Vector2(slider.Rect.x, slider.Rect.center.y));
		play.Click("ARROWS");
		Assert.Equal(0.1f, PlayerPrefs.GetFloat("SENSITIVITY2"), 3);
		Assert.Equal("5", Host.DrawList.First(e => e.Kind == "Slider").Text);
	}

	[Fact]
	public void AMainMenuButtonAnswersATapWhereItIsDrawnWhileTheMenuSlidesIn()
	{
		new Play(save: () => Save.Write(0, "1/-1/-1/-1", "", 1));
		Host.Tap(Session.Find("OK let's start the game!").Value);
		DrawEntry go = null;
		// Polls up to 60 frames until GO is drawn with x strictly between 0 and 240, then taps its
		// centre there.
		for (int i = 0; i < 60 && (go == null || go.Rect.x >= 240 || go.Rect.x <= 0); i++)
		{
			Host.RunFrames(1);
			go = Host.DrawList.FirstOrDefault(e => e.Text == "GO");
		}
		Host.Tap(go.Rect.center);
		Host.RunSeconds(1);
		Assert.NotNull(GameObject.Find("MapCamera"));
	}

	[Fact]
	public void APressOnTheMapsBottomBarPansWithoutOpeningALocationBehindIt()
	{
		Play play = new Play(save: () => Save.Write(0, "1/-1/-1/-1", "", 1)).Start();
		play.Click("GO");
		// Places the TIME RACE location under the RIGHT button, where a press 4 pixels below the
		// button's top edge would also land.
		GameObject.Find("TIME RACE").transform.position = new Vector3(31, 0, -14.5f);
		float x = GameObject.Find("MapCamera").transform.position.x;
		Rect right = Play.Control("RIGHT").Rect;
		new Session(System.IO.TextWriter.Null).Hold(new Vector2(right.center.x, right.y + 4), 0.5f);
		Assert.False(Play.Shows("START THIS RACE!"));
		Assert.True(GameObject.Find("MapCamera").transform.position.x > x);
	}

	/// <summary>White pixels on the race's dot map: four for each dot.</summary>
	static int WhitePixels()
	{
		CollectableMap map = GameObject.Find("Map").GetComponent<CollectableMap>();
		Texture2D texture = (Texture2D)typeof(CollectableMap).GetField("tempTexture", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map);
		return texture.GetPixels32().Count(c => c.a == 255);
	}

	[Fact]
	public void DotMapsShowTheActiveCheckpointAndTheItemsLeft()
	{
		Play play = Play.Racing("OPPONENTS RACE");
		Assert.Equal(4, WhitePixels());
		play = Play.Racing("COLLECTING");
		// One dot, the active checkpoint, gives 4 pixels; the collecting race starts with six
		// dots, 24 pixels, and at most two dots remain after its end.
		Assert.Equal(24, WhitePixels());
		play.DriveToEnd();
		Assert.InRange(WhitePixels(), 0, 8);
	}
}
