/*
 * Full-screen post effect that passes Strength to EffectMaterial and blits each rendered camera
 * image through it.
 */
using UnityEngine;

public class ColorizationImageEffect : MonoBehaviour
{
    public Material EffectMaterial;

    [Range(0.0f, 0.1f)]
    public float Strength;

	void OnRenderImage(RenderTexture src, RenderTexture dst)
	{
		EffectMaterial.SetFloat(Shader.PropertyToID("_Strenght"), Strength);
		Graphics.Blit(src, dst, EffectMaterial);
	}
}
