/*
 * Starts the game from fresh save directories and checks the boot screens, quitting, the settings
 * kept across starts and texts taken from the sheets. Saved state is read straight from
 * PlayerPrefs.json.
 */
using System.IO;
using Xunit;

// Boot to the menu, quit, save and load across starts, sheets and text.
public class StartTests
{
	/// <summary>
	/// 300 frames let boot reach the menu; no seed is set here.
	/// </summary>
	const string Boot = "frames 300;";

	[Fact]
	public void BootShowsTheIntroThenTheMenuWithTheLevelsNameProgressAndBest()
	{
		// The dump after 30 frames shows the intro, and the one after 300 more shows the menu.
		string output = Game.Run("frames 30;screen;" + Boot + "screen");

		Assert.Contains("[IntroScreen]", output);
		Assert.Contains("[MenuScreen] LevelNameText: Industrial Zone", output);
		Assert.Contains("[MenuScreen] LevelProgressText: 0%", output);
		Assert.Contains("[MenuScreen] LevelScoreText: 0", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void QuitEndsTheAppAndSavesOnApplicationQuit()
	{
		string save = Game.NewSave();
		string output = Game.Run(Boot + "press MenuScreen.OnButton_Quit;frames 10;screen", save);

		// Only the output after the quit press is checked, so an earlier menu dump does not count.
		Assert.DoesNotContain("[MenuScreen]", output.Substring(output.IndexOf("OnButton_Quit") + 1));
		Assert.Contains("\"SaveData\"", File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
	}

	[Fact]
	public void ASecondStartReadsWhatTheFirstSavedAndAnotherVersionStartsFresh()
	{
		string save = Game.NewSave(), prefs = Path.Combine(save, "PlayerPrefs.json");
		// The volume sits inside a quoted JSON string, hence the escaped quote; a slider value of
		// 30 gives 0.3.
		const string Music = "BGMVolume\\u0022:0.3,";
		Game.Run(Boot + "press OptionsScreen.Show;frames 30;press OptionsScreen.OnSlider_MusicVolume 30", save);
		Assert.Contains("\"TimesLaunched\":[\"i\",\"1\"]", File.ReadAllText(prefs));
		Assert.Contains(Music, File.ReadAllText(prefs));

		Game.Run(Boot, save);
		Assert.Contains("\"TimesLaunched\":[\"i\",\"2\"]", File.ReadAllText(prefs));
		Assert.Contains(Music, File.ReadAllText(prefs));

		// Lowering the stored settings version from 6 to 5 makes the next start drop the saved
		// music volume.
		File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"SettingsDataVersion\":[\"i\",\"6\"]", "\"SettingsDataVersion\":[\"i\",\"5\"]"));
		Game.Run(Boot, save);
		Assert.DoesNotContain(Music, File.ReadAllText(prefs));
	}

	[Fact]
	public void SheetReferencesResolveThroughLocsheet()
	{
		string output = Game.Run(Boot + "press AchievementsScreen.Show;frames 60;screen");

		Assert.Contains("[AchievementsScreen] achievementNameText: Gunner", output);
		Assert.Contains("[AchievementsScreen] achievementDescriptionText: Fire 500 shells.", output);
	}
}
