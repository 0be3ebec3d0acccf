/*
 * Plays a sound after a delay each time the object is enabled. It uses soundByName when that is
 * set and falls back to the SoundCollection otherwise.
 */
using System.Collections;
using UnityEngine;

public class PlayAudioOnEnable : MonoBehaviour
{
    [SerializeField]
    private SoundCollection soundFromCollection;
    [SerializeField]
    private string soundByName;
    [SerializeField]
    private float delay;

    public void OnEnable()
    {
        StartCoroutine(PlayWithDelay());
    }

    private IEnumerator PlayWithDelay()
    {
        var curDelay = delay;
        // Counts down by frame time, so a delay of zero or less plays the sound on the enabling
        // frame.
        while ((curDelay -= Time.deltaTime) > 0)
        {
            yield return null;
        }

        if (string.IsNullOrEmpty(soundByName))
        {
            AudioManager.PlaySound(soundFromCollection,false);
        }
        else
        {
            AudioManager.PlaySound(soundByName,false);
        }
    }
}
