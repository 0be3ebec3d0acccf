using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 4-8 and 12-16: a run from the menu, driven by touches (left half jumps, right half aims and fires on release).
public class RunTests
{
	const string Boot = "seed 1;frames 300;";
	const string Story = Boot + "press MenuScreen.OnButton_Play;frames 60;press TutorialScreen.OnButton_Play;";
	const string Shoot = "touch 1500 500 began;frames 2;touch 1500 500 ended;";
	const string Jump = "touch 300 500 began;frames 6;touch 300 500 ended;";
	const string Continue = "press EnemyTutorialScreen.OnButton_Continue;";
	// One shell kills the first enemy; the second ends the run and its summary shows.
	const string ShotThenDeath = Story + "wait 2.5;" + Continue + Shoot + "wait 7;";

	// Fires a shell a second for n seconds (dismissing first-sighting enemy introductions): the way past the enemies ahead.
	static string Fight(int seconds) => string.Concat(Enumerable.Repeat(Shoot + Continue + "wait 1;", seconds));

	static int[] Numbers(string output, string label) =>
		Regex.Matches(output, Regex.Escape(label) + ": (-?\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

	[Fact]
	public void AStoryRunDrivesRightAndTheHudFollows()
	{
		string output = Game.Run(Story + "wait 0.6;screen;wait 0.7;screen");

		int[] odometer = Numbers(output, "[HUDScreen] distanceCounter");
		Assert.Equal(2, odometer.Length);
		Assert.InRange(odometer[0], 1, 8);
		Assert.InRange(odometer[1] - odometer[0], 4, 6);
		Assert.Contains("[HUDScreen] checkpointText: 200", output);
		Assert.Contains("[SpeechBubblesScreen]", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AShellFiredOnReleaseKillsTheEnemyAheadAndIsCounted()
	{
		string output = Game.Run(ShotThenDeath + "screen;wait 3;press BaseScreen.OnButton_Close;frames 120;press AchievementsScreen.Show;frames 60;screen");

		Assert.Contains("[SummaryScreen] intelCollectedText: +1", output);
		Assert.Contains("[SummaryScreen] distanceText: 38", output);
		Assert.Contains("[AchievementsScreen] achievementProgressText: 1/500", output);
	}

	[Fact]
	public void ALeftTouchJumpsAndLandingOnAnEnemyStompsIt()
	{
		string output = Game.Run(Story + "wait 0.9;" + Jump + "wait 1.5;" + Continue + "wait 12;screen");

		Assert.Contains("[SummaryScreen] intelCollectedText: +1", output);
		Assert.Contains("[SummaryScreen] distanceText: 70", output);
	}

	[Fact]
	public void ACheckpointIsSavedWithItsIntelAndTheNextStoryRunStartsThere()
	{
		string save = Game.NewSave();
		string first = Game.Run(Story + Fight(35) + "screen", save);
		Assert.Contains("[BackgroundPopupScreen] achievementText: CHECKPOINT REACHED!", first);
		Assert.Contains("[HUDScreen] checkpointText: 450", first);

		string second = Game.Run(Story + "wait 1;screen;wait 2;screen", save);
		Assert.DoesNotContain("[HUDScreen] distanceCounter: 7", second);
		Assert.InRange(Numbers(second, "[HUDScreen] distanceCounter").Single(), 200, 215);
		Assert.Contains("[HUDScreen] checkpointText: 450", second);
	}

	[Fact]
	public void DeathWithEnoughIntelOffersAContinueOnceThenTheSummaryShowsTheRun()
	{
		string output = Game.Run(Story + Fight(35) + "wait 6;screen;press ContinueScreen.OnButton_Revive;wait 1;screen;wait 12;screen");

		Assert.Contains("[ContinueScreen] Countdown: 7", output);
		string after = output.Substring(output.IndexOf("[ContinueScreen] Countdown"));
		Assert.Contains("[HUDScreen] distanceCounter: 2", after);
		Assert.Contains("[SummaryScreen] distanceText: 270", after);
		Assert.Contains("[SummaryScreen] bestRunText: 270", after);
		Assert.Contains("[SummaryScreen] totalDistanceText: 270", after);
		Assert.Contains("[SummaryScreen] intelCollectedText: +24", after);
		Assert.Contains("[SummaryScreen] nemesisText: Helicopter", after);
		Assert.Single(Regex.Matches(output, "\\[ContinueScreen\\]\n"));
	}

	[Fact]
	public void RestartStartsTheSameModeAgainAndCloseOrPauseQuitGoBackToTheMenu()
	{
		string restart = Game.Run(ShotThenDeath + "wait 3;press OverlaySubScreen.OnButton_Restart;frames 120;screen");
		Assert.Contains("Level loaded!", restart);
		Assert.Contains("[HUDScreen] distanceCounter: ", restart.Substring(restart.IndexOf("Level loaded!")));

		string close = Game.Run(ShotThenDeath + "wait 3;press BaseScreen.OnButton_Close;frames 120;screen");
		Assert.Contains("[MenuScreen] LevelScoreText: 38", close);

		string quit = Game.Run(Story + "wait 1;press HUDScreen.OnButton_Pause;frames 30;press PauseScreen.OnButton_Quit;frames 120;screen");
		Assert.Contains("[MenuScreen] LevelScoreText: ", quit);
		Assert.DoesNotContain("[HUDScreen]", quit.Substring(quit.LastIndexOf("[MenuScreen]")));
	}

	[Fact]
	public void PauseStopsTimeAndInputAndResumeRestoresThem()
	{
		string output = Game.Run(Story + "wait 0.5;press HUDScreen.OnButton_Pause;frames 30;screen;" + Jump + "wait 2;screen;press PauseScreen.OnButton_Resume;wait 0.5;screen");

		int[] odometer = Numbers(output, "[HUDScreen] distanceCounter");
		Assert.Equal(new[] { 3, 3 }, odometer.Take(2));
		Assert.InRange(odometer[2], 6, 7);
		Assert.Contains("[PauseScreen]", output);
	}

	[Fact]
	public void AnEndlessRunSpawnsNoCheckpoints()
	{
		string output = Game.Run(Boot + "press MenuScreen.OnButton_PlayEndless;" + Fight(35) + "screen");

		Assert.Contains("GA: GameMode is not story. Aborting progression event.", output);
		Assert.DoesNotContain("CheckPoint Awake", output);
		Assert.DoesNotContain("CHECKPOINT REACHED", output);
		Assert.True(Numbers(output, "[HUDScreen] distanceCounter").Last() > 215);
	}
}
