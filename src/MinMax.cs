using UnityEngine;

[System.Serializable]
public struct MinMax
{
    public float Min;
    public float Max;

    public float Random
    {
        get
        {
            return UnityEngine.Random.Range(Min, Max);
        }
    }
}
