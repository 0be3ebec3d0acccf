/*
 * One step of the intel progress bar on the summary screen: the power-up level it leads to and
 * the intel values and bar progress of that step (see PowerUpsManager.GetPowerupsBetween).
 */
public class PowerUpUnlockData
{
	public PowerUpData powerup;
	public int powerupLevel;
	public int unlockValue;
	public int startValue;
	public int endValue;
	public int previousValue;
	public float startProgress;
	public float currentProgress;
	public bool isLast;
}
