using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using T = PowerUpData.PowerUpType;

// Power-ups and the level's end: the booster's start power-up, pickups in the last stretch once unlocked, their HUD timers; the finish line.
public class PowerUpTests
{
	const string Boot = "frames 300;";
	const string Story = "press MenuScreen.OnButton_Play;frames 60;press TutorialScreen.OnButton_Play;";
	const string Booster = Boot + "press BoostModeScreen.OnButton_ShowRewardedAd;frames 30";
	// A second of the fight: fire, dismiss a first-sighting introduction, revive if offered, jump.
	const string Fight = "touch 1500 500 began;frames 2;touch 1500 500 ended;press EnemyTutorialScreen.OnButton_Continue;press ContinueScreen.OnButton_Revive;wait 0.5;"
		+ "touch 300 500 began;frames 6;touch 300 500 ended;wait 0.5;";

	// A save made by the game's SaveData from the first start's save (boot commands first), then changed.
	static string Prepared(string first, Action<SaveData> change)
	{
		string save = Game.NewSave();
		Game.Run(first, save);
		Game.Prepare(save, change);
		return save;
	}

	// At the last-but-one checkpoint of the first level (power-ups spawn from there on), with the intel given.
	static string LastStretch(int intel, string first = Boot) => Prepared(first, d => { d.CheckpointIndex[Level.Industrial] = 4; d.TotalStatistics.intelCollected = intel; });

	static string Fights(int seconds) => string.Concat(Enumerable.Repeat(Fight, seconds));

	static string Looks(int times) => string.Concat(Enumerable.Repeat(Fights(4) + "press EnemyTutorialScreen.OnButton_Continue;frames 2;screen;", times));

	[Fact]
	public void TheBoosterAppliesItsStartPowerUpAndPickupsOnceUnlockedApplyTheirsWithARunningTimerThatEnds()
	{
		string locked = LastStretch(0), unlocked = LastStretch(10000, Booster);
		string output = Game.Run("seed 2;" + Boot + Story + Looks(4), locked);
		Assert.DoesNotContain("powerUpNameText", output);
		Assert.DoesNotContain(Game.Saved(locked).PowerUpTutorial.Values, v => v != 0);

		output = Game.Run("seed 2;" + Boot + Story + Looks(14), unlocked);
		string[] shown = output.Split("[HUDScreen]\n").Skip(1).ToArray();
		int[] timers = shown.Select(s => Regex.Matches(s, @"powerupTimers\d: 0\.\d\d").Count).ToArray();
		var first = Regex.Matches(output, @"powerupTimers0: (0\.\d\d)").Select(m => double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		Assert.Contains("[HUDScreen] powerUpNameText: Force Field", shown[0]);
		Assert.True(first[0] > 0.5 && first.Min() < first[0]);
		Assert.Contains(Game.Saved(unlocked).PowerUpTutorial.Values, v => v == 1);
		Assert.Contains(shown, s => Regex.IsMatch(s, @"powerUpNameText: (?!Force Field)[^\n]+\n(?:[^\n]*\n)*?[^\n]*powerupTimers\d: 0\.9\d"));
		Assert.Contains(timers.Skip(Array.IndexOf(timers, timers.Max())), n => n < timers.Max());
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TheFinishLineEndsTheLevelKeepsTheBestDistanceUnlocksTheNextAreaAndShowsTheSummary()
	{
		string save = LastStretch(10000, Booster);
		string output = Game.Run("seed 5;" + Boot + Story + Fights(150) + "wait 5;screen", save);

		Assert.Contains("[BackgroundPopupScreen] achievementText: AREA COMPLETED!", output);
		Assert.Contains("[SummaryScreen] distanceText: 1 500", output);
		Assert.Contains("[SummaryScreen] bestRunText: 1 500", output);
		Assert.Contains("[HUDScreen] checkpointSlider: 1.00", output);

		output = Game.Run(Boot + "screen", save);
		Assert.Contains("[MenuScreen] LevelNameText: Toxic Swamp", output);
		Assert.Contains("[MenuScreen] LevelUnlockingParent: NEW AREA UNLOCKED!", output);
	}
}

// The thirteen power-up types, each picked up in a story run from a pickup placed ahead of the tank as PowerUpsManager places them:
// its effect on the tank, its name and running timer on the HUD, its end animation in the last seconds, its end; shells taken
// again from their pools under and after power-ups. Inside the program, where the tank's state shows; the EnemyManager is switched off so that no shot cuts a power-up short.
[Collection("InProcess")]
public class PowerUpInProcessTests
{
	static readonly (T, Func<PlayerTank, bool>)[] Effects =
	{
		(T.BALLOONS, p => p.activeBaloons),
		(T.BIG_BULLET, p => p.activeBigBullet),
		(T.BOMBARD, p => p.activeDropBomb),
		(T.DASH, p => p.fxCenter.GetComponentsInChildren<Transform>(true).Any(t => t.name.StartsWith("DashActiveFx") && t.gameObject.activeSelf)),
		(T.DOUBLE_JUMP, p => p.maxJumpCount == 2 && p.doubleJumpCaterpillar.gameObject.activeSelf),
		(T.FORCE_FIELD, p => p.ForceField && p.shieldLife == 2 && p.forceFieldParentObject.activeSelf),
		(T.GUNBLADE, p => p.barrels.All(b => b.gunblade.activeSelf)),
		(T.LASER, p => p.activeLaser),
		(T.MASS_EFFECT, p => p.ActiveMassEffectGun),
		(T.MULTI_BARREL, p => p.NumberOfBarrels == 3),
		(T.MUSHROOM, p => p.MushroomScale == 1.5f && p.transform.localScale.x == 1.5f),
		(T.RAPID_FIRE, p => p.rapidFire == 0.25f),
		(T.SMASH, p => p.activeSmash),
	};

	static bool OnHud(string icon) => ScreenManager.GetScreen<HUDScreen>().powerUpGrid.GetComponentsInChildren<Image>().Any(i => i.sprite != null && i.sprite.name == icon);
	static bool Ending(string icon) => UnityEngine.Object.FindObjectsOfType<PowerUpEndAnimation>().Any(e => e.gameObject.activeInHierarchy && e.Icon != null && e.Icon.sprite != null && e.Icon.sprite.name == icon);

	[Fact]
	public void EachOfTheThirteenPowerUpsWorksShowsItsTimerAndEndsWithItsEndAnimation()
	{
		var saved = PersistentSingleton<PlayerData>.Instance;
		int checkpoint = saved.CurrentLevelCheckpointIndex;
		saved.CurrentLevelCheckpointIndex = 0;
		string output = InProcess.Run("press PauseScreen.OnButton_Quit", "frames 60", "press MenuScreen.OnButton_Play", "frames 60");
		UnityEngine.Object.FindObjectOfType<EnemyManager>().enabled = false;
		output += InProcess.Run("press TutorialScreen.OnButton_Play", "frames 2");
		var manager = PowerUpsManager.Instance;
		var player = GameManager.Instance.Player;
		foreach (var (type, works) in Effects)
		{
			var level = PlayerData.powerUpsData[type].levelData[0];
			var pickup = UnityEngine.Object.Instantiate(ResourcesManager.Instance.PowerupPickup, player.transform.position + Vector3.right * 3, Quaternion.identity);
			pickup.GetComponent<PowerUp>().Inititialize(type, 0, manager);
			string shown = InProcess.Run("wait 1", "screen");
			Assert.True(works(player) && OnHud(level.IconName), type + " works");
			Assert.Contains("[HUDScreen] powerUpNameText: " + PlayerData.powerUpsData[type].name + "\n", shown);
			Assert.Matches(@"powerupTimers0: 0\.[5-9]\d", shown);
			output += InProcess.Run("wait " + (level.Duration - 2.5f).ToString(System.Globalization.CultureInfo.InvariantCulture));
			Assert.True(works(player) && Ending(level.IconName), type + " ends with its animation");
			string ended = InProcess.Run("wait 2", "screen");
			Assert.False(works(player) || OnHud(level.IconName) || Ending(level.IconName) || manager.activePowerUps.Count > 0 || ended.Contains("powerupTimers"), type + " ended");
			output += shown + ended;
		}
		Assert.DoesNotContain("Exception", output);
		saved.CurrentLevelCheckpointIndex = checkpoint;
		InProcess.Run("press PauseScreen.OnButton_Quit", "frames 60");
	}

	static PlayerTankBullet[] Shells(string prefab = "") => UnityEngine.Object.FindObjectsOfType<PlayerTankBullet>().Where(b => b.name.StartsWith(prefab) && b.gameObject.activeSelf).ToArray();

	// Fires one shell after another (the last lands before the next, so the pool gives the same one again) and checks each as it leaves.
	static void Fire(string prefab, int shots, Action<PlayerTankBullet> check)
	{
		for (int i = 0; i < shots; i++)
		{
			InProcess.Run("wait 1.2", "touch 1500 500 began", "frames 1", "touch 1500 500 ended", "frames 1");
			check(Assert.Single(Shells(prefab)));
		}
	}

	[Fact]
	public void ShellsTakenAgainFromTheirPoolStartFromTheirPrefabsValues()
	{
		var saved = PersistentSingleton<PlayerData>.Instance;
		int checkpoint = saved.CurrentLevelCheckpointIndex, bigBullet = PlayerData.powerUpsData[T.BIG_BULLET].UnlockedLevel;
		saved.CurrentLevelCheckpointIndex = 0;
		string output = InProcess.Run("press PauseScreen.OnButton_Quit", "frames 60", "press MenuScreen.OnButton_Play", "frames 60");
		UnityEngine.Object.FindObjectOfType<EnemyManager>().enabled = false;
		output += InProcess.Run("press TutorialScreen.OnButton_Play", "wait 1");
		var manager = PowerUpsManager.Instance;

		manager.ApplyPowerUp(T.MUSHROOM, 0);
		Fire("playerBullet", 2, b => Assert.Equal(2f, b.damageAmount));
		manager.ApplyPowerUp(T.BIG_BULLET, 1);
		Fire("bigBullet2", 4, b => Assert.Equal(0.5f, b.GetComponent<Rigidbody2D>().gravityScale));
		var before = Shells();
		Assert.Single(Shells("bigBullet2")).TakeDamage(1f);
		Assert.Equal(1f, Assert.Single(Shells().Except(before)).transform.localScale.x);   // its copy, not grown by the mushroom

		manager.StartCoroutine(manager.DisablePowerUp(T.MUSHROOM, 0f));
		manager.StartCoroutine(manager.DisablePowerUp(T.BIG_BULLET, 0f));
		output += InProcess.Run("wait 1");
		Fire("playerBullet", 2, b => Assert.Equal(1f, b.damageAmount));

		Assert.DoesNotContain("Exception", output);
		PlayerData.powerUpsData[T.BIG_BULLET].UnlockedLevel = bigBullet;
		saved.CurrentLevelCheckpointIndex = checkpoint;
		InProcess.Run("press PauseScreen.OnButton_Quit", "frames 60");
	}
}
