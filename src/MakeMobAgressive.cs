/*
 * Makes a MobAi on the same object aggressive once at start, then removes this component.
 */
using UnityEngine;

public class MakeMobAgressive : MonoBehaviour
{
	void Start ()
	{
		MobAi mob = GetComponent<MobAi> ();
		if (mob) {
			mob.MakeAgressive ();
		}
		Destroy (this);
	}
}
