using UnityEngine;

/// <summary>
/// Removes a dead body once its death has played.
/// </summary>
public class BodyHider : MonoBehaviour
{
	public float delay = 10f;

	public void Activate()
	{
		Destroy(gameObject, delay);
	}
}
