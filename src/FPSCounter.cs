/*
 * Shows frames per second, recounted every half second: 30 frames in 0.5 seconds display as 60
 * fps.
 */
using UnityEngine;
using TMPro;

public class FPSCounter : MonoBehaviour
{
    public TextMeshProUGUI text;
    private float delay;
    private float fps;
    private int frames = 0;

    private float delayScale = 0.5f;

    void Update()
    {
        delay -= Time.deltaTime;
        frames++;
        if (delay <= 0)
        {
            fps = frames / delayScale;
            delay = delayScale;
            frames = 0;
            text.text = fps.ToString("F0") + " fps";
        }
    }
}
