/*
 * Holds the normal and pressed sprites for one bottom tab button.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomButtonTab : MonoBehaviour {

    public Sprite Active;
    public Sprite Pressed;
}
