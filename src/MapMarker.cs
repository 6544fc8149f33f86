using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The icon that stands for this object on the map.
/// </summary>
public class MapMarker : MonoBehaviour
{
	public Sprite markerSprite;

	public Image MarkerImage;

	public void UpdateSprite()
	{
		MarkerImage.sprite = markerSprite;
	}
}
