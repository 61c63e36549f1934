/*
 * Drives the menu from a fresh start: splash timing, mute kept in PlayerPrefs, link buttons, level
 * selection with stars and locks, the unlock screen, back and Escape, and the licence check.
 * Nuevo(PlayerPrefs.path) restarts the game on the same prefs file, which is how a test checks
 * that a setting survives a restart. A plain Nuevo takes a new temp file instead.
 */
using System;
using UnityEngine;
using Xunit;
using static Juego;

public class MenuTests
{
	[Fact]
	public void SplashScreensGiveWayAfterThreeSecondsEachOrAtAClick()
	{
		Nuevo();
		Play("wait 2.8");
		Assert.False(Shows("playbg"));
		Play("wait 0.2");
		// At 3 seconds the menu appears under the welcome screen, which leaves 3 seconds later.
		Assert.True(Shows("playbg") && Shows("welcome"));
		Play("wait 2.9");
		Assert.True(Shows("welcome"));
		Play("wait 0.2");
		Assert.True(Shows("playbg") && !Shows("welcome"));

		Nuevo();
		// Each click skips one screen, so two clicks reach the bare menu.
		Play("click 100 100", "click 100 100", "wait 0.1");
		Assert.True(Shows("playbg") && !Shows("welcome"));
	}

	[Fact]
	public void SoundButtonMutesAndTheChoiceHoldsAtTheNextStartAndInLevels()
	{
		Menu();
		// Pressing unmute pauses the AudioListener and swaps the button; the choice carries into a
		// restart and a level, where no sound is recorded.
		Play("press unmute", "wait 0.1");
		Assert.True(AudioListener.pause);
		Assert.True(Shows("mute"));

		Nuevo(PlayerPrefs.path);
		Assert.True(AudioListener.pause);
		MainMenu.currentLevel = 2;
		MainMenu.loadLevel();
		Play("wait 0.1", "click 640 360", "wait 1");
		Assert.True(AudioListener.pause);
		Assert.Empty(Host.sounds);

		Nuevo(PlayerPrefs.path);
		Play("wait 7", "press mute", "wait 0.1");
		Assert.False(AudioListener.pause);
		Assert.Equal(1, PlayerPrefs.GetInt("GameAudio", 0));
	}

	[Fact]
	public void LinkButtonsOpenTheirAddressesOnlyOnTheMenu()
	{
		Nuevo();
		// At 3.5 seconds the first press only closes the welcome screen; links are recorded only
		// from presses on the menu itself.
		Play("wait 3.5", "press facebook", "wait 0.1");
		Assert.Empty(Host.urls);
		Assert.False(Shows("welcome"));

		Play("press facebook", "press twitter", "press plus", "press buy_full");
		Assert.Equal(new[] { "http://www.facebook.com/gamepublisher?ref=game-TrainCrisisChristmas", "http://twitter.com/gamepublisher?ref=game-TrainCrisisChristmas",
			"https://plus.google.com/+gamepublisher", "https://play.google.com/store/apps/details?id=com.gamepublisher.traincrisis" }, Host.urls);
	}

	[Fact]
	public void LevelSelectionShowsNumbersAndStarsAndBlocksALevelAfterAnUnfinishedOne()
	{
		Nuevo();
		// Level 1 stored as 3 draws numbers 1 and 2 but hides 3, because level 2 is unfinished.
		PlayerPrefs.SetInt("LevelComplete_0_1", 3);
		Play("wait 7", "press playbg", "wait 1.1");
		Assert.True(Shows("1") && Shows("2") && !Shows("3"));
		Assert.Equal(2 + 3, Host.drawn.FindAll(d => d.texture == "star").Count);

		Host.sounds.Clear();
		// A blocked level only plays the error sound, and the scene stays Menu.
		Play("press levelblockbg", "wait 1.1");
		Assert.Equal(new[] { "error" }, Host.sounds);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelBelowItsStarThresholdShowsTheStarsItNeedsAndAnAlert()
	{
		Nuevo();
		// Three levels stored as 1 are finished with no stars, which leaves level 4 below its
		// threshold of 3 stars.
		for (int i = 1; i <= 3; i++) PlayerPrefs.SetInt("LevelComplete_0_" + i, 1);
		Play("wait 7", "press playbg", "wait 1.1");
		Assert.True(Shows("3 stars needed"));
		Play("press levelblockbg_grey", "wait 0.1");
		Assert.True(Shows(Text("NOT_ENOUGH_STARS", "stars", "3")));
		Play("press next", "wait 1.1");
		Assert.False(Shows(Text("NOT_ENOUGH_STARS", "stars", "3")));
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void PlayableLevelFadesOutAndLoadsLevelOneThroughItsIntro()
	{
		Seleccion();
		// The scene changes between 0.9 and 1.1 seconds after the press, and level one goes
		// through its intro scene.
		Play("press levelbg", "wait 0.9");
		Assert.Equal("Menu", Application.loadedLevelName);
		Play("wait 0.2");
		Assert.Equal("Levels01/intro", Application.loadedLevelName);

		Nuevo();
		PlayerPrefs.SetInt("LevelComplete_0_1", 4);
		Play("wait 7", "press playbg", "wait 1.1", "press levelbg 2", "wait 1.1");
		Assert.Equal("Levels01/02", Application.loadedLevelName);
		Assert.Equal(2, MainMenu.currentLevel);
	}

	[Fact]
	public void UnlockScreenGetsNothingFromTheStoreOrTheRefusedPromoCodes()
	{
		Seleccion();
		// Promo code: too short asks to fill the code, typed text is shown in capitals, and a
		// refused code leaves isUnlocked false.
		Play("press levelblockbg 3", "wait 0.1");
		Assert.True(Shows(Text("unlock_to_continue")));
		Play("press unlock_era", "wait 0.1");
		Assert.False(LevelSelection.isUnlocked);
		Play("type abc", "press play", "wait 0.1");
		Assert.True(Shows(Text("fill_the_code")));
		Play("type abcdefgh", "wait 0.1");
		Assert.True(Shows("ABCDEF"));
		Play("press play", "wait 0.1");
		Assert.True(Shows(Text("wrong_code")));
		Assert.False(LevelSelection.isUnlocked);
		Play("press back", "wait 1");
		Assert.True(Shows("levelbg") && !Shows(Text("unlock_to_continue")));
	}

	[Fact]
	public void StoreAnsweringPaidForATestUnlocksEveryLevel()
	{
		Nuevo();
		PlayerPrefs.SetInt("LevelComplete_0_1", 4);
		PlayerPrefs.SetInt("LevelComplete_0_2", 2);
		Play("wait 7", "press playbg", "wait 1.1", "press levelblockbg 2", "wait 0.1");
		// storePaysForTest makes the store report a payment; stored 4 and 2 give 3 + 1 = 4 stars
		// in YOU_HAVE_STARS.
		InAppPayments.storePaysForTest = true;
		Play("press unlock_era", "wait 1");
		Assert.True(LevelSelection.isUnlocked);
		Assert.True(Shows(Text("YOU_HAVE_STARS", "stars", "4")));
		Play("press levelblockbg 2", "wait 0.1");
		Assert.False(Shows(Text("unlock_to_continue")));
	}

	[Fact]
	public void BackLeadsToTheMenuAndTheAndroidBackKeyAsksBeforeLeaving()
	{
		Seleccion();
		// Escape on level selection goes back to the menu within 0.6 seconds.
		Play("key Escape", "wait 0.6");
		Assert.True(Shows("playbg") && !Shows("levelbg"));

		Play("press playbg", "wait 1.1", "press back", "wait 1.1");
		Assert.True(Shows("playbg") && !Shows("levelbg"));
		// On the menu, Escape asks LEAVE_GAME; no cancels, and play confirms by setting Host.quit.
		Play("key Escape", "wait 0.1");
		Assert.True(Shows(Text("LEAVE_GAME")));
		Play("press no", "wait 0.1");
		Assert.False(Host.quit || Shows(Text("LEAVE_GAME")));
		Play("key Escape", "press play", "wait 0.1");
		Assert.True(Host.quit);
	}

	[Fact]
	public void GenuineCheckNotesTheDateThenAsksThePlatformTwentyDaysOn()
	{
		Nuevo();
		// The first check stores LastLicenseCheck and passes; a stored time 21 days old makes it
		// return false and keeps the old time.
		Assert.True(MainMenu.checkGenuineVersionAndroid());
		Assert.NotEqual("", PlayerPrefs.GetString("LastLicenseCheck", ""));
		Assert.True(MainMenu.checkGenuineVersionAndroid());

		string old = "" + DateTime.Now.AddDays(-21).ToFileTime();
		PlayerPrefs.SetString("LastLicenseCheck", old);
		Assert.False(MainMenu.checkGenuineVersionAndroid());
		Assert.Equal(old, PlayerPrefs.GetString("LastLicenseCheck", ""));
	}
}
