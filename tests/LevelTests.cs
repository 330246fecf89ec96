/*
 * Plays whole levels through the Game script. ToLevel enters a level with a given drink, and Until
 * runs the game until a condition holds and returns the lines logged on the way. The tilt, touch,
 * untouch, tap and press commands imitate the gyro, trigger contacts and input. The tests follow a
 * drink through filling, drinking, sliding out and waiting for a shake, and cover fruit spawned
 * into the glass and its effect on 2D gravity. They also cover the background and menu buttons,
 * and the back action that returns to the main menu once loading is over.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The glass, the fruit, the backgrounds, the menus and the way back.
/// Drinks 0, 1 and 2 are of type regular, soda and beer.</summary>
public class LevelTests : Game
{
	DrinkControlls Drink => LevelManager.Instance.drinkController;

	[Theory]
	[InlineData(0, "fillingDrinkRegular", null)]
	[InlineData(1, "fillingDrinkSoda", "sodaSound")]
	[InlineData(2, "fillingDrinkBeer", "beerSound")]
	public void TheDrinkFillsWithItsSoundThenFizzes(int drink, string filling, string fizz)
	{
		// Filling starts with the level, and canDrink stays false until the drink has risen to at
		// least 640.
		Assert.Contains("sound " + filling, ToLevel(drink));
		Assert.False(Drink.canDrink);

		var lines = Until(() => Drink.canDrink);
		Assert.True(Rect("Drink").anchoredPosition.y >= 640);
		// Regular drinks have no fizz sound: for drink 0 the expected list is "stop
		// fillingDrinkRegular" and "sound ", and the Where drops the second because it ends in a
		// space.
		Assert.Equal(new[] { "stop " + filling, "sound " + fizz }.Where(l => !l.EndsWith(" ")), lines);
	}

	[Fact]
	public void TiltTurnsTheGlassAndKeepsTheDrinkLevel()
	{
		ToLevel(0);
		Play("tilt 0.5", "wait 3");
		// A tilt of 0.5 turns Drink to 45° within half a degree while DrinkImage stays upright.
		// Adding 180 moves that check away from the 0/360 seam, so 359.8 becomes 179.8 and passes.
		Assert.InRange(Rect("Drink").eulerAngles.z, 44.5f, 45.5f);
		Assert.InRange((Rect("DrinkImage").eulerAngles.z + 180) % 360, 179.5f, 180.5f);
	}

	[Theory]
	[InlineData("0.5", 1, 1, "ahhhSound", "stop sodaSound")]
	[InlineData("-0.5", 2, -1, "burpSound", "stop beerSound")]
	[InlineData("0", 0, -1, "ahhhSound", null)]
	public void DrinkingDrainsThenTheDrinkSlidesOutAndTheShakePromptShows(string tilt, int drink, int side, string sound, string fizzStop)
	{
		ToLevel(drink);
		Play("tilt " + tilt);
		Until(() => Drink.canDrink);
		float full = Rect("Drink").anchoredPosition.y;
		// One second of contact with DrinkingCollider lowers the drink by about 400, allowing
		// eight either way.
		Assert.Equal(new[] { "sound drinking" }, Play("touch Drink DrinkingCollider", "wait 1"));
		Assert.InRange(full - Rect("Drink").anchoredPosition.y, 392, 408);

		var lines = Until(() => Rect("Drink").anchoredPosition.x != 0);
		// The drink slides out on the side of the tilt's sign, and an untilted glass sends it
		// left. By the time it first moves sideways it has dropped below -970.
		Assert.Equal(side, System.Math.Sign(Rect("Drink").anchoredPosition.x));
		Assert.True(Rect("Drink").anchoredPosition.y < -970);
		Assert.Contains("stop drinking", lines);

		lines = Until(() => Drink.canShake);
		// For a regular drink fizzStop is null, so lines.Contains(null) is false and the check
		// expects no fizz stop. The drink ends parked upright at (0, -1200) with the shake prompt
		// shown.
		Assert.Equal(fizzStop != null, lines.Contains(fizzStop));
		Assert.Single(lines, l => l.StartsWith("sound " + sound));
		Assert.Contains("anim LevelManager/ShakePrompt Show", lines);
		Assert.Equal(new Vector2(0, -1200), Rect("Drink").anchoredPosition);
		Assert.Equal(0f, Rect("Drink").eulerAngles.z);
	}

	[Fact]
	public void LeavingTheDrinkingColliderStopsTheDrinkingSoundAfterASecond()
	{
		ToLevel(0);
		Until(() => Drink.canDrink);
		Play("touch Drink DrinkingCollider", "wait 0.5");
		// The drinking sound stops one second after the contact ends: not yet after 0.9 s, but by
		// 1.1 s.
		Assert.DoesNotContain("stop drinking", Play("untouch Drink DrinkingCollider", "wait 0.9"));
		Assert.Contains("stop drinking", Play("wait 0.2"));
	}

	[Fact]
	public void AShakeRefillsOnlyAfterAFinishedDrink()
	{
		ToLevel(1);
		Until(() => Drink.canDrink);
		// A full tilt before the drink is finished is ignored, and no prompt is hidden.
		Assert.DoesNotContain("anim LevelManager/ShakePrompt Hide", Play("tilt 1", "wait 0.1", "tilt 0"));

		Play("touch Drink DrinkingCollider");
		Until(() => Drink.canShake);
		// Once canShake is set, a tilt of 0.9 does nothing, while a tilt of 1 hides the prompt and
		// starts refilling. The shake threshold therefore lies between the two.
		Assert.Empty(Play("tilt 0.9", "wait 0.1"));
		var lines = Play("tilt 1", "wait 0.1");
		Assert.Contains("anim LevelManager/ShakePrompt Hide", lines);
		Assert.Contains("sound fillingDrinkSoda", lines);
		Assert.True(Drink.isFilling);
	}

	[Fact]
	public void LeavingBothSideExitsWhileDrinkingCancelsTheDrinkAndWaitsForAShake()
	{
		ToLevel(1);
		Until(() => Drink.canDrink);
		// Both exits must be left. Leaving LeftExit while RightExit is still touched keeps
		// canDrink true, and only the second untouch cancels the drink.
		Play("touch Drink LeftExit", "touch Drink RightExit", "untouch Drink LeftExit");
		Assert.True(Drink.canDrink);
		var lines = Play("untouch Drink RightExit");
		Assert.False(Drink.canDrink);
		Assert.Equal(new Vector2(0, -1200), Rect("Drink").anchoredPosition);
		Assert.Equal(new[] { "stop sodaSound", "anim LevelManager/ShakePrompt Show" }, lines);
		Assert.Contains("sound fillingDrinkSoda", Play("tilt 1", "wait 0.1"));
	}

	/// <summary>
	/// Counts the fruit as the children of the three spawners.
	/// </summary>
	static int Fruits => Enumerable.Range(0, 3).Sum(i => Find("LevelManager/FruitSpawners/Spawner" + i).transform.childCount);

	[Fact]
	public void FruitSpawnsUnderASpawnerUpToTwenty()
	{
		ToLevel(0);
		// Index 1 spawns a Lemon, and every press also asks for interstitial 2 and plays the
		// click.
		var lines = Play("press LevelManager SpawnFruit 1");
		Assert.Equal(new[] { "android ShowInterstitial 2", "sound buttonClick" }, lines);
		Assert.NotNull(Find("Lemon(Clone)"));
		Assert.Equal(1, LevelManager.Instance.currentFruitsInGlass);

		// One press plus nineteen makes twenty fruit. The twenty-first press shows MaxFruitReached
		// ahead of the usual two lines, and the count stays at 20.
		for (int i = 1; i < 20; i++) Play("press LevelManager SpawnFruit 0");
		lines = Play("press LevelManager SpawnFruit 0");
		Assert.Equal(new[] { "anim LevelManager/UI/MaxFruitReached MaxFruitReached", "android ShowInterstitial 2", "sound buttonClick" }, lines);
		Assert.Equal(20, Fruits);
	}

	[Fact]
	public void FruitDropsWithASoundAndLeavesTheGlassOnlyAfterItsGuardTime()
	{
		ToLevel(0);
		Play("press LevelManager SpawnFruit 0");
		// The drop sound plays on entering SoundCollider or BuoyancyEfector but not
		// DrinkingCollider.
		Assert.Contains("sound fruitDropSound", Play("touch Apple(Clone) SoundCollider"));
		Assert.Contains("sound fruitDropSound", Play("touch Apple(Clone) BuoyancyEfector"));
		Assert.DoesNotContain("sound fruitDropSound", Play("touch Apple(Clone) DrinkingCollider"));

		// Leaving DrinkingCollider 2.6 s after the spawn keeps the fruit. Leaving it about 0.1 s
		// later removes it, and the glass count returns to 0.
		Play("wait 2.6", "untouch Apple(Clone) DrinkingCollider", "wait 0.02");
		Assert.NotNull(Find("Apple(Clone)"));
		Play("touch Apple(Clone) DrinkingCollider", "wait 0.1", "untouch Apple(Clone) DrinkingCollider", "wait 0.02");
		Assert.Null(Find("Apple(Clone)"));
		Assert.Equal(0, LevelManager.Instance.currentFruitsInGlass);
	}

	[Fact]
	public void GravityFollowsTheGyroOnlyWithFruitInAndATilt()
	{
		ToLevel(0);
		// With no fruit, gravity stays at the default (0, -9.81) despite the tilt. With fruit in,
		// gravity is 9.81 times the tilt, here (4.905, -7.848), and a tilt of 0.1 gives the
		// default back.
		Play("tilt 0.5 -0.8", "wait 0.02");
		Assert.Equal(new Vector2(0, -9.81f), Physics2D.gravity);
		Play("press LevelManager SpawnFruit 0");
		Assert.Equal(new Vector2(9.81f * 0.5f, 9.81f * -0.8f), Physics2D.gravity);
		Play("tilt 0.1", "wait 0.02");
		Assert.Equal(new Vector2(0, -9.81f), Physics2D.gravity);
	}

	[Fact]
	public void ClearingTheFruitEmptiesTheGlassForNewFruit()
	{
		ToLevel(0);
		for (int i = 0; i < 20; i++) Play("press LevelManager SpawnFruit 2");
		// DestroyAllFruits removes all twenty and resets gravity although the glass is still
		// tilted. It also frees the cap, so the next press spawns without MaxFruitReached.
		Play("tilt 0.5", "press LevelManager DestroyAllFruits");
		Assert.Equal(0, Fruits);
		Assert.Equal(new Vector2(0, -9.81f), Physics2D.gravity);

		Assert.DoesNotContain("anim LevelManager/UI/MaxFruitReached MaxFruitReached", Play("press LevelManager SpawnFruit 2"));
		Assert.Equal(1, Fruits);
	}

	[Fact]
	public void TheFirstBackgroundIsSilentAndAChosenOneClicksWithAnInterstitial()
	{
		// Entering the level sets a Background sprite without a click or interstitial 4. Choosing
		// one later logs the click before the interstitial.
		var lines = ToLevel(0);
		Assert.StartsWith("Background", LevelManager.Instance.backgroundImage.sprite.name);
		Assert.DoesNotContain("sound buttonClick", lines);
		Assert.DoesNotContain("android ShowInterstitial 4", lines);

		Assert.Equal(new[] { "sound buttonClick", "android ShowInterstitial 4" }, Play("press LevelManager SetBackground 2"));
		Assert.Equal("Background2", LevelManager.Instance.backgroundImage.sprite.name);
	}

	[Theory]
	[InlineData("ToggleFruits", "FruitsMenu")]
	[InlineData("ToggleBackgrounds", "BackgroundsMenu")]
	public void MenusShowAndHideInTurn(string toggle, string menu)
	{
		ToLevel(0);
		// Each toggle alternates ShowMenu and HideMenu on its own menu, with a click each time.
		Assert.Equal(new[] { $"anim LevelManager/UI/{menu} ShowMenu", "sound buttonClick" }, Play("press LevelManager " + toggle));
		Assert.Equal(new[] { $"anim LevelManager/UI/{menu} HideMenu", "sound buttonClick" }, Play("press LevelManager " + toggle));
	}

	[Fact]
	public void ATapTogglesTheUIAndAButtonPressDoesNot()
	{
		ToLevel(0);
		// A tap removes LevelManager/UI and a second brings it back; a button press is not taken
		// as a tap.
		Play("tap");
		Assert.Null(Find("LevelManager/UI"));
		Play("tap");
		Assert.NotNull(Find("LevelManager/UI"));
		Play("press LevelManager ToggleFruits");
		Assert.NotNull(Find("LevelManager/UI"));
	}

	[Theory]
	[InlineData("back", 0, new[] { "stop fillingDrinkRegular" })]
	[InlineData("press LevelManager BackToDrinkSelection", 1, new[] { "stop sodaSound", "stop fillingDrinkSoda" })]
	[InlineData("back", 2, new[] { "stop beerSound", "stop fillingDrinkBeer" })]
	public void BackStopsTheDrinkSoundsAndReturnsToTheMenuOnce(string back, int drink, string[] stops)
	{
		ToLevel(drink);
		// A back right after entering is ignored, matching backPressed staying true for the first
		// second after the load as MenuTests shows. After the further wait, back works.
		Assert.DoesNotContain("scene MainMenu", Play(back, "wait 1.1"));
		Play("wait 1");

		var lines = Play(back);
		// The accepted back stops the fizz sound where the drink has one, then the filling sound,
		// then shows the loading animation. A second back in the same second gives nothing, and
		// one second later the menu loads with its music swapped in.
		Assert.Equal(stops.Append("anim LevelManager/LoadingHolder/AnimationHolder ShowLoading"), lines);
		Assert.Empty(Play(back));
		lines = Play("wait 1");
		Assert.Equal(new[] { "scene MainMenu", "anim MainMenuManager/LoadingHolder/AnimationHolder HideLoading", "stop gameplayMusic", "sound mainMenuMusic" }, lines);
		Play("wait 1");
		Assert.Null(Find("MainMenuManager/LoadingHolder"));
	}
}
