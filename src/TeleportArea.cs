/*
 * When the player enters this trigger, it only writes a log line.
 */
using UnityEngine;

public class TeleportArea : MonoBehaviour
{
    void OnTriggerEnter(Collider collider)
    {
		if(RpgUtils.IsPlayer(collider.gameObject))
        {
			Debug.Log("Show go home button");
        }
    }
}
