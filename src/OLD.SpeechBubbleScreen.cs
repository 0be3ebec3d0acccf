/*
 * Spawns taunt bubbles as children of this screen at a target's position. Each shows a random
 * taunt from the loaded list and is destroyed after seven seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeechBubblesScreen : UIScreen {
	public GameObject speechBubblePrefab;
	private float timeFired;
    public bool ForceHidden { get; internal set; }

    public void DisplayBubble(Transform target) {
        // No bubble is spawned while the HUD is disabled.
        if (PersistentSingleton<GameManager>.Instance.DisableHud)
        {
            return;
        }

		GameObject bubbleGameObject = Instantiate(speechBubblePrefab, target.position, Quaternion.Euler(Vector3.zero), transform);
		// Integer Random.Range excludes its upper bound, so the index stays below the taunt count.
		int bubbleIndex = UnityEngine.Random.Range(0, PersistentSingleton<ResourcesManager>.Instance.taunts.Count);
		bubbleGameObject.GetComponentInChildren<Text>().text = PersistentSingleton<ResourcesManager>.Instance.taunts[bubbleIndex];
		timeFired = Time.time;
        Destroy(bubbleGameObject, 7);
    }
}
