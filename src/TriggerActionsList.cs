/*
 * Shows or hides a single action button by switching its GameObject on or off; the teleport and
 * flower handlers only write log messages.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriggerActionsList : MonoBehaviour
{
	public Button actionButton;
	
	public void ShowActionButton()
	{
		actionButton.gameObject.SetActive(true);
	}
	
	public void HideActionButton()
	{
		actionButton.gameObject.SetActive(false);
	}
	
	public void TeleportUser()
	{
		Debug.Log("Taking user to town....");
	}
	
	public void FlowerCollected()
	{
		Debug.Log("===> Flower collected");
	}
}
