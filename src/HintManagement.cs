/*
 * Trigger zone that shows its message through the parent's ControlsTutorial the first time the
 * tagged Player enters, then hides the message and destroys itself when the player leaves.
 */
using UnityEngine;

public class HintManagement : MonoBehaviour
{
	public string message = string.Empty;
	
	private GameObject player;
	private bool used;
	
	private ControlsTutorial manager;
	
	void Awake()
	{
		player = GameObject.FindGameObjectWithTag("Player");
		manager = transform.parent.GetComponent<ControlsTutorial>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject == player && !used)
		{ 
			manager.setShowMsg(true);
			manager.setMessage(message);
			
			used = true;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject == player)
		{ 
			manager.setShowMsg(false);
			Destroy(gameObject);
		}
	}
}
