/*
 * Wraps a MultiObjectProgress so the map can set this road's fill and read where its current dot
 * sits.
 */
using UnityEngine;

[RequireComponent(typeof(MultiObjectProgress))]
public class MapRoad : MonoBehaviour
{
    public int CheckpointIndex;
    private MultiObjectProgress progressObject;

    #region Unity
    private void Awake()
    {
        progressObject = GetComponent<MultiObjectProgress>();
    }
    #endregion

    #region Public functions
    public void SetProgress(float progress)
    {
        if (progressObject == null)
            progressObject = GetComponent<MultiObjectProgress>();

        progressObject.SetProgress(progress);
    }

    public Vector2 GetCurrentDotPosition()
    {
        var dot = progressObject.GetCurrentObject();
        // Adding the parent's local position gives the dot's place in the grandparent's space; the
        // Vector2 conversion drops z.
        return dot.transform.localPosition + dot.transform.parent.localPosition;
    }
    #endregion
}
