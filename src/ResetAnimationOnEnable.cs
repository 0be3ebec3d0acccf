/*
 * Restarts the Animator in the named state every time the object is enabled. If the Animator or
 * the state is missing, it logs an error instead.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ResetAnimationOnEnable : MonoBehaviour
{
    private Animator animator;
    public string stateName = "open";

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        if (animator)
        {
            // Only the base layer, index 0, is searched for the state.
            if (animator.HasState(0, Animator.StringToHash(stateName)))
            {
                animator.Play(stateName);
            }
            else
            {
                Debug.LogError("ResetAnimationOnEnable: '" + stateName + "' state doesn't exist in the Animator!");
            }
        }
        else
        {
            Debug.LogError("ResetAnimationOnEnable: there is no Animator!");
        }
    }
}
