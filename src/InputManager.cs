/*
 * Holds references to the on-screen buttons and a joystick number. On each physics step it applies
 * two-finger pinch zoom to the main camera's field of view whenever CameraHandlerPadController
 * reports two touches in its zone. The joystick helpers build Unity key names from joystickNumber.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputManager : MonoBehaviour
{
	public AbstractButton incAttackBtn;
	public AbstractButton lookAtEnemyBtn;
	public AbstractButton attackBtn;
	public AbstractButton healButton;
	public AbstractButton manaButton;
	
	[Header("Camera Handler")]
	[Space(5)]
	public Camera mainCamera;
	private Transform target;
	private float Xsensitivity = 1.0f;
	private float Ysensitivity = 1.0F;
	
	public int joystickNumber = 1;
	public float perspectiveZoomSpeed = 0.5f;
	private Vector3 m_CamForward;
	private Vector3 m_Move;
	private Vector3 m_Center;
	private Vector2 m_PreviousTouchPos;

	public enum JoystickButton
	{
		A,
		B,
		X,
		Y,
		RB,
		LB
	}
	
	void Start()
	{
		target = mainCamera.transform;
	}

	void FixedUpdate()
	{
		checkCameraFieldOfViewDistance();
	}
	
	bool JoystickBtnA()
	{
		// With joystickNumber 1, this checks the key "joystick 1 button 0" for the frame in which
		// it went down.
		return Input.GetKeyDown("joystick " + joystickNumber + " button 0");
	}
	
	bool JoystickBtnB()
	{
		return Input.GetKeyDown("joystick " + joystickNumber + " button 1");
	}
	
	bool JoystickBtnX()
	{
		return Input.GetKeyDown("joystick " + joystickNumber + " button 2");
	}
	
	bool JoystickBtnY()
	{
		return Input.GetKeyDown("joystick " + joystickNumber + " button 3");
	}
	
	bool JoystickLB()
	{
		return Input.GetKeyDown("joystick " + joystickNumber + " button 4");
	}
	
	bool JoystickRB()
	{
		return Input.GetKeyDown("joystick " + joystickNumber + " button 5");
	}

	/// <summary>
	/// Example of the pinch zoom: fingers that were 300 pixels apart and are now 200 apart give a
	/// difference of 100. Times 0.5, that adds 50 to the field of view and widens it, and the
	/// result is clamped between GeneralActions.FAR (60) and 100.
	/// </summary>
	void checkCameraFieldOfViewDistance()
	{
		if(CameraHandlerPadController.Instance.IsNumberOfTouchesInZone(2))
		{
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);

			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
			
			var prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			var touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
			
	        float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
	        mainCamera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
	        mainCamera.fieldOfView = Mathf.Clamp(mainCamera.fieldOfView, GeneralActions.FAR, 100f);
		}
	}

	private float x = 0.0f;
	private float y = 0.0f;
	private float distance = 10.0f;
	private float xSpeed = 250.0f;
	private float ySpeed = 120.0f;
	private float yMinLimit = -20f;
	private float yMaxLimit = 80f;
	private int xsign = 1;
}
