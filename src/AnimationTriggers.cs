/*
 * Closes a hierarchy on demand. AnimationTriggerCloseChildren fires the "close" trigger on
 * descendant Animators and stops descendant particle systems. It relies on CheckForParameter to
 * skip Animators that do not declare that trigger.
 */
using UnityEngine;

public class AnimationTriggers : MonoBehaviour
{
    string closeTrigger = "close";

    public void AnimationTriggerCloseChildren()
    {
        Animator[] subAnimators = GetComponentsInChildren<Animator>();
        foreach (Animator animator in subAnimators)
        {
            // The search also returns this object's own Animator, so it is skipped here and only
            // descendants are closed.
            if (animator.transform == transform)
            {
                continue;
            }

            if (CheckForParameter(animator, closeTrigger))
                animator.SetTrigger(closeTrigger);
        }

        ParticleSystem[] subParticleSystems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem pSystem in subParticleSystems)
        {
            if (pSystem.gameObject.activeSelf)
                pSystem.Stop();
        }
    }

    bool CheckForParameter(Animator animator, string paramName)
    {
        foreach (AnimatorControllerParameter param in animator.parameters)
        {
            if (param.name == paramName)
                return true;
        }
        return false;
    }
}
