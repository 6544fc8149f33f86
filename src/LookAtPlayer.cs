/*
 * Each frame turns the object to match the player camera's forward direction, or the opposite
 * direction when neg is set. While the camera is missing, it tries the lookup by tag again.
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{
    public bool neg;
    GameObject playerCamera;

    void Start()
    {
        playerCamera = GameObject.FindGameObjectWithTag("PlayerCamera");
    }

    void Update()
    {
        if (playerCamera != null)
            transform.forward = (neg ? -1 : 1) * playerCamera.transform.forward;
        else
        {
            Debug.Log("[LookAtPlayer]: camera null");
            playerCamera = GameObject.FindGameObjectWithTag("PlayerCamera");
        }
    }
}
