/*
 * Drives the game with command scripts ("seed", "frames", "wait", "press", "screen") and checks
 * its printed screen dumps and the files it leaves in a save directory. The first class runs a
 * separate game per test through Game.Run, sometimes twice on one save so the second start reads
 * what the first wrote. The InProcess fixture boots the program once inside the test process and
 * captures its console per call. ServicesInProcessTests reuses that one program, so each of its
 * tests sees the engine state the earlier ones left.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Services through the program: sign-in, leaderboards, photo frames, the store, analytics, the console.
public class ServicesTests
{
	/// <summary>
	/// Seed 1 fixes the random run, and 300 frames let boot reach the menu.
	/// </summary>
	const string Boot = "seed 1;frames 300;";
	/// <summary>
	/// Starts a story game from the menu and leaves the tutorial screen.
	/// </summary>
	const string Story = Boot + "press MenuScreen.OnButton_Play;frames 60;press TutorialScreen.OnButton_Play;";
	/// <summary>
	/// Dismisses the enemy tutorial twice, waiting 3 seconds before each press.
	/// </summary>
	const string Drive = "wait 3;press EnemyTutorialScreen.OnButton_Continue;wait 3;press EnemyTutorialScreen.OnButton_Continue;";
	// Seed 1: the tank drives into the first enemy, a mini tank, and dies.
	const string Die = Drive + "wait 3;";

	[Fact]
	public void LeaderboardsKeepTheBestDistanceAcrossStartsShowRowsPerLevelAndCollectionAndFramesOnTheGround()
	{
		// Seeds the industrial and swamp boards with a rival, one tab-separated row each: board,
		// id, name, score, time.
		string save = Game.NewSave(), board = Path.Combine(save, "leaderboards.txt");
		File.WriteAllText(board, "lb_industrial\trival\tRival\t500\t2020-01-01T00:00:00Z\nlb_swamp\trival\tRival\t300\t2020-01-01T00:00:00Z\n");
		string first = Game.Run(Story + Die, save);
		Assert.Contains("Authentication success: True", first);
		// The pattern only matches a score of 20 or more: 20 to 99 through the first branch, 100
		// and up through the second.
		Assert.Matches("lb_industrial\tlocal\tPlayer\t([2-9][0-9]|[1-9][0-9]{2,})\t", File.ReadAllText(board));

		string output = Game.Run(Boot + "press ScoresScreen.Show;wait 3;screen;press ScoresScreen.SetCollection 2;wait 3;screen;" +
			"press ScoresScreen.SetCollection 1;press ScoresScreen.SetLevel 1;wait 3;screen;" +
			"press OptionsScreen.OnButton_FacebookLogout;press ScoresScreen.Show;wait 3;screen;press ScoresScreen.OnButton_Facebook;wait 3;screen;" +
			"press ScoresScreen.Hide;frames 30;press MenuScreen.OnButton_Play;frames 60;press TutorialScreen.OnButton_Play;" + Drive, save);
		// Splits on each dump's header line, drops the text before the first one and keeps only
		// the screen's own lines, giving one view per "screen" command.
		string[] views = output.Split("[ScoresScreen]\n").Skip(1).Select(v => string.Join("\n", v.Split('\n').Where(l => l.StartsWith("[ScoresScreen] ")))).ToArray();
		Assert.Equal(5, views.Length);
		// With 500 the rival ranks first, and the local player, drawn in red, comes second.
		Assert.Matches("rank: 1.\n.*playerName: Rival\n.*score: 500\n.*rank: <color=red>2.</color>\n.*playerName: <color=red>Player</color>", views[0]);
		Assert.DoesNotContain("Rival", views[1]);
		Assert.Contains("playerName: <color=red>Player</color>", views[1]);
		// Collection 1 on level 1 shows the swamp board, whose last row is the rival's 300.
		Assert.Matches("playerName: Rival\n.*score: 300$", views[2]);
		// After the Facebook logout the board shows no rows at all.
		Assert.Equal("", views[3]);
		Assert.Contains("score: 300", views[4]);
		// Only output after the second run's Progression Start counts, so the picture must come
		// from that run.
		Assert.Contains("Setting picture", output.Substring(output.IndexOf("Progression Start")));
	}

	[Fact]
	public void TheStoreGivesItsPriceTextAndRestoreShowsTheStoreError()
	{
		// Opens the boost screen, dumps it, then restores purchases and dumps the processing
		// screen.
		string output = Game.Run(Boot + "press MenuScreen.OnButton_ShowBoostModeScreen;frames 60;screen;press BoostModeScreen.OnButton_RestorePurchases;frames 60;screen");

		Assert.Matches(@"\[BoostModeScreen\] PriceTextReplacer: [0-9.]+ [A-Z]{3}\n", output);   // the store's price and currency, not the unavailable entry
		Assert.Contains("[ProcessingScreen] HeaderReplacer: Error\n[ProcessingScreen] FooterReplacer: Something went wrong. Please try again later.", output);
	}

	[Fact]
	public void ARunRecordsGameStartAndGameEndEventsWithTheirValues()
	{
		// Both runs share one save, so the analytics log holds the events of the two runs.
		string save = Game.NewSave(), log = Path.Combine(save, "analytics.log");
		Game.Run(Story + Die, save);
		Game.Run(Story + Die, save);
		string[] lines = File.ReadAllLines(log);

		Assert.Equal("Analytics: GameAnalytics Progression Start Industrial:0 score=0", lines[0]);
		Assert.Matches("^Analytics: GameAnalytics Progression Fail Industrial:0 score=[1-9]", lines[1]);
		Assert.Contains(lines, l => l.StartsWith("Analytics: GameAnalytics Design GameSummary:Industrial:gamesPlayedCount 1"));
		// firstGame is logged once, by the first run only.
		Assert.Single(lines, l => l.StartsWith("Analytics: Unity CustomEvent firstGame ") && l.Contains(" gameMode=STORY ") && l.Contains(" gamesPlayed=1 "));
		Assert.Single(lines, l => l.StartsWith("Analytics: Unity CustomEvent gameSummary ") && l.Contains(" gamesPlayed=2 "));
		Assert.Equal(2, lines.Count(l => l.Contains("Progression Start")));
	}

	[Fact]
	public void TheConsoleShowsTheLast64SoundsPlayed()
	{
		// Sixty pause and resume cycles play well over 64 sounds.
		string pauses = string.Concat(Enumerable.Repeat("press HUDScreen.OnButton_Pause;frames 2;press PauseScreen.OnButton_Resume;frames 2;", 60));
		// Captures the console's running index and the clip name of each "Playing audio" line.
		var lines = Regex.Matches(Game.Run(Story + "frames 30;" + pauses + "screen"), @"\[Canvas\] messageObject\(Clone\): \[(\d+)\] .*Playing audio: </color>(\w+)\n").ToArray();
		int first = int.Parse(lines[0].Groups[1].Value);
		Assert.True(first > 0);
		// The shown indices are 64 consecutive numbers starting above zero, so earlier sounds were
		// dropped from the console.
		Assert.Equal(Enumerable.Range(first, 64), lines.Select(m => int.Parse(m.Groups[1].Value)));
		Assert.Equal("ui_pause", lines[63].Groups[2].Value);
	}
}

// The program booted once in this test process (the engine and the game keep static state): shared by the in-process classes.
[CollectionDefinition("InProcess")]
public class InProcess : ICollectionFixture<InProcess>
{
	/// <summary>
	/// persistentDataPath is set before Start so this one program saves into a fresh directory.
	/// </summary>
	public InProcess()
	{
		Application.persistentDataPath = Game.NewSave();
		Example.Program.Start();
		Example.Program.Run("frames 300");
	}

	/// <summary>
	/// Runs each command in turn and returns everything printed; the console is restored in finally
	/// even if a command throws.
	/// </summary>
	public static string Run(params string[] commands)
	{
		var was = System.Console.Out;
		var output = new StringWriter();
		System.Console.SetOut(output);
		try { foreach (var c in commands) Example.Program.Run(c); }
		finally { System.Console.SetOut(was); }
		return output.ToString();
	}
}

// Sound and music, and the paid-store rule: engine state that only shows inside the program.
[Collection("InProcess")]
public class ServicesInProcessTests
{

	/// <summary>
	/// A store whose payment step always reports success, so the purchase reaches receipt checking.
	/// </summary>
	class PaidStore : StoreController
	{
		public PaidStore(ConfigurationBuilder builder, IStoreListener listener) : base(builder, listener) { }
		protected override bool Pay(Product product) => true;
	}

	static string Run(params string[] commands) => InProcess.Run(commands);

	/// <summary>
	/// Returns the first source whose clip has this name, or null if none does.
	/// </summary>
	static AudioSource Source(string clip) => UnityEngine.Object.FindObjectsOfType<AudioSource>().FirstOrDefault(s => s.clip != null && s.clip.name == clip);

	[Fact]
	public void APaidPurchaseWithARefusedReceiptUnlocksNothing()
	{
		// Reads the private static product id by reflection and registers it as a non-consumable.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()).AddProduct((string)typeof(IAPManager).GetField("boostModeProductIDAndroid", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), ProductType.NonConsumable);
		// Hands the paying store to IAPManager as if the store had finished initializing.
		IAPManager.Instance.OnInitialized(new PaidStore(builder, IAPManager.Instance), null);

		string output = Run("press BoostModeScreen.Show", "frames 30", "press BoostModeScreen.OnButton_UnlockNow", "frames 30");
		Assert.Contains("Invalid receipt, not unlocking content", output);
		Assert.False(PlayerData.Instance.PermanentBoostMode);
		Assert.DoesNotContain("Purchased product", output);
	}

	[Fact]
	public void MusicLoopsFollowsItsVolumeAndJinglesDuckItForTheirLength()
	{
		// A slider value of 50 gives a music volume of 0.5.
		Run("press OptionsScreen.OnSlider_MusicVolume 50", "frames 2");
		var music = Source("music_main_theme");
		Assert.True(music.isPlaying && music.loop);
		Assert.Equal(0.5f, music.volume, 3);

		Run("seed 1", "press MenuScreen.OnButton_Play", "frames 60", "press TutorialScreen.OnButton_Play", "frames 2");
		var engine = Source("tank_engine");
		Assert.True(engine.isPlaying && engine.loop);
		// Presses Continue one frame at a time, at most 900 times, until the engine sound stops.
		for (int i = 0; i < 900 && engine != null && engine.isPlaying; i++) Run("press EnemyTutorialScreen.OnButton_Continue", "frames 1");   // driven into the first enemy, the tank dies
		Run("frames 10");
		Assert.True(Source("game_summary").isPlaying);
		// While the jingle plays the music is ducked from 0.5 to 0.15.
		Assert.Equal(0.15f, music.volume, 3);
		Run("wait 1.5");
		Assert.False(Source("game_summary").isPlaying);
		Assert.Equal(0.5f, music.volume, 3);

		// The ended jingle's source, taken again for an effect, is no jingle when the jingles stop.
		var jingle = Source("game_summary");
		// Plays an effect each frame, at most 20 times, until the source is reused with another
		// clip.
		for (int i = 0; i < 20 && jingle.clip.name == "game_summary"; i++) { AudioManager.PlaySound("ui_pause"); Run("frames 1"); }
		Assert.True(jingle.isPlaying);
		AudioManager.StopAllJingles();
		Assert.True(jingle.isPlaying);
	}
}
