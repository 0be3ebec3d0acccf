/*
 * Removes a streak popup five seconds after it starts, or at once on Clear, destroying both this
 * object and its parent.
 */
using UnityEngine;

public class StreakElement : MonoBehaviour
{
    private float timeFired;
    void Start()
    {
        timeFired = Time.time;
    }

    private void Update()
    {
        if (Time.time - timeFired > 5f)
        {
            Destroy(gameObject);
            Destroy(transform.parent.gameObject);
        }
    }

    public void Clear()
    {
        GetComponent<Animator>().ResetTrigger("ShowStreak");
        Destroy(gameObject);
        Destroy(transform.parent.gameObject);
    }
}
