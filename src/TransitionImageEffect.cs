using UnityEngine;

/// <summary>
/// This post processing effect fades out the scene, indicating the game has ended,
/// transitioning to a new scene, or restarting.
/// </summary>
public class TransitionImageEffect : MonoBehaviour
{

    // The shader effect
    public Material EffectMaterial;

    // Controls the level of screen fade
    [Range(0f, 1f)]
    public float FadeAmount;

    // Controls the level of screen transition
    [Range(-1f, 1f)]
    public float TransitionAmount;

    private float previousFadeAmount;

    private float previousTransitionAmount;

    /// <summary>
    ///  Checks each frame to see if the values have changed
    ///  and draws the effect if needed
    /// </summary>
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (FadeAmount != previousFadeAmount)
        {
            EffectMaterial.SetFloat(Shader.PropertyToID("_FadeAmount"), FadeAmount);
            previousFadeAmount = FadeAmount;
        }

        if (TransitionAmount != previousTransitionAmount)
        {
            EffectMaterial.SetFloat(Shader.PropertyToID("_TransitionAmount"), TransitionAmount);
            previousTransitionAmount = TransitionAmount;
        }

        if (FadeAmount != 0 || TransitionAmount != 0)
        {
            Graphics.Blit(source, destination, EffectMaterial);
        }
        else
        {
            Graphics.Blit(source, destination);
        }
    }

}
