/*
 * Plays runs from command scripts through Game.Run and checks the printed dumps; Numbers pulls the
 * integer after a label from each dump in order, so a test can compare readings over time. Seed 1
 * fixes the enemies, which makes the distances repeatable. Shoot and Jump touch the right and left
 * halves of the screen, and the constants are concatenated into whole runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// A run from the menu, driven by touches (left half jumps, right half aims and fires on release).
public class RunTests
{
	const string Boot = "seed 1;frames 300;";
	const string Story = Boot + "press MenuScreen.OnButton_Play;frames 60;press TutorialScreen.OnButton_Play;";
	/// <summary>
	/// Held 2 frames on the right half, the touch fires on its release.
	/// </summary>
	const string Shoot = "touch 1500 500 began;frames 2;touch 1500 500 ended;";
	/// <summary>
	/// Held 6 frames on the left half, the touch jumps.
	/// </summary>
	const string Jump = "touch 300 500 began;frames 6;touch 300 500 ended;";
	const string Continue = "press EnemyTutorialScreen.OnButton_Continue;";
	// One shell kills the first enemy; the second ends the run and its summary shows.
	const string ShotThenDeath = Story + "wait 2.5;" + Continue + Shoot + "wait 7;";

	/// <summary>
	/// A leading minus sign is allowed; labels are escaped because they hold brackets.
	/// </summary>
	static int[] Numbers(string output, string label) =>
		Regex.Matches(output, Regex.Escape(label) + ": (-?\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

	[Fact]
	public void AStoryRunDrivesRightAndTheHudFollows()
	{
		string output = Game.Run(Story + "wait 0.6;screen;wait 0.7;screen");

		// The two dumps lie 0.7 seconds apart and the counter must grow by 4 to 6 between them.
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
		// Closing the summary returns to the menu, where the achievements screen shows the kill.
		string output = Game.Run(ShotThenDeath + "screen;wait 3;press BaseScreen.OnButton_Close;frames 120;press AchievementsScreen.Show;frames 60;screen");

		Assert.Contains("[SummaryScreen] intelCollectedText: +1", output);
		Assert.Contains("[SummaryScreen] distanceText: 38", output);
		Assert.Contains("[AchievementsScreen] achievementProgressText: 1/500", output);
		Assert.Contains("[MenuScreen] LevelScoreText: 38", output);   // closed, the summary goes back to the menu
	}

	[Fact]
	public void ALeftTouchJumpsAndLandingOnAnEnemyStompsIt()
	{
		// Driving on, the tank dies on the first enemy (26 ahead); jumping over it, on the second (42). Landing on the first bounces it on.
		string output = Game.Run(Story + "frames 70;" + Jump + "wait 20;screen", Game.Veteran());

		Assert.Matches(@"\[SummaryScreen\] intelCollectedText: \+[1-9]", output);
		Assert.True(Numbers(output, "[SummaryScreen] distanceText").Single() > 60);
	}

	[Fact]
	public void ACheckpointIsSavedWithItsIntelAndTheNextStoryRunStartsThere()
	{
		string save = Game.Veteran();
		string first = Game.Run(Story + Game.Fight(12) + "wait 1.5;screen", save);
		Assert.Contains("[BackgroundPopupScreen] achievementText: CHECKPOINT REACHED!", first);
		Assert.Contains("[HUDScreen] checkpointText: 450", first);
		// A checkpoint closes the progression of stage 0 and opens stage 1 in the analytics log,
		// one line after the other.
		string log = File.ReadAllText(Path.Combine(save, "analytics.log"));
		Assert.Matches("Progression Complete Industrial:0 score=\\d+\nAnalytics: GameAnalytics Progression Start Industrial:1 ", log);
		Assert.Contains("Unity CustomEvent checkpointReached ", log);

		string second = Game.Run(Story + "wait 1;screen;wait 2;screen", save);
		// Single expects one odometer reading in this output; it must lie just past 200, the saved
		// checkpoint.
		Assert.InRange(Numbers(second, "[HUDScreen] distanceCounter").Single(), 200, 215);
		Assert.Contains("[HUDScreen] checkpointText: 450", second);
	}

	[Fact]
	public void DeathWithEnoughIntelOffersAContinueOnceThenTheSummaryShowsTheRun()
	{
		// 10 intel collected in earlier runs (gs_revive_intel_requirement); the tank drives into the first enemy, revives, and dies on the next.
		string output = Game.Run(Story + "wait 4;screen;press ContinueScreen.OnButton_Revive;wait 1;screen;wait 12;screen", Game.Veteran(data => data.TotalStatistics.intelCollected = 10));

		Assert.Matches(@"\[ContinueScreen\] Countdown: \d+", output);
		string after = output.Substring(output.IndexOf("[ContinueScreen] Countdown"));
		// Only readings after the first continue screen count: the first odometer reading there is
		// where the tank revived.
		int revived = Numbers(after, "[HUDScreen] distanceCounter").First(), distance = Numbers(after, "[SummaryScreen] distanceText").Single();
		Assert.InRange(revived, 20, 35);
		Assert.True(distance > revived);
		Assert.Contains("[SummaryScreen] bestRunText: " + distance, after);
		Assert.Contains("[SummaryScreen] totalDistanceText: " + distance, after);
		Assert.Matches(@"\[SummaryScreen\] nemesisText: \S+", after);
		// Exactly one continue screen dump means revival was offered once.
		Assert.Single(Regex.Matches(output, "\\[ContinueScreen\\]\n"));
	}

	[Fact]
	public void RestartStartsTheSameModeAgainAndPauseQuitGoesBackToTheMenu()
	{
		// Restart after the summary reloads the level and the HUD shows again.
		string restart = Game.Run(ShotThenDeath + "wait 3;press OverlaySubScreen.OnButton_Restart;frames 120;screen");
		Assert.Contains("Level loaded!", restart);
		Assert.Contains("[HUDScreen] distanceCounter: ", restart.Substring(restart.IndexOf("Level loaded!")));

		string quit = Game.Run(Story + "wait 1;press HUDScreen.OnButton_Pause;frames 30;press PauseScreen.OnButton_Quit;frames 120;screen");
		Assert.Contains("[MenuScreen] LevelScoreText: ", quit);
		// The last menu dump must be followed by no HUD text.
		Assert.DoesNotContain("[HUDScreen]", quit.Substring(quit.LastIndexOf("[MenuScreen]")));
	}

	[Fact]
	public void PauseStopsTimeAndInputAndResumeRestoresThem()
	{
		string output = Game.Run(Story + "wait 0.5;press HUDScreen.OnButton_Pause;frames 30;screen;" + Jump + "wait 2;screen;press PauseScreen.OnButton_Resume;wait 0.5;screen");

		int[] odometer = Numbers(output, "[HUDScreen] distanceCounter");
		// Paused, the counter stays at 3 through the jump and 2 seconds; half a second after
		// resuming it reaches 6 or 7.
		Assert.Equal(new[] { 3, 3 }, odometer.Take(2));
		Assert.InRange(odometer[2], 6, 7);
		Assert.Contains("[PauseScreen]", output);
	}

	[Fact]
	public void AnEndlessRunSpawnsNoCheckpoints()
	{
		// Seed 6 puts no helicopter (whose bombs the low shells cannot stop) among the first enemies.
		string output = Game.Run(Boot.Replace("seed 1", "seed 6") + "press MenuScreen.OnButton_PlayEndless;" + Game.Fight(14, true) + "wait 1;screen", Game.Veteran());

		Assert.Contains("GA: GameMode is not story. Aborting progression event.", output);
		Assert.DoesNotContain("CheckPoint Awake", output);
		Assert.DoesNotContain("CHECKPOINT REACHED", output);
		// The last reading must pass 185, so the run went on without checkpoints.
		Assert.True(Numbers(output, "[HUDScreen] distanceCounter").Last() > 185);
	}
}
