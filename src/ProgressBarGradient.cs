/*
 * Shows a progress value from 0 to 1 as a bar whose width and colour follow the value, in edit
 * mode as well. The background Image's size is read once on first use and sets the range: its
 * height becomes the minimum width and its width the maximum.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode, RequireComponent (typeof(Image))]
public class ProgressBarGradient : MonoBehaviour
{
    public Image progressBar;
    
    [Tooltip ("If is inverse is TRUE - progress is calculated like  (1 - progress)")]
    public bool isInverse;
    
    [Range(0f, 1f)]
    public float progress;

    private float minWidth;
    private float maxWidth;

    private Image _barBg;
    private bool _inited;


    public Color lowColor = Color.red;
    public Color midColor = Color.yellow;
    public Color highColor = Color.green;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (!_inited)
        {
            _barBg = GetComponent<Image>();
            minWidth = _barBg.rectTransform.sizeDelta.y;
            maxWidth = _barBg.rectTransform.sizeDelta.x;
            _inited = true;
        }
    }


    public void SetProgress(float p)
    {
        // Init runs here as well as in Awake, so a call that arrives before Awake still has the
        // sizes.
        Init();
        p = Mathf.Clamp01(p);
        if (isInverse)
        {
           p = 1 - p;
        }
        progress = p;
        // For example, a 200 by 20 background and progress 0.5 give (200 - 20) * 0.5 + 20 = 110
        // wide and 20 high.
        float width = (maxWidth - minWidth)*progress + minWidth;
        var size = new Vector2(width, minWidth);
        progressBar.rectTransform.sizeDelta = size;


        Color col;
        // The colour blends from low to mid over 0 to 0.5 and from mid to high over 0.5 to 1, so
        // 0.25 is halfway between low and mid.
        if (progress < 0.5)
        {
            col = Color.Lerp(lowColor, midColor, progress * 2);
        }
        else
        {
            col = Color.Lerp(midColor, highColor, (progress - 0.5f) * 2);
        }
        progressBar.color = col;
    }
}
