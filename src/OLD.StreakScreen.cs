/*
 * Queues streak messages and shows them one at a time above the player. Each Update spawns at most
 * one popup, and only when at least a tenth of a second has passed since the last one. It sets the
 * popup's text, triggers its animation and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class StreakScreen : UIScreen
{
    public GameObject streak;
    public float offsetY = 2f;
    private float lastStreakTime;
    private Queue<string> queue;

    void Start()
    {
        queue = new Queue<string>();
    }

    void Update()
    {
        // prevent too many in a single frame
        if (Time.time - lastStreakTime > 0.1f)
        {
            // Messages wait in the queue while there is no player and are shown once one exists.
            if (GameManager.Instance.Player && queue.Count > 0)
            {
                var streakString = queue.Dequeue();
                var position = GameManager.Instance.Player.transform.position;
                position.y += offsetY;
                // Popups are parented to this screen's parent, not to the screen itself.
                var streakGameObject = Instantiate(streak, position, Quaternion.Euler(Vector3.zero), transform.parent);
                streakGameObject.GetComponentInChildren<Text>().text = streakString;
                streakGameObject.GetComponentInChildren<Animator>().SetTrigger("ShowStreak");
                lastStreakTime = Time.time;
                AudioManager.PlaySound("kill_streak_bonus");
            }
        }
    }

    public void DisplayStreak(string message)
    {
        queue.Enqueue(message);
    }
}
