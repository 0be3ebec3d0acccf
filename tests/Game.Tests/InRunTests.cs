using Xunit;

// Enemies, kill streaks, statistics and achievements in a story run, and the booster's bonus HP.
public class InRunTests
{
	const string Story = "seed 1;frames 300;press MenuScreen.OnButton_Play;frames 60;press TutorialScreen.OnButton_Play;";

	[Fact]
	public void AnEnemyTypeIsIntroducedAtItsFirstSightingOnlyAndContinueResumesTheRun()
	{
		string save = Game.NewSave();
		string first = Game.Run(Story + "wait 2;screen;frames 50;press EnemyTutorialScreen.OnButton_Continue;wait 0.5;screen", save);
		Assert.Contains("[EnemyTutorialScreen] headerText: Mini Tank", first);
		Assert.Contains("[HUDScreen] distanceCounter", first.Substring(first.LastIndexOf("[EnemyTutorialScreen]")));

		string second = Game.Run(Story + "wait 2;screen", save);
		Assert.DoesNotContain("[EnemyTutorialScreen]", second);
		Assert.DoesNotContain("Exception", first + second);
	}

	[Fact]
	public void ThreeKillsInTheAirAreAStreakShownByNameAndAnAchievementAndTheCountersAreSaved()
	{
		string save = Game.Veteran();
		string output = Game.Run(Story + Game.Fight(3, jump: true) + "wait 1;screen;wait 8;screen", save);
		Assert.Contains("[Canvas] Text: Angry Bird", output);
		Assert.Contains("[BackgroundPopupScreen] achievementText: Achievement Unlocked:\\nAngry Bird", output);
		Assert.Contains("[SummaryScreen] intelCollectedText: +3", output);

		output = Game.Run("frames 300;screen;press AchievementsScreen.Show;frames 60;screen", save);
		Assert.Contains("[MenuScreen] LevelScoreText: 102", output);
		Assert.Contains("[AchievementsScreen] achievementNameText: Gunner", output);
		Assert.Contains("[AchievementsScreen] achievementProgressText: 4/500", output);
	}

	[Fact]
	public void TheBoostersBonusHitPointTakesTheFirstEnemysHit()
	{
		// Unboosted, the tank dies on the first enemy it drives into (23 driven); the bonus HP takes that hit and it dies on the next.
		string output = Game.Run("seed 1;frames 300;press BoostModeScreen.OnButton_ShowRewardedAd;frames 30;" + Story.Substring(Story.IndexOf("press MenuScreen")) + "wait 20;screen", Game.Veteran());
		Assert.Contains("[SummaryScreen] distanceText: 38", output);
	}
}
