/*
 * Checks the splash screen and the drink menu through the Game script. This covers the progress
 * bar and the start interstitial before the menu loads, and the lock shown on each of the 27
 * drinks from GlobalVariables.drinkLocks, where true means open. It also covers loading a level
 * with an open drink, and either unlocking a locked one with a reward video or getting the
 * not-available popup.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;

/// <summary>The splash and the drink menu.</summary>
public class MenuTests : Game
{
	[Theory]
	[InlineData("7", true)]
	[InlineData("0", false)]
	public void SplashFillsTheBarShowsTheReadyStartInterstitialThenLoadsTheMenu(string startInterstitial, bool shown)
	{
		Play("send ZenvirixCMS SetStartInterstitialAvailability " + startInterstitial, "wait 2");
		// At 2 s the bar is about half full, and the menu loads between 3.9 s and 4.1 s.
		Assert.InRange(Find("LoadScript/ProgressBar").GetComponent<Image>().fillAmount, 0.45f, 0.55f);
		Assert.DoesNotContain("scene MainMenu", Play("wait 1.9"));

		var lines = Play("wait 0.2");
		// The start interstitial with ID 7 is shown only when the availability sent was non-zero.
		// The android lines are then filtered out so the scene and music order can be checked
		// alone.
		Assert.Equal(shown, lines.Contains("android ShowStartInterstitial 7"));
		Assert.Equal(new[] { "scene MainMenu", "sound mainMenuMusic" }, lines.Where(l => !l.StartsWith("android")));
		// Nine of the 27 drinks start open.
		Assert.Equal(9, GlobalVariables.Instance.drinkLocks.Count(open => open));
	}

	[Fact]
	public void MenuShowsTheLockOnExactlyTheLockedDrinks()
	{
		Play("wait 4.1");
		for (int i = 0; i < 27; i++)
		{
			// A Lock child and drinkLocked both appear exactly where drinkLocks is false, 18
			// drinks in all.
			Assert.Equal(!GlobalVariables.Instance.drinkLocks[i], Find($"Drinks/Drink{i}/Button/Lock") != null);
			Assert.Equal(!GlobalVariables.Instance.drinkLocks[i], Find($"Drinks/Drink{i}/Button").GetComponent<DrinkMenu>().drinkLocked);
		}
		Assert.Equal(18, Enumerable.Range(0, 27).Count(i => Find($"Drinks/Drink{i}/Button/Lock") != null));
	}

	[Fact]
	public void ChoosingAnUnlockedDrinkLoadsLevelWithThatDrink()
	{
		Play("wait 4.1");
		int drink = Unlocked(true);

		var lines = Play($"press Drinks/Drink{drink}/Button SelectDrink");
		// An open drink plays its sound and shows the loading animation with that drink's sprite;
		// the level loads between 0.9 s and 1.1 s later.
		Assert.Equal(new[] { "sound drinkSelected", "anim MainMenuManager/LoadingHolder/AnimationHolder ShowLoading" }, lines);
		Assert.Equal("Drink" + drink, Find("MainMenuManager/LoadingHolder/AnimationHolder/DrinkImage").GetComponent<Image>().sprite.name);
		Assert.DoesNotContain("scene Level", Play("wait 0.9"));

		lines = Play("wait 0.2");
		Assert.Contains("scene Level", lines);
		Assert.Contains("stop mainMenuMusic", lines);
		Assert.Contains("sound gameplayMusic", lines);
		Assert.Contains("anim LevelManager/LoadingHolder/AnimationHolder HideLoading", lines);
		Assert.Equal("Drink" + drink, LevelManager.Instance.drinkImage.sprite.name);
		// The drink type is drink % 3. Drink 4, for example, keeps only Foam1 and has Bubbles,
		// while a regular drink such as 3 keeps Foam0 and has no Bubbles.
		for (int foam = 0; foam < 3; foam++) Assert.Equal(foam == drink % 3, Find("LevelManager/Glass/Foam" + foam) != null);
		Assert.Equal(drink % 3 > 0, Find("Bubbles") != null);
		// backPressed is true while the loading is shown and false once the holder is gone a
		// second later.
		Assert.True(LevelManager.Instance.backPressed);

		Play("wait 1");
		Assert.Null(Find("LevelManager/LoadingHolder"));
		Assert.False(LevelManager.Instance.backPressed);
	}

	[Fact]
	public void LockedDrinkUnlocksWithARewardVideo()
	{
		Play("wait 4.1");
		int drink = Unlocked(false);
		var button = $"Drinks/Drink{drink}/Button";

		// A locked drink first asks whether reward 5 is available. The Ready answer shows the
		// reward popup, and playing it requests the video.
		Assert.Equal(new[] { "android IsVideoRewardAvailable 5" }, Play($"press {button} SelectDrink"));
		Assert.Contains("anim MainMenuManager/VideoRewardPopup/Popup ShowPopup", Play("send ZenvirixCMS VideoRewardStatus Ready#5"));
		Assert.NotNull(Find("MainMenuManager/VideoRewardPopup"));
		Assert.Equal(new[] { "android ShowVideoReward 5" }, Play("press MainMenuManager PlayVideoClicked"));

		// Reward#5 hides the popup, removes the lock and marks the drink open in drinkLocks. The
		// popup object disappears between 0.7 s and 0.8 s later, and the drink then loads a level.
		Assert.Equal(new[] { "anim MainMenuManager/VideoRewardPopup/Popup HidePopup" }, Play("send ZenvirixCMS VideoRewardStatus Reward#5"));
		Assert.Null(Find(button + "/Lock"));
		Assert.False(Find(button).GetComponent<DrinkMenu>().drinkLocked);
		Assert.True(GlobalVariables.Instance.drinkLocks[drink]);
		Play("wait 0.7");
		Assert.NotNull(Find("MainMenuManager/VideoRewardPopup"));
		Play("wait 0.1");
		Assert.Null(Find("MainMenuManager/VideoRewardPopup"));

		Assert.Contains("scene Level", Play($"press {button} SelectDrink", "wait 1.1"));
	}

	[Fact]
	public void LockedDrinkWithNoVideoShowsTheNotAvailablePopupThatCloses()
	{
		Play("wait 4.1");
		int drink = Unlocked(false);

		Play($"press Drinks/Drink{drink}/Button SelectDrink");
		// A NotReady answer shows the not-available popup and never the reward one. Closing it
		// hides it within 0.8 s, and the drink stays locked.
		Assert.Contains("anim MainMenuManager/VideoNotAvailablePopup/Popup ShowPopup", Play("send ZenvirixCMS VideoRewardStatus NotReady#5"));
		Assert.Null(Find("MainMenuManager/VideoRewardPopup"));
		Assert.Equal(new[] { "anim MainMenuManager/VideoNotAvailablePopup/Popup HidePopup" }, Play("press MainMenuManager CloseVideoNotAvailablePopup", "wait 0.8"));
		Assert.Null(Find("MainMenuManager/VideoNotAvailablePopup"));
		Assert.NotNull(Find($"Drinks/Drink{drink}/Button/Lock"));
	}

	[Fact]
	public void BackInTheMenuShowsTheExitInterstitial()
	{
		Play("wait 4.1");
		// Back in the menu only shows the exit interstitial with ID 6.
		Assert.Equal(new[] { "android ShowExitInterstitial 6" }, Play("back"));
	}
}
