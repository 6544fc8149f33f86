using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button whose clicks go to OnBtnClick.
/// </summary>
[RequireComponent(typeof(Button))]
public abstract class AbstractButton : MonoBehaviour
{
	protected virtual void OnEnable()
	{
		Button button = GetComponent<Button>();
		// Taken off first, so enabling again does not hook it twice.
		button.onClick.RemoveListener(OnBtnClick);
		button.onClick.AddListener(OnBtnClick);
	}

	public abstract void OnBtnClick();
}
