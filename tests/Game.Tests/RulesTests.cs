/*
 * Calls the game's rule classes directly, without running the game; the static constructor loads
 * the shipped sheets once before any test reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules of the added classes that the jobs rest on, run in this process on the shipped sheets.
public class RulesTests
{
	static RulesTests()
	{
		SheetManager.ReloadDictionaries();
	}

	[Fact]
	public void PowerUpUnlocksTheHighestLevelWhoseIntelIsReachedAndTakesItsValues()
	{
		string[] row = SheetManager.Dictionaries["PowerUpsList"]["powerup_force_field"];
		var data = new PowerUpData(PowerUpData.PowerUpType.FORCE_FIELD, row);
		int first = data.levelData[0].RequiredIntel, second = data.levelData[1].RequiredIntel;

		// One intel below the first level's requirement leaves it locked at -1; reaching it
		// unlocks level 0, and any intel past the second's unlocks level 1.
		data.UpdateUnlock(first - 1);
		Assert.Equal(-1, data.UnlockedLevel);
		data.UpdateUnlock(first);
		Assert.Equal(0, data.UnlockedLevel);
		Assert.Equal((15f, 2f), (data.CurrentDuration(), data.CurrentSpecialValue()));
		data.UpdateUnlock(second + 1000);
		Assert.Equal(1, data.UnlockedLevel);
		Assert.Equal((20f, 3f), (data.CurrentDuration(), data.CurrentSpecialValue()));
		Assert.Equal("powerup_force_field_2", data.levelData[1].IconName);
	}

	[Fact]
	public void PackedFlagsRoundTripThroughPow()
	{
		int[] flags = { 1, 0, 1, 1, 0, 1 };
		// Each flag is a base-2 digit with the first lowest: 1 + 4 + 8 + 32 = 45.
		int code = CommonTypes.Code(flags, 2);
		Assert.Equal(45, code);
		// Decode returns more digits than were coded, so only the first six are compared.
		Assert.Equal(flags, CommonTypes.Decode(code, 2)[..6]);
		Assert.Equal(31, CommonTypes.GetMaxCodeLenght(2));
	}

	[Fact]
	public void TextReplacerSwitchesEntriesResolvesTagsAndInsertsValues()
	{
		var text = new GameObject("label").AddComponent<Text>();
		var replacer = text.gameObject.AddComponent<NGTextReplacer>();
		replacer.entries = new List<string> { "{lbl_ingame_new_highscore} {0}", "@locsheet:lbl_ingame_checkpoint_reached" };

		// The value fills {0} in entry 0; switching to entry 1 replaces the text with the sheet's
		// label.
		replacer.SetInsertValues(new[] { "120 m" });
		Assert.Equal("NEW HIGHSCORE! 120 m", text.text);
		replacer.SwitchEntry(1);
		Assert.Equal("CHECKPOINT REACHED!", text.text);
	}
}
