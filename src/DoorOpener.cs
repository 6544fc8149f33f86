/*
 * Swings two doors open around their y axis the first time the player enters the trigger, with one
 * coroutine for each door. Each frame turns a door by its remaining angle times deltaTime and
 * subtracts that from the remaining angle; for example, 90 degrees left at a deltaTime of 0.02
 * turns 1.8 and leaves 88.2. The _isOpened flag stops a second entry from starting the coroutines
 * again.
 */
using UnityEngine;
using System.Collections;

public class DoorOpener : MonoBehaviour
{
    public GameObject leftDoor;
    public float leftAngle;

    public GameObject rightDoor;
    public float rightAngle;

    bool _isOpened = false;

    void OnTriggerEnter(Collider other)
    {
        if (!RpgUtils.IsPlayer(other.gameObject))
            return;
        if (!_isOpened)
        {
            _isOpened = true;
            StartCoroutine(openLeftDoor());
            StartCoroutine(openRightDoor());
        }
    }

    IEnumerator openLeftDoor()
    {
        while (leftAngle != 0)
        {
            float da = leftAngle*Time.deltaTime;
            Vector3 rot = leftDoor.transform.rotation.eulerAngles;
            rot.y += da;
            leftDoor.transform.rotation = Quaternion.Euler(rot);
            leftAngle -= da;
            if (leftAngle >= 0)
            {
                leftAngle = 0;
            }
            yield return null;
        }
     
    }

    IEnumerator openRightDoor()
    {
        while (rightAngle != 0)
        {
            float da = rightAngle * Time.deltaTime;
            Vector3 rot = rightDoor.transform.rotation.eulerAngles;
            rot.y += da;
            rightDoor.transform.rotation = Quaternion.Euler(rot);
            rightAngle -= da;
            // Clamps to zero so the loop ends once the remaining angle is used up or overshot.
            if (rightAngle <= 0)
            {
                rightAngle = 0;
            }
            yield return null;
        }
    }
}
