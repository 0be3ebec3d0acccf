/*
 * Scatters the direct children. Start records each child's original local transform. Each
 * randomization then hides some children and resets the rest to those originals before adding a
 * random offset, Z rotation and uniform scale, so changes never build up.
 */
using UnityEngine;
using System.Collections.Generic;


public class randomizeChildren : MonoBehaviour
{
    [Range(0, 100)]
    public  int         fillRatio = 100;
    public  Vector3   randomOffset = Vector3.zero;
    public  float     randomRotation = 15.0f;
    public  float       randomScale = 0.15f;

    List<Transform>     sources = new List<Transform>();
    List<Vector3> originalTransformPosition = new List<Vector3>();
    List<Quaternion> originalTransformRotation = new List<Quaternion>();
    List<Vector3> originalTransformScale = new List<Vector3>();

    void Start()
    {
        sources = new List<Transform>();

        foreach (Transform thisTransform in transform)
        {
            sources.Add(thisTransform);
            originalTransformPosition.Add(thisTransform.localPosition);
            originalTransformRotation.Add(thisTransform.localRotation);
            originalTransformScale.Add(thisTransform.localScale);
        }
        randomizeSubObjects();
    }

    /// <summary>
    /// On the first enable this runs before Start fills sources, so it does nothing; later enables
    /// re-randomize.
    /// </summary>
    private void OnEnable()
    {
        randomizeSubObjects();
    }

    void randomizeSubObjects()
    {

        for (int i = 0; i < sources.Count; i++)
        {
            // Range returns 0 to 99, so fillRatio 100 keeps all children, 0 hides all, and 30
            // keeps about 30 percent.
            if (Random.Range(0, 100) >= fillRatio)
            {
                sources[i].gameObject.SetActive(false);
            }
            else
            {
                sources[i].gameObject.SetActive(true);
                sources[i].localPosition = originalTransformPosition[i];
                sources[i].localRotation = originalTransformRotation[i];
                sources[i].localScale = originalTransformScale[i];
                // Offsets go only in the positive direction of each local axis, from 0 up to
                // randomOffset.
                sources[i].Translate(Random.Range(0.0f, randomOffset.x), Random.Range(0.0f, randomOffset.y), Random.Range(0.0f, randomOffset.z));
                sources[i].transform.RotateAround(sources[i].position, Vector3.forward, Random.Range(-randomRotation, randomRotation));
                // With randomScale 0.15, the factor lies between 0.85 and 1.15.
                float newScale = 1.0f - Random.Range(-randomScale, randomScale);
                sources[i].transform.localScale = sources[i].localScale * newScale;
            }
        }
    }
}
