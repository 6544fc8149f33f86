using UnityEngine;

/// <summary>
/// Names an object for the progress saved under its Id.
/// </summary>
public class ObjectId : MonoBehaviour
{
	public string Id;
}
