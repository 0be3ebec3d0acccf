using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the example program (the game as the host joins it) on commands and returns what it printed.
public static class Game
{
	public static string NewSave()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static string Run(string commands, string save = null)
	{
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		info.Environment["GAME_DATA_PATH"] = save ?? NewSave();
		using var process = Process.Start(info);
		var error = process.StandardError.ReadToEndAsync();
		process.StandardInput.Write(commands.Replace(";", "\n") + "\n");
		process.StandardInput.Close();
		string output = process.StandardOutput.ReadToEnd();
		Assert.True(process.WaitForExit(120000), "the game did not end");
		return output + error.Result;
	}

	// A prepared starting state: the save of an earlier start, changed through the game's own SaveData (de)serializer.
	public static void Prepare(string save, Action<SaveData> change)
	{
		var prefs = Prefs(save);
		var data = Saved(prefs);
		change(data);
		prefs["SaveData"][1] = data.SerializeData();
		File.WriteAllText(Path.Combine(save, "PlayerPrefs.json"), JsonSerializer.Serialize(prefs));
	}

	// The progress a start saved, read through the game's own SaveData.
	public static SaveData Saved(string save) => Saved(Prefs(save));

	static SaveData Saved(Dictionary<string, string[]> prefs) => SaveData.DeserializeData(prefs["SaveData"][1], int.Parse(prefs["SaveDataVersion"][1]));

	static Dictionary<string, string[]> Prefs(string save) =>
		JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));

	// Enemies stand where EnemyManager.SpawnEnemy puts them, whatever their (seeded) types: the first 26 units ahead of the start, then one every
	// 8 / spawn rate units (rate 0.5 before the first checkpoint; an endless run adds 1.6 per 2000 units driven, LevelData); the tank drives
	// 7 units a second. A shell fired with the barrel down (-5 degrees) comes down 9-13 units ahead: one is fired as each of the first n is 11 ahead
	// (with jump, the tank leaps just after each shot, so the kill comes while it is in the air).
	public static string Fight(int n, bool endless = false, bool jump = false)
	{
		var s = new StringBuilder("frames 60;touch 1500 500 began;frames 1;touch 1500 0 moved;frames 1;touch 1500 0 ended;");
		double x = 26;
		for (int k = 0, frame = 62; k < n; k++, frame++, x += 8 / (0.5 + (endless ? 1.6 * Math.Max(0, x - 28) / 2000 : 0)))
		{
			int at = (int)Math.Round(60 * (x - 11) / 7.0);
			s.Append("frames " + (at - frame) + ";touch 1500 0 began;frames 1;touch 1500 0 ended;");
			frame = at;
			if (jump) { s.Append("frames 5;touch 300 500 began;frames 6;touch 300 500 ended;"); frame += 11; }
		}
		return s.ToString();
	}

	// A save whose player has met every enemy type already: no first-sighting introductions stop the run.
	public static string Veteran(Action<SaveData> more = null)
	{
		string save = Game.NewSave();
		Run("seed 1;frames 300;", save);
		Game.Prepare(save, data => { foreach (var type in data.SeenEnemyTypes.Keys.ToList()) data.SeenEnemyTypes[type] = 1; more?.Invoke(data); });
		return save;
	}
}
