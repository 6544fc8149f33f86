/*
 * Drives the arrow's Animator through its arrowState integer: 1 once spinning starts, 2 when it
 * finishes.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour {
    Animator animator;
	// Use this for initialization
	void Start () {
        animator = GetComponent<Animator>();
	}

    public void StartSpinning()
    {
        animator.SetInteger("arrowState", 1);
    }

    public void FinishSpinning()
    {
        animator.SetInteger("arrowState", 2);
    }
	
}
