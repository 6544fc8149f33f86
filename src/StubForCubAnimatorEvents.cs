/*
 * Empty receivers, so that animation events with these names find a method on the object and do
 * nothing.
 */
using UnityEngine;

public class StubForCubAnimatorEvents : MonoBehaviour
{
  private void OnAttack(float mult)
  {
  }

  private void EndJump()
  {
  }

  private void CheetahRoar()
  {
  }

  private void OnStepDown()
  {
  }
}
