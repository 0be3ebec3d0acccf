using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 9, 11, 17 (and 10): enemies, kill streaks, statistics and achievements in a story run.
public class InRunTests
{
	const string Play = "seed 1;frames 300;press MenuScreen.OnButton_Play;frames 60;press TutorialScreen.OnButton_Play;";
	const string Look = "wait 2;screen;frames 60;press EnemyTutorialScreen.OnButton_Continue;frames 30;screen;";
	static readonly string save = Game.NewSave();
	// One seeded run, looked at every few seconds and played until the summary; the tests below read their parts of it.
	static readonly Lazy<string> run = new Lazy<string>(() => Game.Run(Play + string.Concat(Enumerable.Repeat(Look, 10)) + "wait 5;screen", save));

	static string[] Headers(string output) => Regex.Matches(output, @"\[EnemyTutorialScreen\] headerText: (.+)").Select(m => m.Groups[1].Value.Trim()).Distinct().ToArray();

	[Fact]
	public void EnemiesSpawnByDistanceAreIntroducedOnceAndTheirKillsGiveIntel()
	{
		string output = run.Value;
		var headers = Headers(output);

		Assert.Equal("Mini Tank", headers[0]);
		Assert.Contains("Longnose", headers);
		Assert.Contains("Spikes", headers);
		Assert.DoesNotContain("Megahog", headers);
		int shown = output.IndexOf("headerText: Mini Tank"), resumed = output.IndexOf("[HUDScreen]", shown);
		Assert.DoesNotContain("[EnemyTutorialScreen]", output.Substring(shown + 30, resumed - shown - 30).Replace("[EnemyTutorialScreen] headerText: Mini Tank", ""));
		Assert.Matches(@"\[SpeechBubblesScreen\] Text: \S+", output);
		Assert.Matches(@"\[SummaryScreen\] intelCollectedText: \+[1-9]", output);
		Assert.Contains("[SummaryScreen] nemesisText: Spikes", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void KillStreaksAreCountedAndShownByTheirNames()
	{
		string output = run.Value;

		Assert.Contains("[Canvas] Text: Italian Plumber", output);
		Assert.Contains("[Canvas] Text: Angry Bird", output);
	}

	[Fact]
	public void StatisticsGrowAndAreSavedAndAchievementsUnlockWithAPopupAndShowTheirProgress()
	{
		string first = run.Value;
		Assert.Contains("[BackgroundPopupScreen] achievementText: Achievement Unlocked:\\nItalian Plumber", first);
		string best = Regex.Match(first, @"bestRunText: (\d+)").Groups[1].Value;

		string second = Game.Run("frames 300;screen;press AchievementsScreen.Show;frames 60;screen", save);

		Assert.Contains("[MenuScreen] LevelScoreText: " + best, second);
		Assert.Contains("[AchievementsScreen] achievementNameText: Gunner", second);
		Assert.Contains("[AchievementsScreen] achievementProgressText: 0/500", second);
	}

	[Fact]
	public void ThreeRunsEarnTheIntelThatUnlocksForceFieldAndTheBoosterAppliesItAtTheStart()
	{
		string dir = Game.NewSave(), rounds = string.Concat(Enumerable.Repeat(string.Concat(Enumerable.Repeat(Look.Replace("screen;", ""), 12)) + "press OverlaySubScreen.OnButton_Restart;frames 300;", 3));
		Game.Run(Play + rounds, dir);

		string output = Game.Run("frames 300;press BoostModeScreen.OnButton_ShowRewardedAd;frames 30;" + Play.Substring(Play.IndexOf("press MenuScreen")) + "frames 30;screen", dir);

		Assert.Contains("[HUDScreen] powerUpNameText: Force Field", output);
		Assert.Contains("[HUDScreen] boosterTimerText: 14:", output);
		Assert.DoesNotContain("Exception", output);
	}
}
