/*
 * Multiplies the starting scale once by a random factor in [scaleMin, scaleMax]; a factor of 2.5
 * turns (1,2,1) into (2.5,5,2.5).
 */
using UnityEngine;

public class RandomScale : MonoBehaviour
{
    public float scaleMin = 1;
    public float scaleMax = 3;
    private Vector3 originalScale;

    void Awake()
    {
        originalScale = transform.localScale;
        transform.localScale = originalScale * Random.Range(scaleMin, scaleMax);
    }

}
