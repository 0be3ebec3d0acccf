/*
 * One power-up as read from its PowerUpsList sheet row (the row without its key column):
 * [0] type name, [1] name, [2] tutorial text, then one group of six columns per level:
 * RequiredIntel, TankTier, IconName, Description, Duration (-1 = no timer), SpecialValue.
 * Texts may be plain or a "@sheet:key" reference.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PowerUpData
{
	public enum PowerUpType
	{
		BALLOONS,
		BIG_BULLET,
		BOMBARD,
		DASH,
		DOUBLE_JUMP,
		FORCE_FIELD,
		GUNBLADE,
		LASER,
		MASS_EFFECT,
		MULTI_BARREL,
		MUSHROOM,
		RAPID_FIRE,
		SMASH
	}

	private const int FIRST_LEVEL_COLUMN = 3;
	private const int LEVEL_COLUMNS = 6;

	public PowerUpType type;
	public string name;
	public string tutorialText;
	public int UnlockedLevel = -1;
	public List<PowerUpLevelData> levelData;

	public PowerUpData(PowerUpType type, string[] row)
	{
		this.type = type;
		name = SheetManager.GetTextFromReference(row[1]);
		tutorialText = SheetManager.GetTextFromReference(row[2]);
		levelData = new List<PowerUpLevelData>();
		for (int column = FIRST_LEVEL_COLUMN; column + LEVEL_COLUMNS <= row.Length && row[column] != string.Empty; column += LEVEL_COLUMNS)
		{
			levelData.Add(new PowerUpLevelData
			{
				PowerUpData = this,
				Type = type,
				Level = levelData.Count + 1,
				RequiredIntel = int.Parse(row[column]),
				TankTier = int.Parse(row[column + 1]),
				IconName = row[column + 2],
				Description = SheetManager.GetTextFromReference(row[column + 3]),
				Duration = ParseFloat(row[column + 4], -1),
				SpecialValue = ParseFloat(row[column + 5], 0)
			});
		}
	}

	/// <summary>
	/// Unlocks the highest level whose required intel is reached (-1 when none is).
	/// </summary>
	public void UpdateUnlock(int intel)
	{
		UnlockedLevel = -1;
		for (int i = 0; i < levelData.Count; i++)
		{
			if (levelData[i].RequiredIntel <= intel)
			{
				UnlockedLevel = i;
			}
		}
	}

	public float CurrentDuration()
	{
		return CurrentLevelData().Duration;
	}

	public float CurrentSpecialValue()
	{
		return CurrentLevelData().SpecialValue;
	}

	private PowerUpLevelData CurrentLevelData()
	{
		return levelData[Mathf.Clamp(UnlockedLevel, 0, levelData.Count - 1)];
	}

	private static float ParseFloat(string text, float empty)
	{
		return string.IsNullOrEmpty(text) ? empty : float.Parse(text, CultureInfo.InvariantCulture);
	}
}
