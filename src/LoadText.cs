/*
 * Animates a label by rebuilding its starting text with zero to three trailing dots, moving to the
 * next count each time 0.33 of DirectorScript's DeltaRealTime has elapsed.
 */
using UnityEngine;

public class LoadText : MonoBehaviour
{
    private string preText;
    private float timeToChange;
    private int numDots;

    void Awake()
    {
        preText = guiText.text;
    }

    void Update()
    {
        if (timeToChange < 0.0f)
        {
            guiText.text = preText;
            for (int i = 0; i < numDots; i++)
            {
                guiText.text += ".";
            }
            timeToChange = 0.33f;
            // Counts 0, 1, 2, 3, then back to 0, so the label never shows more than three dots.
            numDots = (numDots + 1) % 4;
        }
        timeToChange -= DirectorScript.Instance.DeltaRealTime;
    }
}
