using UnityEngine;
using System.Collections;

public class promoShowScreenshot : MonoBehaviour {

    [Tooltip("Id defined overrides the numeric delay")]
    public AnimationClip animation;
    public float delay = 1.0f;

    void OnEnable()
    {
        if (animation != null)
        {
            delay = animation.length;
        }
        StartCoroutine(ActivateChildrenWithDelay(delay));
    }

    IEnumerator ActivateChildrenWithDelay(float delay = 1.0f)
    {
        //Start at a random child, then show one child at a time in turn and disable all others.
        int selectedChild = Random.Range(0, transform.childCount);
        while (true)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
            transform.GetChild((int)Mathf.Repeat(selectedChild++, transform.childCount)).gameObject.SetActive(true);

            yield return new WaitForSecondsRealtime(delay);
        }
    }
}
