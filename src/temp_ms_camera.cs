/*
 * Eases the camera toward CameraTarget plus a Perlin wobble on every axis, after snapping onto the
 * target at Start.
 */
using UnityEngine;

public class temp_ms_camera : MonoBehaviour {

    public Transform CameraTarget;
    public float cameraSpeed = 5;


    public float camNoiseAmplitude = 5;
    public float camNoiseFreq = 1;
    Vector3 camNoise = Vector3.zero;



    // Use this for initialization
    void Start () {
        transform.position = CameraTarget.position;
    }
	
	// Update is called once per frame
	void Update () {
        // Each axis offset lies within about plus or minus half of camNoiseAmplitude.
        camNoise = new Vector3((0.5f-Mathf.PerlinNoise(0, Time.time * camNoiseFreq)) * camNoiseAmplitude,
            (0.5f-Mathf.PerlinNoise(0.5f, Time.time * camNoiseFreq)) * camNoiseAmplitude,
            (0.5f-Mathf.PerlinNoise(1, Time.time * camNoiseFreq)) * camNoiseAmplitude);


        // With cameraSpeed 5 at 60 fps, t is about 0.083, so each frame closes roughly 8 percent
        // of the gap.
        transform.position = Vector3.Lerp(transform.position, CameraTarget.position + camNoise, Time.deltaTime * cameraSpeed);


    }


    public void shake ()
    {


    }
}
