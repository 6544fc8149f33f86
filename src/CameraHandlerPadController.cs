/*
 * Counts how many pointers are currently pressed on this pad: each down adds one and each up
 * removes one, and IsNumberOfTouchesInZone compares that count exactly. Instance is set in Awake,
 * and ImageCenter returns the image's position captured once at Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraHandlerPadController : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    public Vector3 ImageCenter
    {
        get { return m_Center; }
    }

    public static CameraHandlerPadController Instance;

    Vector3 m_Center;
    Image m_Image;
    private int touchesInZone;

    void Awake()
    {
        Instance = this;
    }

    void Start ()
	{
	    m_Image = GetComponent<Image>();
	    m_Center = m_Image.transform.position;
	}

    public void OnPointerDown(PointerEventData data)
    {
        touchesInZone++;
    }

    public void OnPointerUp(PointerEventData data)
    {
        touchesInZone--;
    }

    public bool IsNumberOfTouchesInZone(int number)
    {
        return touchesInZone == number;
    }
}
