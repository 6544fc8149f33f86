/*
 * Each time it is enabled it logs a marker line, turns off the sibling Animator and then disables
 * itself.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorStateController : MonoBehaviour
{
    private Animator _animator;

    private void OnEnable()
    {
        Debug.Log("**********");
        _animator = GetComponent<Animator>();
        _animator.enabled = false;
        enabled = false;
    }
}
