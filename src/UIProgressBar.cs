/*
 * Drives a bar's width from a 0..1 value, which is either set directly or eased toward targetValue
 * with SmoothDamp each frame, and can tint targetImage from a gradient.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIProgressBar : MonoBehaviour
{
    public RectTransform    bar; 
    public bool             lerp;
    public float            value = 1F;
    public float            smooth = 0.3F;
    public bool             useGradient;
    public Gradient         gradient; 
    public Image            targetImage;
    public float            targetValue;

    private float           valueSmoothDamp;
    private float           lastFrameValue = -1;
    private Vector2         startSizeDelta;

    private void Awake() 
    {
        targetValue = value;
        // The authored width counts as full, value 1; a lastFrameValue of -1 forces this first
        // Tick to draw.
        startSizeDelta = bar.sizeDelta;
        Tick();
    }

    private void Update() 
    {
        Tick();
    }

    private void Tick() 
    {
        if (lerp) 
        {
            value = Mathf.Clamp01(Mathf.SmoothDamp(value, targetValue, ref valueSmoothDamp, smooth));           
        }

        if (lastFrameValue != value) 
        {
            // Width scales linearly: a start width of 200 at value 0.25 gives 50.
            bar.sizeDelta = new Vector2(Mathf.Lerp(0, startSizeDelta.x, value), startSizeDelta.y);
            
            if (useGradient) 
            {
                targetImage.color = gradient.Evaluate(value);
            }
        }

        lastFrameValue = value;
    }

    public void SetValue(float v) 
    {
        targetValue = Mathf.Clamp01(v);

        if (!lerp) 
        {
            value = targetValue;
        }
    }

    public void SetValueInstant(float v) 
    {
        value = Mathf.Clamp01(v);
        targetValue = value;
        // Resetting the SmoothDamp velocity keeps the next eased move from carrying old speed.
        valueSmoothDamp = 0F;
    }

    public void SetColor(Color c) 
    {
        targetImage.color = c;
    }

}
