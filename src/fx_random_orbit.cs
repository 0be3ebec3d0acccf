/*
 * Moves the object each frame to a smoothly wandering Perlin-noise offset around its parent's
 * position.
 */
using UnityEngine;

public class fx_random_orbit : MonoBehaviour {
	Vector3 targetPostion;
	public float radius = 1f;
	public float speed = 1f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		//make it move somewhere
		targetPostion = new Vector3(
			(0.5f - Mathf.PerlinNoise(0, Time.time * speed))*radius,
			(0.5f - Mathf.PerlinNoise(0.5f, Time.time * speed))*radius,
			(0.5f - Mathf.PerlinNoise(1, Time.time * speed))*radius
		);

		// Noise near 0..1 gives each axis an offset within about plus or minus radius/2.
		transform.position = transform.parent.transform.position - targetPostion;
		
	}
}
