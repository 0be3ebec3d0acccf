/*
 * Runs inside the game's own process through InProcess.Run, so tests read components, singletons
 * and a private field directly instead of screen text. Tests in one xUnit collection do not run in
 * parallel, so they share this one game in turn. StartRun sets the checkpoint to 0 and switches
 * the EnemyManager off before the tutorial's Play, so the tank drives on unhindered. Tests that
 * change shared PlayerData put it back before quitting to the menu.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Where only the game objects show the result: the ground kept under the driving tank,
// touches kept on the side they began on, the rider swapped on the tank, the effects and ambient sliders reaching their audio sources. Each test leaves the game at the menu.
[Collection("InProcess")]
public class ObjectsInProcessTests
{
	/// <summary>
	/// Quit on the pause screen comes first, then Play from the menu after the scene has had 60
	/// frames.
	/// </summary>
	static readonly string[] Story = { "press PauseScreen.OnButton_Quit", "frames 60", "press MenuScreen.OnButton_Play", "frames 60" };

	// A story run from the level's start with no enemies, so that nothing stops the tank.
	static PlayerTank StartRun()
	{
		// Checkpoint 0 starts the run at the level's start, where the test expects the starting
		// tile.
		PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex = 0;
		InProcess.Run(Story);
		// Switched off after the level loads but before the tutorial's Play, the manager stays off
		// for the whole run.
		Object.FindObjectOfType<EnemyManager>().enabled = false;
		InProcess.Run("press TutorialScreen.OnButton_Play", "frames 2");
		return GameManager.Instance.Player;
	}

	[Fact]
	public void GroundTilesAndDecorationsAreMadeAheadOfTheDrivingTankAndRetiredBehindIt()
	{
		// StartRun overwrites the checkpoint in the shared PlayerData, so it is kept here and
		// restored at the end.
		int checkpoint = PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex;
		var player = StartRun();
		var ground = GroundGenerator.Instance;
		// tilesQueue is private and read by reflection, so the test depends on that field's name
		// and type.
		var queue = (Queue<GameObject>)typeof(GroundGenerator).GetField("tilesQueue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ground);
		float width = 20f, start = player.transform.position.x;
		for (int i = 0; i < 8; i++)
		{
			InProcess.Run("wait 3");
			float tank = player.transform.position.x, camera = ground.cameraTransform.position.x;
			var decorations = ground.GetComponentsInChildren<GroundDecorationElement>().Select(d => d.transform.position.x).ToArray();
			// With the tank at 100, the last queued tile must stand at 120 or beyond.
			Assert.True(queue.Last().transform.position.x - tank >= width, "a tile ready ahead at " + tank);
			// The oldest tile may lie at most 70 behind the camera; older ones must have been
			// retired.
			Assert.True(camera - queue.Peek().transform.position.x < 50 + width, "old tiles retired at " + tank);
			// Inactive tiles are included, so a tile is active exactly when it is in the queue:
			// retired tiles are switched off.
			Assert.All(ground.GetComponentsInChildren<GroundTile>(true), t => Assert.Equal(queue.Contains(t.gameObject), t.gameObject.activeSelf));
			Assert.Contains(decorations, x => x > camera + 5);
			Assert.DoesNotContain(decorations, x => camera - x > 26);
		}
		// Eight 3-second waits must cover more than 150 and retire the starting tile.
		Assert.True(player.transform.position.x - start > 150 && !ground.startingTile.activeSelf);
		PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex = checkpoint;
		InProcess.Run("press PauseScreen.OnButton_Quit", "frames 60");
	}

	[Fact]
	public void ATouchDraggedAcrossTheMiddleOrCanceledIsReleasedOnTheSideItBeganOn()
	{
		var player = StartRun();
		InProcess.Run("wait 1");
		foreach (string release in new[] { "touch 1500 500 moved;frames 1;touch 1500 500 ended", "touch 300 500 canceled" })
		{
			// A touch begun on the left and then dragged right or canceled is released as a left
			// touch; the next left touch then jumps, which only works if the first was released.
			InProcess.Run(("touch 300 500 began;frames 1;" + release + ";wait 4;touch 300 500 began;frames 2").Split(';'));
			Assert.True(player.GetComponent<Rigidbody2D>().velocity.y > 1f, "the left side jumps after " + release);
			// The 4 seconds let the tank land before the next release.
			InProcess.Run("touch 300 500 ended", "wait 4");
		}
		foreach (string release in new[] { "touch 300 500 moved;frames 1;touch 300 500 ended", "touch 1500 500 canceled" })
		{
			// The fired count from Statistics shows a shot without finding the shell.
			int fired = Statistics.Instance.BulletsFired;
			InProcess.Run(("touch 1500 500 began;frames 1;" + release + ";wait 3").Split(';'));
			Assert.True(Statistics.Instance.BulletsFired > fired, "the right side fires on " + release);
		}
		InProcess.Run("press PauseScreen.OnButton_Quit", "frames 60");
	}

	/// <summary>
	/// Assert.Single fails if a swap leaves two riders on the tank.
	/// </summary>
	static TankRider Rider() => Assert.Single(GameManager.Instance.Player.riderParentRigidbody.GetComponentsInChildren<TankRider>());

	static void Select(string rider) => InProcess.Run("press CustomizationScreen.Show", "frames 60", "press CustomizationScreen.PreviewTankRider " + rider, "frames 5", "press SkinInfoPage.OnButton_Press", "frames 2");

	[Fact]
	public void SelectingAnUnlockedRiderSwapsItOnTheTankAndTheNextTankHasItToo()
	{
		var unlocked = PersistentSingleton<PlayerData>.Instance.UnlockedRiders;
		Assert.Equal(TankRider.Type.DEFAULT, Rider().riderType);
		unlocked[TankRider.Type.PANDA] = 1;   // as a save holding the bought rider would
		Select("PANDA");
		var rider = Rider();
		Assert.Equal(TankRider.Type.PANDA, rider.riderType);
		// The new rider must be joined to the tank's rider body by its FixedJoint2D.
		Assert.Equal(GameManager.Instance.Player.riderParentRigidbody, rider.mainRigidbody.GetComponent<FixedJoint2D>().connectedBody);
		InProcess.Run("press CustomizationScreen.Hide", "frames 30", "press PauseScreen.OnButton_Quit", "frames 60");
		// After quitting, the next tank is built with the chosen rider, and the save file holds
		// it.
		Assert.Equal(TankRider.Type.PANDA, Rider().riderType);
		Assert.Equal(TankRider.Type.PANDA, Game.Saved(Application.persistentDataPath).TankRiderType);

		Select("DEFAULT");
		Assert.Equal(TankRider.Type.DEFAULT, Rider().riderType);
		// Reset so later tests see PANDA locked again.
		unlocked[TankRider.Type.PANDA] = 0;
		InProcess.Run("press CustomizationScreen.Hide", "frames 30");
	}

	[Fact]
	public void EffectsAndAmbientVolumesReachTheirAudioSources()
	{
		var player = StartRun();
		InProcess.Run("press OptionsScreen.OnSlider_EffectsVolume 40", "press OptionsScreen.OnSlider_AmbientVolume 30", "frames 2");
		var engine = player.GetComponentsInChildren<AudioSource>().Single(s => s.clip != null && s.clip.name == "tank_engine");
		// Every AudioManager source except the main theme music counts as an effect; the test
		// expects ten of them.
		var effects = AudioManager.Instance.GetComponentsInChildren<AudioSource>().Where(s => s.clip == null || s.clip.name != "music_main_theme").ToArray();
		Assert.True(engine.isPlaying);
		// The ambient slider's 30 reaches the engine as 0.3.
		Assert.Equal(0.3f, engine.volume, 3);
		Assert.Equal(10, effects.Length);
		Assert.All(effects, s => Assert.Equal(0.4f, s.volume, 3));
		// Both sliders go back to 100 for later tests.
		InProcess.Run("press OptionsScreen.OnSlider_EffectsVolume 100", "press OptionsScreen.OnSlider_AmbientVolume 100", "press PauseScreen.OnButton_Quit", "frames 60");
	}
}
