/*
 * Reads level rows from the "LevelData" sheet and checkpoint rows from "CheckpointData" into
 * Levels, keyed by the Level enum parsed from each row's first column. Checkpoints are then sorted
 * by Distance and numbered in that order.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Index holds the position after sorting by Distance and does not come from a sheet column.
/// </summary>
public class CheckpointData {
    public int Index;
    public int Distance;
    public int IntelReward;
    public float EnemySpawnRate;
}

public class GameDataManager : PersistentSingleton<GameDataManager> {
    public Dictionary<Level, LevelData> Levels;

    public override void Awake() {
        // Loading runs only while Instance is still null, before base.Awake.
        if (Instance == null) {
            LoadLevelData();
        }
        base.Awake();
    }

    private void LoadLevelData() {
        Dictionary<string, string[]> sheet = SheetManager.Dictionaries["LevelData"];
        Levels = new Dictionary<Level, LevelData>();
        foreach (var row in sheet) {
            // Dictionary.Add throws if a level appears twice in the sheet.
            Level level = ((Level)System.Enum.Parse(typeof(Level), row.Value[0]));
            Levels.Add(
                level,
                new LevelData {
                    LevelType = level,
                    Name = row.Value[1],
                    Description = row.Value[2],
                    Difficulty = row.Value[3],
                    Playable = int.Parse(row.Value[4]) == 1,
                    LeaderboardsID = row.Value[5],
                    LeaderboardsGCID = row.Value[6],
                    EndlessMaxSpawnRate = float.Parse(row.Value[7], System.Globalization.CultureInfo.InvariantCulture),
                    EndlessMaxSRDistance = float.Parse(row.Value[8], System.Globalization.CultureInfo.InvariantCulture),
                    Checkpoints = new List<CheckpointData>()
                }
            );
        }

        LoadCheckpointData();
    }

    /// <summary>
    /// Needs Levels filled first; a checkpoint row naming a level that has no LevelData row throws
    /// on lookup. Column 3 is not read.
    /// </summary>
    private void LoadCheckpointData() {

        Dictionary<string, string[]> sheet = SheetManager.Dictionaries["CheckpointData"];

        foreach (KeyValuePair<string, string[]> row in sheet) {
            Level level = ((Level)System.Enum.Parse(typeof(Level), row.Value[0]));
            Levels[level].Checkpoints.Add(
                new CheckpointData {
                    Distance = int.Parse(row.Value[1]),
                    IntelReward = int.Parse(row.Value[2]),
                    EnemySpawnRate = float.Parse(row.Value[4], System.Globalization.CultureInfo.InvariantCulture)
                }
            );
        }
        // Distances 500, 0 and 250 end up as 0, 250 and 500 with indices 0, 1 and 2.
        foreach(LevelData level in Levels.Values) {
            level.Checkpoints = level.Checkpoints.OrderBy(s => s.Distance).ToList();
            for (int i = 0; i < level.Checkpoints.Count; i++) {
                level.Checkpoints[i].Index = i;
            }
        }
    }
}
