using UnityEngine;
using System.Collections;

public class EnableChildrenWithDelay : MonoBehaviour
{
    public float StartDelay = 0.5f;
    public float DelayInBetween = 0.05f;

    private bool isCoroutineRunning;
    private RectTransform rectTransform;
    private bool isApplicationQuitting;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        DisableAllChildren();
        StartCoroutine(EnableOneByOne());
    }

    void OnEnable()
    {
        DisableAllChildren();
        StartCoroutine(EnableOneByOne());
    }

    void OnApplicationQuit()
    {
        isApplicationQuitting = true;
    }

    void OnDisable()
    {
        if(!isApplicationQuitting)
        {
            StopCoroutine(EnableOneByOne());
            DisableAllChildren();
        }
    }

    void DisableAllChildren()
    {
        foreach(Transform tempTransform in transform)
        {
            tempTransform.gameObject.SetActive(false);
        }

        isCoroutineRunning = false;
    }

    IEnumerator EnableOneByOne()
    {
        yield return new WaitForSeconds(StartDelay);
        foreach(Transform tempTransform in transform)
        {
            tempTransform.gameObject.SetActive(true);
            yield return new WaitForSeconds(DelayInBetween);
        }
    }
}
