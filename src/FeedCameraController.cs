/*
 * Feeding camera view: each eat event raises the happiness bar, and once the bar reaches 1, every
 * further eat spawns particles.
 */
#region

using UnityEngine;

#endregion

public class FeedCameraController : FlyingCamera
{
    public GameObject particles;
    private float sessionProgress = 34f/100f;
    private float sessionProgressDelta = 50f/100f;
    public override void OnEnableCallBack()
    {
        CanvasController.Instance.SetProgressBarHappiness(sessionProgress);
        FeedController.Instance.OnEat += Eat;
        FeedController.Instance.InitMeatSprite();
    }

    void Eat()
    {
        // At 60 fps each call adds about 0.5 × 0.0167 ≈ 0.008, so from 0.34 the bar fills after
        // roughly 80 calls.
        sessionProgress += sessionProgressDelta * Time.deltaTime;
        CanvasController.Instance.SetProgressBarHappiness(sessionProgress);
        CubesManager.Instance.CurrentCub.Chew();
        if (sessionProgress >= 1)
        {
            Instantiate(particles);
        }
    }

    private void OnDisable()
    {
        sessionProgress = 34f/100f;
        // Undoes OnEnableCallBack, so the next enable starts at 0.34 with a single subscription.
        FeedController.Instance.OnEat -= Eat;
    }
}
