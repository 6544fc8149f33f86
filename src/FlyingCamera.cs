#region

using System.Collections;
using UnityEngine;

#endregion

/// <summary>
/// Moves the camera from start to finish over transitionDuration seconds each time the object is
/// enabled.
/// </summary>
public class FlyingCamera : MonoBehaviour
{
    [Space(5)]
    [Header("Camera position")]
    public Transform start;
    public Transform finish;
    public float transitionDuration = 2.5f;
	
    private void OnEnable()
    {
        StartCoroutine(Transition());
        // The subclass hook runs right after the move starts, in the same frame.
        OnEnableCallBack();
    }

    private IEnumerator Transition()
    {
        float t = 0;
        while (t < 1)
        {
            // deltaTime is scaled by timeScale, so a paused game (timeScale 0) stops the move; with
            // 2.5 s each second adds 0.4.
            t += Time.deltaTime / transitionDuration;
            transform.position = Vector3.Lerp(start.position, finish.position, t);
            transform.rotation = Quaternion.Lerp(start.rotation, finish.rotation, t);
            yield return 0;
        }
    }

    public virtual void OnEnableCallBack()
    {

    }
}
