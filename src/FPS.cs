using UnityEngine;

public class FPS : MonoSingleton<FPS>
{
    public float updateInterval = 0.5f;

    //上一次更新帧率的时间;  
    private double lastInterval;
    //帧流逝的次数;
    private int frames = 0;
    //当前帧率
    private float fps;

    // Start is called before the first frame update
    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    void OnGUI()
    {
        GUIStyle style = new GUIStyle();
        style.fontSize = 40;
        style.normal.textColor = new Color(1, 0, 0, 1);
        GUILayout.Label(" " + fps.ToString("f2"), style);
    }



    // Update is called once per frame
    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        // realtimeSinceStartup ignores timeScale, so pausing does not freeze the readout.
        if (timeNow > lastInterval + updateInterval)
        {
            // This averages over the window rather than the last frame: 30 frames in 0.52 s gives
            // about 57.69.
            fps = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
