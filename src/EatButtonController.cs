using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises OnEatCompleted once the button has been held for eatTime seconds; letting go earlier
/// cancels it.
/// </summary>
public class EatButtonController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public float eatTime = 2f;

	public Action OnEatCompleted;

	private Coroutine _holding;

	public void OnPointerDown(PointerEventData eventData)
	{
		_holding = StartCoroutine(Hold());
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		StopCoroutine(_holding);
	}

	IEnumerator Hold()
	{
		yield return new WaitForSeconds(eatTime);
		if(OnEatCompleted != null)
		{
			OnEatCompleted();
		}
	}
}
