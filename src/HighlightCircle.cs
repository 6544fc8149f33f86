/*
 * Sprite highlight that is hidden in Awake and is afterwards shown or hidden only by turning its
 * renderer on or off.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class HighlightCircle : MonoBehaviour
{
    SpriteRenderer _sprite;

    void Awake()
    {
        _sprite = GetComponent<SpriteRenderer>();
        _sprite.enabled = false;
    }

    public void Enable()
    {
        _sprite.enabled = true;
    }

    public void Disable()
    {
        _sprite.enabled = false;
    }
}
