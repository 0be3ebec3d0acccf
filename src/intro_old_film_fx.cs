/*
 * Jitters an object like old film. Each frame its local position combines a smooth Perlin drift
 * with a base offset, and that base offset jumps to a new random value at intervals. Its rotation
 * also wobbles around Z.
 */
using UnityEngine;

public class intro_old_film_fx : MonoBehaviour {

    [Header("Smooth Noise")]
    public  Vector3     smoothNoisePosAmp;
    public  float       smoothNoiseRotAmp;

    [Header("Step Noise")]
    [Range(0.0f, 1.0f)]
    public  float       stepNoisePosFreq;
    public  Vector3     stepNoisePosAmp;

    // temp variables
    Vector3     basePosition = Vector3.zero;
    float       tempTimerPos;


    void Start()
    {
        tempTimerPos = stepNoisePosFreq;
    }

	// Update is called once per frame
	void Update () {
        // Random static sprites position effect
        Vector3 noise = new Vector3(Mathf.PerlinNoise(0, Time.time) * smoothNoisePosAmp.x,
                                    Mathf.PerlinNoise(0.5f, Time.time) * smoothNoisePosAmp.y,
                                    Mathf.PerlinNoise(1, Time.time) * smoothNoisePosAmp.z);

        // The timer counts down stepNoisePosFreq seconds; with a value of 0, a new jump happens
        // every frame.
        tempTimerPos -= Time.deltaTime;
        if (tempTimerPos <= 0)
        {
            // Each axis takes its component from a separate random sphere point and scales it by
            // that axis's amplitude.
            Vector3 stepNoise = new Vector3(Random.insideUnitSphere.x * stepNoisePosAmp.x,
                                            Random.insideUnitSphere.y * stepNoisePosAmp.y,
                                            Random.insideUnitSphere.z * stepNoisePosAmp.z);
            basePosition = Vector3.zero + stepNoise;
            tempTimerPos = stepNoisePosFreq;
        }
        
        // Random static sprites rotation effect
        transform.rotation = Quaternion.AngleAxis((0.5f-Mathf.PerlinNoise(0, Time.time)) * smoothNoiseRotAmp, Vector3.forward);

        // The smooth noise lies roughly between 0 and the amplitude, so the drift stays on the
        // positive side of the base offset.
        transform.localPosition = basePosition + noise;
    }
}
