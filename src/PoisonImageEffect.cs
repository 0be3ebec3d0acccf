/*
 * Screen-space poison effect with a ramp-up and fade. StartEffect enables the component and sets a
 * flag that Update consumes: while the flag is set, strength rises by 0.01 per second up to
 * Strength. Update clears the flag every frame, so callers must keep calling StartEffect. Once the
 * calls stop and wearoffTime has passed since the last call, strength falls at the same rate, and
 * the component disables itself at zero. OnRenderImage blits through the material only while
 * strength is positive.
 */
using UnityEngine;

public class PoisonImageEffect : MonoBehaviour
{
	public Material EffectMaterial;

	[Range(0.0f, 0.1f)]
	public float Strength;

	private float actualStrength;
	private float startTime;
	private float previousStrength;
	private bool effectEnabled;

	private float decreaseSpeed = 0.01f;
	public float wearoffTime = 1f; //sec

	void OnRenderImage(RenderTexture src, RenderTexture dst)
	{
		if (this.actualStrength > 0f)
		{
			// Skips the material write when the last Update left strength unchanged.
			if (this.previousStrength != this.actualStrength)
			{
				EffectMaterial.SetFloat(Shader.PropertyToID("_Strenght"), this.actualStrength);
			}

			if (EffectMaterial != null && this.actualStrength > 0f)
				Graphics.Blit(src, dst, EffectMaterial);
		}
	}

	private void Update()
	{
		if (!effectEnabled)
		{
			if (Time.time - startTime > wearoffTime && startTime > 0f)
			{
				this.previousStrength = this.actualStrength;
				// At 0.01 per second, a strength of 0.02 takes 2 seconds to fade out.
				this.actualStrength = Mathf.Clamp(this.actualStrength - Time.deltaTime * decreaseSpeed, 0f, 0.1f);
			}

			if (actualStrength <= 0f)
			{
				this.enabled = false;
			}
		} 
		else
		{
			this.previousStrength = this.actualStrength;
			this.actualStrength = Mathf.Clamp(this.actualStrength + Time.deltaTime * decreaseSpeed, 0f, Strength);
		}
		// Cleared each frame, so only continued StartEffect calls keep the strength rising.
		this.effectEnabled = false;
	}
	public void StartEffect()
	{
		this.enabled = true;
		// Overrides the inspector Strength, so the ramp caps at 0.02.
		Strength = 0.02f;
		if (!effectEnabled)
		{
			effectEnabled = true;
			// startTime is set only on the first call after Update clears the flag, which makes
			// wearoffTime count from the most recent call.
			startTime = Time.time;
		}
	}
}
