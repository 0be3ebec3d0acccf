/*
 * Drives the game with command scripts through Game.Run, which returns the printed screen dumps,
 * and checks the menu screens by searching that text. Boot waits out the start; Run, Boost and
 * Video are built on it and spliced together, with Substring dropping the Boot prefix once the
 * game is already up. A test that needs a particular saved state makes a save with Game.NewSave,
 * boots once so the game writes it, and changes it with Game.Prepare before the next run.
 * Game.Saved or PlayerPrefs.json then show what was kept. Output holding several dumps of one
 * screen is split on that screen's header, so each dump can be checked on its own.
 */
using System;
using System.IO;
using Xunit;

// Menu screens: level switch, tank research, catalogues, riders, boost, options.
public class MenuTests
{
	/// <summary>
	/// 300 frames let the game reach the menu before the first press.
	/// </summary>
	const string Boot = "frames 300;";
	/// <summary>
	/// Play on the menu, then Play on the tutorial screen, starts a story run.
	/// </summary>
	const string Run = Boot + "press MenuScreen.OnButton_Play;frames 60;press TutorialScreen.OnButton_Play;";
	/// <summary>
	/// Accepting the rewarded ad on the boost screen activates the boost; the 30 frames let its
	/// dialog appear.
	/// </summary>
	const string Boost = Boot + "press MenuScreen.OnButton_ShowBoostModeScreen;frames 60;press BoostModeScreen.OnButton_ShowRewardedAd;frames 30;";
	/// <summary>
	/// Content page 0 of the options screen holds the video settings pressed in the options test.
	/// </summary>
	const string Video = "press OptionsScreen.Show;frames 30;press OptionsScreen.ChangeContent 0;frames 30;";

	[Fact]
	public void LevelSwitchShowsLockedAndComingSoonLevelsAndWrapsAroundUnderARunOnGround()
	{
		// The menu tank drives on between the switches (a tile chain restarted far behind the camera once lost its last tile).
		string output = Game.Run(Boot + "press MenuScreen.OnButton_LevelNext;wait 7;screen;press MenuScreen.OnButton_LevelNext;wait 3;screen;"
			+ "press MenuScreen.OnButton_LevelNext;wait 3;screen;" + Run.Substring(Boot.Length) + "wait 1;screen");
		// Splitting on the menu header leaves the text before the first dump in shown[0], so
		// shown[1] to shown[3] are the three switches in order: locked, coming soon, then wrapped
		// back to the first level.
		string[] shown = output.Split("[MenuScreen]\n");
		Assert.DoesNotContain("Exception", output);
		// The pattern takes exactly one nonzero digit before the line end, so the run must have
		// started and driven 1 to 9 after a second.
		Assert.Matches(@"\[HUDScreen\] distanceCounter: [1-9]\n", output);

		Assert.Contains("LevelNameText: Toxic Swamp", shown[1]);
		Assert.Contains("LevelLockedParent: LOCKED - finish the Industrial Zone to unlock", shown[1]);
		Assert.Contains("LevelNameText: Frozen Tundra", shown[2]);
		Assert.Contains("LevelComingSoonParent: COMING SOON", shown[2]);
		Assert.DoesNotContain("LevelLockedParent", shown[2]);
		Assert.Contains("LevelNameText: Industrial Zone", shown[3]);
		// No "Parent:" line means no locked, coming-soon or unlocking overlay shows for the
		// playable first level.
		Assert.DoesNotContain("Parent:", shown[3]);
	}

	[Fact]
	public void ARecentlyUnlockedLevelPlaysItsUnlockSequenceBecomesUnlockedAndStaysTheLastPlayed()
	{
		string save = Game.NewSave();
		// This first boot writes the save file that Prepare then changes.
		Game.Run(Boot, save);
		Game.Prepare(save, data => data.LevelUnlockStates[Level.Swamp] = UnlockState.RecentlyUnlocked);

		// Dumps at the start and 5 seconds later catch both the unlocking overlay and the notifier
		// before Continue dismisses it.
		string output = Game.Run(Boot + "screen;wait 5;screen;press NotifierScreen.ButtonContinue;frames 60", save);
		Assert.Contains("[MenuScreen] LevelNameText: Toxic Swamp", output);
		Assert.Contains("[MenuScreen] LevelUnlockingParent: NEW AREA UNLOCKED!", output);
		Assert.Contains("[NotifierScreen] infoTextReplacer: New area unlocked!", output);

		// On the next start the level shows as plainly unlocked, with no overlay, and is still the
		// one the menu opens on.
		output = Game.Run(Boot + "screen", save);
		Assert.Contains("[MenuScreen] LevelNameText: Toxic Swamp", output);
		Assert.DoesNotContain("Parent:", output);
	}

	[Fact]
	public void TankResearchShowsTiersAndCardsByIntelAndChangesPages()
	{
		// The Achievements button opens the tank progress screen; from the second page two
		// PreviousPage presses reach the page the checks expect with VersionText 4.0, so paging
		// back past the first page wraps to the last.
		string output = Game.Run(Boot + "press MenuScreen.OnButton_Achievements;frames 60;screen;press TankProgressScreen.NextPage;frames 30;screen;"
			+ "press TankProgressScreen.PreviousPage;press TankProgressScreen.PreviousPage;frames 30;screen;press TankProjectSelector.Select;frames 30;screen");

		// The first page lists its cards in order, each with the intel progress, the name and a
		// research or locked state.
		Assert.Contains("[tankProgressPage] VersionText: 1.0\n[tankProgressPage] ProgressText: 0/6\n[tankProgressPage] NameText: Force Field\n"
			+ "[tankProgressPage] ProgressParent: Research in progress\n[tankProgressPage] NameText: Double Jump\n[tankProgressPage] LockedParent: Locked", output);
		Assert.Contains("[TankProgressScreen] LevelNameLabel: 级别 1\n[TankProgressScreen] StatusResearchingParent: Research in progress\n"
			+ "[TankProgressScreen] LevelNameLabel: 级别 2\n[TankProgressScreen] StatusLockedParent: Locked", output);
		string[] shown = output.Split("[TankProgressScreen]\n");
		// Pages after the first are instantiated, hence the "(Clone)" suffix in their dump names.
		Assert.Contains("VersionText: 2.0\n[tankProgressPage(Clone)] ProgressText: 0/7\n[tankProgressPage(Clone)] NameText: Balloons", shown[2]);
		Assert.Contains("[tankProgressPage(Clone)] NameText: Force Field 2\n", shown[2]);
		Assert.Contains("VersionText: 4.0", shown[3]);
		Assert.Contains("VersionText: 1.0", shown[4]);
	}

	[Fact]
	public void CataloguesListLockedPowerupsWithDetailsAndOnlySeenEnemies()
	{
		string save = Game.NewSave();
		// On a fresh save Mass Effect is still in research; selecting LASER shows its detail card
		// by name.
		string output = Game.Run(Boot + "press PowerupsScreen.Show;frames 60;screen;press PowerupsScreen.SelectEntry LASER;screen", save);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("[PowerupsScreen] NameText: Mass Effect\n[PowerupsScreen] LevelText: Research in progress", output);
		Assert.Contains("[PowerupsScreen] nameText: Force Field\n[PowerupsScreen] descText: A shield that takes two hits.", output);
		Assert.Contains("[PowerupsScreen] nameText: Laser", output);

		// A 30-second story run on the same save records the mini tank as seen.
		Game.Run("seed 1;" + Run + "wait 30", save);   // seed 1: the first enemy is a mini tank
		output = Game.Run(Boot + "press TankpediaScreen.Show;frames 60;press TankpediaScreen.SelectEntry MINI_TANK;screen;press TankpediaScreen.SelectEntry MEGAHOG;screen", save);
		Assert.Contains("[InfoPages0] nameText: Mini Tank\n[InfoPages0] descText: Small and fast. Easy to stomp.", output);
		// An enemy not yet seen, such as MEGAHOG here, is listed with an unknown name.
		Assert.Contains("[InfoPages1] nameText: [ UNKNOWN ]", output);
	}

	[Fact]
	public void RidersPreviewSelectTheUnlockedOneAndBuyingALockedOneFailsAtTheStore()
	{
		string save = Game.NewSave();
		// press reaches only what sits on a screen: the player data's unlock is not a button.
		string output = Game.Run(Boot + "press PlayerData.UnlockRider PANDA;press CustomizationScreen.Show;frames 60;press SkinInfoPage.OnButton_Press;screen;press CustomizationScreen.PreviewTankRider PANDA;frames 5;screen;"
			+ "press SkinInfoPage.OnButton_Press;frames 30;screen", save);

		Assert.Contains("[CustomizationScreen] selectedContainer: Selected", output);
		Assert.Contains("[CustomizationScreen] NameText: Commander\n[CustomizationScreen] DescriptionText: Selected\n[CustomizationScreen] NameText: Panda\n[CustomizationScreen] DescriptionText: Locked", output);
		// A locked rider's preview shows its price and an Unlock button instead of Select.
		Assert.Contains("[CustomizationScreen] priceText: 500\n[CustomizationScreen] unlockContainer: Unlock\n[CustomizationScreen] nameText: Panda", output);
		// The purchase went no further than the store, so the saved count for PANDA stays 0.
		Assert.Equal(0, Game.Saved(save).UnlockedRiders[TankRider.Type.PANDA]);
		Assert.EndsWith("AndroidJava: org.roid.sharp.ILBridge.exit()", output.Trim());
	}

	[Fact]
	public void ABoughtRiderStaysUnlockedAcrossStarts()
	{
		string save = Game.NewSave();
		Game.Run(Boot, save);
		// A count of 1 for PANDA stands for a save that holds the bought rider.
		Game.Prepare(save, data => data.UnlockedRiders[TankRider.Type.PANDA] = 1);

		string output = Game.Run(Boot + "press CustomizationScreen.Show;frames 60;press CustomizationScreen.PreviewTankRider PANDA;frames 5;screen", save);
		// Once unlocked, the preview offers Select instead of a price.
		Assert.Contains("[CustomizationScreen] selectContainer: Select\n[CustomizationScreen] nameText: Panda", output);
		Assert.Contains("[CustomizationScreen] NameText: Panda\n[CustomizationScreen] NameText: Coming Soon", output);
	}

	[Fact]
	public void RewardedBoostIsSavedShowsItsCooldownAndThePurchaseFailsUnpaid()
	{
		string save = Game.NewSave();
		string output = Game.Run(Boost + "screen", save);
		Assert.Contains("[BoostModeScreen] BoostAlreadyActiveState: Boost is active. Next boost later.\n[BoostModeScreen] BoostModeActivatedDialog: Boost activated!", output);
		Assert.Contains("[BoostModeScreen] ActivatedTimeTextReplacer: Your tank is boosted for 15 minutes", output);

		// The second start on the same save still shows the boost as active, so it was saved;
		// UnlockNow then fails because nothing was paid.
		output = Game.Run(Boot + "press MenuScreen.OnButton_ShowBoostModeScreen;frames 60;screen;press BoostModeScreen.OnButton_UnlockNow;frames 60;screen", save);
		Assert.Contains("[BoostModeScreen] BoostAlreadyActiveState", output);
		Assert.Contains("boostmode not paid", output);
		Assert.Contains("[ProcessingScreen] HeaderReplacer: Error\n[ProcessingScreen] FooterReplacer: Something went wrong. Please try again later.", output);
	}

	[Fact]
	public void OptionsToggleAndCycleSettingsOpenLinksAndKeepThemAfterARestart()
	{
		string save = Game.NewSave();
		// Each quality button is pressed once, cycling its setting; the sliders take 0 to 100 and
		// are stored as fractions, 40 as 0.4 and 20 as 0.2.
		string output = Game.Run(Boot + Video + "press OptionsScreen.OnButton_TutorialToggle;press VideoOptionsContent.OnButton_VisualQuality;press VideoOptionsContent.OnButton_PostProcessQuality;"
			+ "press VideoOptionsContent.OnButton_BackgroundQuality;press VideoOptionsContent.OnButton_FilmEffect;press OptionsScreen.OnSlider_EffectsVolume 40;"
			+ "press OptionsScreen.OnSlider_AmbientVolume 20;screen;press OptionsScreen.OnButton_RateApp;press NotifierScreen.RateNow;press OptionsScreen.Hide;frames 30", save);
		Assert.Contains("OpenURL: http://games.example/restricted/tos/terms.html", output);
		Assert.Contains("OpenURL: market://details?id=com.example.tankgame", output);
		string settings = File.ReadAllText(Path.Combine(save, "PlayerPrefs.json"));
		Assert.Contains("SFXVolume\\u0022:0.4,\\u0022AmbientVolume\\u0022:0.2,", settings);
		Assert.Contains("[Camera] 1920x1080, PostProcessProfileHigh, film effect on, background Industrial_layer0_lq", output);

		// A restart on the same save reloads the settings from the prefs, so the toggles and the
		// camera keep them.
		output = Game.Run(Boot + Video + "screen", save);
		Assert.Contains("[OptionsScreen] TutorialsOnOffReplacer: OFF", output);
		Assert.Contains("[Camera] 1920x1080, PostProcessProfileHigh, film effect on, background Industrial_layer0_lq", output);
		Assert.Contains("backgroundText: LOW\n[GenericContentScreen(Clone)] postProcessText: HIGH\n[GenericContentScreen(Clone)] filmEffectText: ON\n"
			+ "[GenericContentScreen(Clone)] visualQualityText: HIGH", output);
	}

	[Fact]
	public void ResetProgressStartsAFreshSaveAndGoesBackToTheMenu()
	{
		string save = Game.NewSave();
		// HideDialog closes the boost dialog first, so the options presses reach their screen.
		string output = Game.Run(Boost + "press BoostModeScreen.HideDialog;frames 30;press OptionsScreen.Show;frames 30;press OptionsScreen.OnButton_ResetProgress;frames 60;"
			+ "screen;press MenuScreen.OnButton_ShowBoostModeScreen;frames 60;screen", save);

		// Only the text after the back-to-menu log line is checked, so the dumps from before the
		// reset, which show the active boost, cannot match.
		string after = output.Substring(output.IndexOf("GameManager BackToMenu", StringComparison.Ordinal));
		Assert.Contains("[MenuScreen] LevelNameText: Industrial Zone", after);
		// After the reset the boost screen shows the activation timer again instead of the active
		// state.
		Assert.Contains("[BoostModeScreen] ActivationTimerTextReplacer", after);
		Assert.DoesNotContain("BoostAlreadyActiveState", after);
	}
}
