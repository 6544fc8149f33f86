/*
 * Test keys for the player: Tab calls IncXp(99) on RPGSYS, and Space calls decHealth(10) on LS.
 */
using UnityEngine;

public class FeatureTesting : MonoBehaviour
{
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Tab))
        {
            RpgPlayerController.Instance.RPGSYS.IncXp(99);
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            RpgPlayerController.Instance.LS.decHealth(10);
        }
    }
}
