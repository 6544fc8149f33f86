/*
 * Abstract base for objects that can be carried in the mouth; subclasses implement the grab and
 * drop actions and are the only ones able to set IsCanGrabInMouth.
 */
using UnityEngine;

public abstract class IGrabbable : MonoBehaviour
{
	[Header("Grab In Mouth")]
	[Space(5)]
	public Transform GrabPossition;

	public bool IsGrabInMouse{get;set;}
	public bool IsCanGrabInMouth{get;protected set;}

	protected Transform _parent;

	public abstract void BeenGrabbed();
	public abstract void BeenDropped();
}
