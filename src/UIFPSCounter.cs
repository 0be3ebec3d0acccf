using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Text))]
public class UIFPSCounter : MonoBehaviour
{
    public float updateInterval = 0.5f;
    private float accum = 0f; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    private Text label;

    void Awake()
    {
    }

    void Start()
    {
        label = GetComponent<Text>();
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.unscaledDeltaTime;
        accum += 1f / Time.unscaledDeltaTime;
        ++frames;
        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0f)
        {
            float fps = accum / frames;
            label.text = "FPS: " + fps.ToString("#.0");
            if (fps < 10f)
                label.color = Color.red;
            else if (fps < 30f)
                label.color = Color.yellow;
            else
                label.color = Color.green;

            timeleft = updateInterval;
            accum = 0f;
            frames = 0;
        }
    }
}
