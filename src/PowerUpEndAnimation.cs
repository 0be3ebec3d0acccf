/*
 * The blinking icon over the tank while a power-up runs out (pooled by PowerUpsManager for the
 * last AnimationLenght seconds of a power-up). Play shows the icon and blinks it; it hides itself
 * when the time is over (PowerUpsManager also hides it when the power-up ends).
 */
using UnityEngine;

public class PowerUpEndAnimation : MonoBehaviour
{
	public float AnimationLenght = 3f;
	public float BlinksPerSecond = 4f;
	public SpriteRenderer Icon;

	private float timeLeft;

	public void Play(string iconName)
	{
		if (Icon == null)
		{
			Icon = GetComponentInChildren<SpriteRenderer>();
		}
		if (Icon != null && PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites.ContainsKey(iconName))
		{
			Icon.sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[iconName];
		}
		timeLeft = AnimationLenght;
		gameObject.SetActive(true);
	}

	private void Update()
	{
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0)
		{
			gameObject.SetActive(false);
			return;
		}
		if (Icon != null)
		{
			Utils.alpha(Icon, Mathf.Repeat(timeLeft * BlinksPerSecond, 1f) < 0.5f ? 1f : 0.25f);
		}
	}
}
