/*
 * Empty receivers, so that these three animation events find a method on the object and do
 * nothing.
 */
using UnityEngine;

public class StubForGameCubAnimatorEvent : MonoBehaviour
{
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
