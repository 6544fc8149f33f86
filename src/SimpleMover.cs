using UnityEngine;

public class SimpleMover : MonoBehaviour {

    public Vector3 speed;

    Vector3 _pos;

	// Use this for initialization
	void Start () {
        _pos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        // Works from its own stored position, so other changes to the transform are overwritten
        // each frame.
        _pos += speed*Time.deltaTime;

        transform.position = _pos;
	}
}
