/*
 * Shows frames per second in a UI text, averaged over updateInterval seconds of real time, and
 * caps the app at 30 frames per second. The first instance to wake becomes the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fps : MonoBehaviour
{

    public Text text;
    public float updateInterval = 0.5f;

    private double lastInterval;
    private int frames = 0;
    private float fps;

    private static Fps mfps;
    public static Fps Instance
    {
        get
        {
            return mfps;
        }
    }

    public void Awake()
    {
        if (mfps == null)
        {
            mfps = this;
        }

        Application.targetFrameRate = 30;
    }

    // Use this for initialization
    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    // Update is called once per frame
    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // Example: 16 frames over 0.52 s gives 30.77; then the count and window restart.
            fps = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
        }

        text.text = "FPS:" + fps.ToString("f2");

    }
}
