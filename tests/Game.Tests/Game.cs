using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
		string path = Path.Combine(save, "PlayerPrefs.json");
		var prefs = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
		var data = SaveData.DeserializeData(prefs["SaveData"][1], int.Parse(prefs["SaveDataVersion"][1]));
		change(data);
		prefs["SaveData"][1] = data.SerializeData();
		File.WriteAllText(path, JsonSerializer.Serialize(prefs));
	}
}
