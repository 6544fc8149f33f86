/*
 * Play camera view: holding any touch fills the happiness bar and makes the current cub joyful,
 * releasing drains it, and reaching 1 completes the session.
 */
#region

using System;
using UnityEngine;

#endregion

public class HappinessInteractionCameraController : FlyingCamera
{
    public GameObject particles;
    private float happinnessDelta = 33.333333f/100f;
    private float sessionProgress = 0.3f;
    private bool _isBarCompleted; 
    public Action OnProgressBarCompleted; 
    void Update()
    {

        if (Input.touchCount > 0)
        {
            UpdateProgressBar(true);
        }
        else
        {
            UpdateProgressBar(false);
        }

    }

    void UpdateProgressBar(bool state)
    {
        // The rate is one third per second in both directions; from 0.3, holding fills the bar in
        // about 2.1 s (0.7 ÷ 0.333).
        if (state)
        {
            CubesManager.Instance.CurrentCub.Joy();
            sessionProgress += happinnessDelta*Time.deltaTime;
        }
        else if (sessionProgress > 0 && !_isBarCompleted)
        {
            CubesManager.Instance.CurrentCub.EndJoy();
            sessionProgress -= happinnessDelta * Time.deltaTime;
        }
        CanvasController.Instance.SetProgressBarHappiness(sessionProgress);
        // _isBarCompleted makes JoyCompleted run once per enable, but OnProgressBarCompleted fires
        // every frame while the bar is at 1 or above. After completion, releasing no longer drains
        // the bar.
        if (sessionProgress >= 1)
        {
            particles.SetActive(true);
            CubesManager.Instance.CurrentCub.EndJoy();
            if (!_isBarCompleted)
            {
                JoyController.Instance.JoyCompleted();
            }
            _isBarCompleted = true;
            if (OnProgressBarCompleted != null)
            {
                OnProgressBarCompleted();
            }
        }
    }

    /// <summary>
    /// Resets state so the next enable starts again at 0.3 and can complete again.
    /// </summary>
    private void OnDisable()
    {
        particles.SetActive(false);
        _isBarCompleted = false;
        sessionProgress = 0.3f;
    }
}
