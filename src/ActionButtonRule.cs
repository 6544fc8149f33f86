using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base rule for an action button; subclasses change what enabling means and what a press shows.
/// </summary>
[RequireComponent(typeof(Button))]
public class ActionButtonRule : MonoBehaviour, IPointerDownHandler
{
    public Color _activeColor;
    public Color _inActiveColor;

    protected Button _button;
    protected Image _image;

    /// <summary>
    /// Fetches the button and image before InitOnStart, so overrides can rely on both being set.
    /// </summary>
    private void Start()
    {
        _button = GetComponent<Button>();
        _image = GetComponent<Image>();

        InitOnStart();
    }

    public void SetSprite(bool state)
    {
        if (state)
        {
            _image.color = _activeColor;
        }
        else
        {
            _image.color = _inActiveColor;
        }
    }

    /// <summary>
    /// Switching to inactive or (back) active state
    /// </summary>
    /// <param name="state"></param>
    public void EnableButton(bool state)
    {
        SetSprite(state);
        EnableState(state);
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Any special data to initialize at start
    /// </summary>
    public virtual void InitOnStart()
    {
    }

    /// <summary>
    /// More post switch logic
    /// </summary>
    /// <param name="state"></param>
    public virtual void EnableState(bool state)
    {
        _button.enabled = state;
    }
}
