/*
 * Each Press swaps the Image between the Pressed and Active sprites. Re-enabling resets the flag
 * to true without changing the sprite shown.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SpriteChanger : MonoBehaviour
{
  private Image _img;

  public Sprite Active;
  public Sprite Pressed;

  private bool _active = true;

  void OnEnable()
  {
    _active = true;
  }

  // Use this for initialization
  private void Start()
  {
    _img = GetComponent<Image>();
  }

  public void Press()
  {
    _img.sprite =  _active ? Pressed : Active;
    _active = !_active;
  }
}
