/*
 * Shows a frames-per-second label in the top-left corner. Update recomputes the value each time
 * more than m_updateInterval seconds of real time have passed.
 */
using UnityEngine;
using System.Globalization;

[AddComponentMenu("Scripts/Debug/FPSCounter")]
public class FPSCounter : MonoBehaviour
{
    float m_lastInterval;
 
    int m_frames;
 
    float m_fps;
 
    public float m_updateInterval = 0.5F;
 
 
    void Start()
    {
        m_lastInterval = Time.realtimeSinceStartup;
        m_frames = 0;
    }
 
    void OnGUI()
    {
        // -1 draws this label above GUI at the default depth of 0.
        GUI.depth = -1;
        GUI.Label(new Rect(0, 0, 100, 20), "FPS: " + m_fps.ToString("f2", CultureInfo.CurrentCulture));
    }
 
    void Update()
    {
        ++m_frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > m_lastInterval + m_updateInterval)
        {
            // Average over the window, e.g. 30 frames in 0.52 s gives about 57.69.
            m_fps = m_frames/(timeNow-m_lastInterval);
            m_frames = 0;
            m_lastInterval = timeNow;
        }
    }
}
