/*
 * Plays the wheel, lamp and arrow animations as a timed sequence: spinning, then the win state 4
 * seconds later, then idle 4 seconds after that.
 */
using UnityEngine;
using System.Collections;

public class SpinningWheelController : MonoBehaviour {
    public Animator topLamps;
    public Animator botLamps;
    public Animator greenArrow;

    /// <summary>
    /// Taken from this GameObject in Start, so the public methods need Start to have run.
    /// </summary>
    Animator animator;
	// Use this for initialization
	void Start () {
        Debug.Log("11");
	    animator = GetComponent<Animator>();
	}

    public void BackToIdle()
    {
        animator.SetInteger("WheelStateValue", 1);
        topLamps.SetInteger("LampsStateValue", 1);
        botLamps.SetInteger("LampsStateValue", 1);

    }

    public void StartSpinning()
    {
        animator.SetInteger("WheelStateValue", 2);
        topLamps.SetInteger("LampsStateValue", 2);
        botLamps.SetInteger("LampsStateValue", 2);
        greenArrow.SetInteger("arrowState", 1);
        StartCoroutine(ChangeValues());
    }

    /// <summary>
    /// The first pass only waits; the second pass, 4 seconds in, starts the win animation, then
    /// waits again before ending.
    /// </summary>
    IEnumerator ChangeValues()
    {
        int i = 0;
        while (i < 2)
        {
            if (i == 1)
            {
                StartWinAnim();
            }
            yield return new WaitForSeconds(4);
            i++;
        }
    }

    public void StartWinAnim()
    {
        animator.SetInteger("WheelStateValue", 3);
        topLamps.SetInteger("LampsStateValue", 3);
        botLamps.SetInteger("LampsStateValue", 3);
        greenArrow.SetInteger("arrowState", 2);
        StartCoroutine(WaitToIdle());
    }

    /// <summary>
    /// Same two-pass timing: back to idle 4 seconds after the win animation starts.
    /// </summary>
    IEnumerator WaitToIdle()
    {
        int i = 0;
        while (i < 2)
        {
            if (i == 1)
            {
                BackToIdle();
            }
            yield return new WaitForSeconds(4);
            i++;
        }
    }
}
