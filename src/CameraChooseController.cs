/*
 * Toggles between fixed and free camera on press: it plays a click sound, flips
 * RpgData.IsCameraFixed and then shows the matching sprite, which Start also sets from the stored
 * flag.
 */
using Velnotia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class CameraChooseController : MonoBehaviour,IPointerDownHandler
{
    public Sprite Fixed;
    public Sprite Free;

    private Image _image;

    void Start()
    {
        _image = GetComponent<Image>();

        SetCorrectSprite();
    }

    private void SetCorrectSprite()
    {
        if (RpgData.IsCameraFixed)
        {
            _image.sprite = Fixed;
        }
        else
        {
            _image.sprite = Free;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        AudioManager.GetInstance().playSoundByKey("click");
        RpgData.IsCameraFixed = !RpgData.IsCameraFixed;
        SetCorrectSprite();
    }
}
