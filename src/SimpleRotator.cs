using UnityEngine;

public class SimpleRotator : MonoBehaviour
{
    Vector3 _rot;
    public Vector3 rotation = Vector3.zero;

    // Use this for initialization
    void Awake()
    {
        _rot = transform.localRotation.eulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        // Accumulates its own Euler angles instead of reading them back, so other rotation changes
        // are overwritten.
        _rot += rotation*Time.deltaTime;

        transform.localRotation = Quaternion.Euler(_rot);
    }
}
