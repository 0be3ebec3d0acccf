/*
 * One level of a power-up (Level counts from 1): what unlocks it (intel), the tank tier it belongs to, its icon
 * (a key of ResourcesManager.powerUpsSprites), its description and its values.
 */
public class PowerUpLevelData
{
	public PowerUpData PowerUpData;
	public PowerUpData.PowerUpType Type;
	public int Level;
	public int RequiredIntel;
	public int TankTier;
	public string IconName;
	public string Description;
	public float Duration;
	public float SpecialValue;
}
