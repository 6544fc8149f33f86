/*
 * Floating label that rises at a constant speed and faces the same way as the player camera; its
 * parent object is destroyed after lifetime seconds. Until an object tagged PlayerCamera is found,
 * each frame only searches for it.
 */
using UnityEngine;
using Velnotia.SimEngine;

public class DamageLabel : MonoBehaviour
{
	GameObject _playerCamera;
	
	public float lifetime = 3.0f;
	public float speed = 1.0f;
	
	void Awake ()
	{
		Destroy (transform.parent.gameObject, lifetime);	
	}
	
	void Update ()
	{
		if (_playerCamera != null) {
			//move upward
			Vector3 pos = transform.position;
			pos.y += speed * Time.deltaTime;
			transform.position = pos;

			//face to camera
			transform.forward = _playerCamera.transform.forward;
		} else {
			FindCamera ();	
		}
	}

	void FindCamera ()
	{
		_playerCamera = GameObject.FindGameObjectWithTag ("PlayerCamera");
	}
}
