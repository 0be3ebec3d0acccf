/*
 * The power-up pickup (ResourcesManager.PowerupPickup). PowerUpsManager places it ahead of the
 * tank and calls Inititialize; when the player touches it the power-up is applied through
 * PowerUpsManager.ApplyPowerUp, the collected effect plays and the pickup goes.
 */
using UnityEngine;

public class PowerUp : Interactable
{
	public SpriteRenderer Icon;

	public PowerUpData.PowerUpType Type { get; private set; }
	public int Level { get; private set; }

	private PowerUpsManager manager;

	public void Inititialize(PowerUpData.PowerUpType type, int level, PowerUpsManager manager)
	{
		Type = type;
		Level = level;
		this.manager = manager;

		if (Icon == null)
		{
			Icon = GetComponentInChildren<SpriteRenderer>();
		}
		PowerUpData data = PlayerData.powerUpsData[type];
		string iconName = data.levelData[Mathf.Clamp(level, 0, data.levelData.Count - 1)].IconName;
		if (Icon != null && PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites.ContainsKey(iconName))
		{
			Icon.sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[iconName];
		}
	}

	public override void Touch()
	{
		if (Touched || manager == null)
		{
			return;
		}
		base.Touch();
		manager.ApplyPowerUp(Type, Level);
		if (PersistentSingleton<EffectsManager>.Instance != null && PersistentSingleton<EffectsManager>.Instance.PowerupCollectedFx != null)
		{
			Instantiate(PersistentSingleton<EffectsManager>.Instance.PowerupCollectedFx, transform.position, Quaternion.identity);
		}
		Destroy(gameObject);
	}
}
