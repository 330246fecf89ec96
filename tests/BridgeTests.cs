/*
 * Drives the game through the script commands of the Game base class and checks the lines each
 * Play call returns. A line starting with "android" is a call that reached the phone's activity,
 * and other lines are log output, sounds, or scene and animation events. The tests cover the
 * fake-loading popup that a pause opens once SetShowFakeLoading has been sent. They also cover how
 * ZenvirixCMS parses answers from the native side and the flags those answers set, the calls it
 * makes outward, and what happens when AndroidJavaClass.currentActivity is null.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The fake loading and the bridge to the phone's native side.</summary>
public class BridgeTests : Game
{
	/// <summary>
	/// These tests read a null from Find as the popup being hidden and a non-null result as shown.
	/// </summary>
	static GameObject Popup => Find("FakeLoading/Popup");

	[Fact]
	public void AfterSetShowFakeLoadingAPauseShowsThePopupForEightSeconds()
	{
		// Without SetShowFakeLoading a pause gives no line and no popup, so the popup only appears
		// after that message.
		Assert.Empty(Play("pause", "resume"));
		Assert.Null(Popup);

		Play("send FakeLoading SetShowFakeLoading");
		// The pause, not the message, opens the popup and logs exactly one call,
		// CMSLoadingStarted.
		Assert.Equal(new[] { "android CMSLoadingStarted" }, Play("pause"));
		Assert.NotNull(Popup);
		// The waits bracket the popup's lifetime: it is still up 7.9 s after resuming, and by 8.1
		// s it is gone and CMSLoadingHidden has been sent.
		Assert.DoesNotContain("android CMSLoadingHidden", Play("resume", "wait 7.9"));
		Assert.NotNull(Popup);
		Assert.Contains("android CMSLoadingHidden", Play("wait 0.2"));
		Assert.Null(Popup);
	}

	[Fact]
	public void SetShowFakeLoadingClosesAShownPopupAtOnce()
	{
		Play("send FakeLoading SetShowFakeLoading", "pause", "wait 4");
		// A second SetShowFakeLoading while the popup is shown closes it at once with a single
		// CMSLoadingHidden. The five-second wait passes the 8 s mark and shows the earlier timer
		// sends no second one.
		Assert.Equal(new[] { "android CMSLoadingHidden" }, Play("send FakeLoading SetShowFakeLoading"));
		Assert.Null(Popup);
		Assert.DoesNotContain("android CMSLoadingHidden", Play("wait 5"));
	}

	[Fact]
	public void AfterEachSceneLoadThePopupSitsInFrontOfTheCamera()
	{
		// The popup's two children start at (0, 0, -9) and the test moves both away. The 4.1 s
		// wait loads the main menu, as MenuTests shows, after which both are back at (0, 0, -9).
		var popup = Find("FakeLoading").transform.GetChild(0);
		Assert.Equal(new Vector3(0, 0, -9), popup.GetChild(0).position);
		popup.GetChild(0).position = popup.GetChild(1).position = new Vector3(3, 4, 5);
		Play("wait 4.1");
		Assert.Equal(new Vector3(0, 0, -9), popup.GetChild(0).position);
		Assert.Equal(new Vector3(0, 0, -9), popup.GetChild(1).position);
	}

	[Theory]
	[InlineData("OnCMSReady true", "CMS je inicijalizovan :)")]
	[InlineData("OnCMSReady false", "Doslo je do greske, CMS jos uvek nije inicijalizovan!")]
	[InlineData("OnCMSReady yes", "GRESKA. Lose prosledjena poruka f-ji OnCMSReady")]
	[InlineData("ShowMessage hello", "showMessage hello")]
	[InlineData("ReturnedValueFromServer v#10#83", "Procitana vrednost sa servera je: v , za optionID: 10 , za fieldID: 83")]
	[InlineData("ReturnedValueFromServer v#10#84", "GRESKA. Lose prosledjena field_ID f-ji ReturnedValueFromServer iz Native dela")]
	[InlineData("ReturnedValueFromServer v#11#83", "GRESKA. Lose prosledjena option_ID f-ji ReturnedValueFromServer iz Native dela")]
	[InlineData("ReturnedValueFromServer v", "IndexOutOfRangeException")]
	[InlineData("BannerStatus Ready", "BANNER READY")]
	[InlineData("BannerStatus NotReady", "BANNER UNAVAILABLE")]
	[InlineData("BannerStatus Gone", "GRESKA. Lose prosledjena poruka f-ji BannerStatus")]
	[InlineData("VideoRewardStatus Started#5", "VIDEO AD STARTED")]
	[InlineData("VideoRewardStatus Ended#5", "VIDEO AD ENDED")]
	[InlineData("VideoRewardStatus Paused#5", "Losa poruka prosledjena VideoADAlert-u za ID: 5")]
	[InlineData("VideoRewardStatus Ready#4", "Lose prosledjen ID 4 VideoADAlert-u")]
	[InlineData("ADstatus Ready#1", "Reklama sa ID: 1 je spremna")]
	[InlineData("ADstatus NotReady#1", "Reklama sa ID: 1 nije spremna")]
	[InlineData("ADstatus Gone#1", "GRESKA. Lose prosledjena poruka f-ji ADstatus")]
	[InlineData("InterstitialStatus Ready#2", "Interstitial sa ID-jem: 2 je dostupan")]
	[InlineData("InterstitialStatus NotReady#2", "Interstitial sa ID-jem: 2 nije dostupan")]
	[InlineData("InterstitialStatus Gone#2", "GRESKA. Lose prosledjena poruka f-ji InterstitialStatus")]
	[InlineData("StickeeStatus Ready#3", "StickeeAd sa ID-jem: 3 je dostupan")]
	[InlineData("StickeeStatus NotReady#3", "StickeeAd sa ID-jem: 3 nije dostupan")]
	[InlineData("StickeeStatus Gone#3", "GRESKA. Lose prosledjena poruka f-ji StickeeStatus")]
	[InlineData("CurrentTime 12:30", "Trenutno vreme na serveru je: 12:30")]
	public void NativeAnswersLogWhatTheirCodeSays(string answer, string log)
	{
		// Each answer has '#' between its parts and logs exactly one line, compared only by its
		// start. ReturnedValueFromServer accepts option 10 with field 83, and VideoRewardStatus
		// accepts only ID 5. A missing part logs an IndexOutOfRangeException line instead of
		// throwing out of Play.
		var lines = Play("send ZenvirixCMS " + answer);
		Assert.Single(lines);
		Assert.StartsWith(log, lines[0]);
	}

	[Fact]
	public void NativeAnswersSetTheirFlags()
	{
		Play("send ZenvirixCMS OnCMSReady true", "send ZenvirixCMS BannerStatus Ready", "send ZenvirixCMS FakeLoadingStatus Ready");
		Assert.True(ZenvirixCMS.CMSinitialized);
		Assert.True(ZenvirixCMS.bannerReady);
		Assert.True(ZenvirixCMS.Instance.fakeLoadingReady);
		// OnCMSReady false clears the flag that true set.
		Play("send ZenvirixCMS OnCMSReady false");
		Assert.False(ZenvirixCMS.CMSinitialized);

		// SetStartInterstitialAvailability turns the flag on for any non-zero ID and stores that
		// ID. A 0 turns the flag off but leaves START_INTERSTITIAL_ID at 7, and a non-number logs
		// one FormatException line.
		Play("send ZenvirixCMS SetStartInterstitialAvailability 7");
		Assert.True(ZenvirixCMS.startInterstitialReady);
		Play("send ZenvirixCMS SetStartInterstitialAvailability 0");
		Assert.False(ZenvirixCMS.startInterstitialReady);
		Assert.Equal(7, ZenvirixCMS.START_INTERSTITIAL_ID);
		Assert.StartsWith("FormatException", Play("send ZenvirixCMS SetStartInterstitialAvailability soon").Single());
	}

	[Theory]
	[InlineData("IsBannerAvailable 1", "android IsBannerAvailable 1")]
	[InlineData("ShowBanner 1", "android ShowBanner 1")]
	[InlineData("HideBanner", "android HideBanner")]
	[InlineData("IsInterstitialAvailable 2", "android IsInterstitialAvailable 2")]
	[InlineData("ShowInterstitial 2", "android ShowInterstitial 2")]
	[InlineData("ShowStartInterstitial 7", "android ShowStartInterstitial 7")]
	[InlineData("ShowExitInterstitial 6", "android ShowExitInterstitial 6")]
	[InlineData("IsVideoRewardAvailable 5", "android IsVideoRewardAvailable 5")]
	[InlineData("ShowVideoReward 5", "android ShowVideoReward 5")]
	[InlineData("GetCurrentTimeFromServer", "android GetCurrentTimeFromServer")]
	[InlineData("IsADreadyForActionForID 3", "android IsADreadyForActionForID 3")]
	[InlineData("ShowChartboostAd", "android ShowChartboostAd")]
	[InlineData("CMSLoadingStarted", "android CMSLoadingStarted")]
	[InlineData("CMSLoadingHidden", "android CMSLoadingHidden")]
	[InlineData("StartInterstitialBeforeSplashFinished", "android StartInterstitialBeforeSplashFinished")]
	public void EachCallReachesThePhonesActivityByName(string call, string received)
	{
		// Every call is logged as exactly one line: the activity method name followed by its
		// arguments.
		Assert.Equal(new[] { received }, Play("send ZenvirixCMS " + call));
	}

	[Fact]
	public void CallsWithSeveralArgumentsReachTheActivity()
	{
		// GetValueFromServerByButton sent before both IDs are set logs the error line instead of a
		// call. After SetOptionIDByButton and SetFieldIDByButton it calls getValueFromServer with
		// both.
		Assert.Equal(new[] { "Error Contacting Android!" }, Play("send ZenvirixCMS GetValueFromServerByButton"));
		Assert.Equal(new[] { "android getValueFromServer 10 83" },
			Play("send ZenvirixCMS SetOptionIDByButton 10", "send ZenvirixCMS SetFieldIDByButton 83", "send ZenvirixCMS GetValueFromServerByButton"));
		ZenvirixCMS.Instance.GetValueFromServer(11, 84);
		ZenvirixCMS.Instance.FlurryEvent("Level", "id", "3");
		// Play with no commands returns the lines from direct calls made since the last Play. Here
		// that is both IDs as separate arguments and FlurryEvent's three strings joined with '#'.
		Assert.Equal(new[] { "android getValueFromServer 11 84", "android FlurryEvent Level#id#3" }, Play());
	}

	[Theory]
	[InlineData("IsInterstitialAvailable 2", "IsInterstitialAvailable:   2")]
	[InlineData("ShowInterstitial 2", "ShowInterstitial:   2")]
	[InlineData("ShowStartInterstitial 7", "ShowStartInterstitial:   7")]
	[InlineData("ShowExitInterstitial 6", "quit", "Error Contacting Android!")]
	[InlineData("ShowBanner 1", "Error Contacting Android!")]
	public void OffAPhoneEachCallTakesItsCatchBranch(string call, params string[] lines)
	{
		// With no current activity every call falls into its catch branch. The interstitial calls
		// log their name, a colon, three spaces and the ID. ShowExitInterstitial quits before
		// logging the error, and ShowBanner logs only the error.
		AndroidJavaClass.currentActivity = null;
		Assert.Equal(lines, Play("send ZenvirixCMS " + call));
	}

	[Fact]
	public void OffAPhoneTheRewardVideoUnlocksTheDrinkAtOnce()
	{
		// Here selecting a locked drink logs the error instead of asking for reward 5. Yet after a
		// Ready status, PlayVideoClicked unlocks the drink directly, with no Reward#5 as MenuTests
		// needs.
		AndroidJavaClass.currentActivity = null;
		Play("wait 4.1");
		int drink = Unlocked(false);
		Assert.Equal(new[] { "Error Contacting Android!" }, Play($"press Drinks/Drink{drink}/Button SelectDrink"));
		Play("send ZenvirixCMS VideoRewardStatus Ready#5", "press MainMenuManager PlayVideoClicked");
		Assert.True(GlobalVariables.Instance.drinkLocks[drink]);
		Assert.Null(Find($"Drinks/Drink{drink}/Button/Lock"));

		// FlurryEvent without an activity produces no line at all, unlike the other calls, which
		// log the error.
		ZenvirixCMS.Instance.FlurryEvent("Level", "id", "3");
		Assert.Empty(Play());
	}

	[Fact]
	public void DisableLogSilencesTheLog()
	{
		// After DisableLog, a ShowMessage answer that would log one line logs nothing.
		Play("send ZenvirixCMS DisableLog");
		Assert.Empty(Play("send ZenvirixCMS ShowMessage hello"));
	}
}
