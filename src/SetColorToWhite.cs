/*
 * Apply resets the attached Image's tint to white; Start must run first to cache the Image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SetColorToWhite : MonoBehaviour {
    Image _img;
    // Use this for initialization
    void Start () {
        _img = GetComponent<Image>();
    }

    public void Apply()
    {
        _img.color = Color.white;
    }
}
