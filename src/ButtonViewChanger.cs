/*
 * Enables or disables the sibling Button and shows it at full or half opacity to match; references
 * are fetched in Start, so SetButtonState must not run before then.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonViewChanger : MonoBehaviour
{
    private Button _btn;
    private Image _img;

    private readonly Color _active = new Color(1, 1, 1, 1);
    private readonly Color _inActive = new Color(1, 1, 1, 0.5f);

    private void Start()
    {
        _btn = GetComponent<Button>();
        _img = GetComponent<Image>();
    }

    public void SetButtonState(bool state)
    {
        _btn.enabled = state;
        _img.color = state ? _active : _inActive;
    }
}
