using UnityEngine;

/// <summary>
/// Follows the player: fixed behind it, or free, keeping its own heading, as RpgData.IsCameraFixed
/// says.
/// </summary>
public class RpgCameraController : MonoBehaviour
{
	public static RpgCameraController Instance;

	public float distance = 8f;
	public float height = 4f;

	private bool _isFixed;
	private Vector3 _dir = Vector3.forward;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		RpgData.OnCameraModeChanged += OnCameraModeChanged;
		OnCameraModeChanged();
	}

	void OnDisable()
	{
		RpgData.OnCameraModeChanged -= OnCameraModeChanged;
	}

	void OnCameraModeChanged()
	{
		_isFixed = RpgData.IsCameraFixed;
	}

	/// <summary>
	/// Turns the camera to look along dir at the player.
	/// </summary>
	public void LookAtVec(Vector3 dir)
	{
		dir.y = 0f;
		_dir = dir.normalized;
		Follow();
	}

	void Update()
	{
		if(_isFixed)
		{
			_dir = RpgPlayerController.Instance.transform.forward;
			_dir.y = 0f;
			_dir = _dir.normalized;
		}
		Follow();
	}

	void Follow()
	{
		Vector3 target = RpgPlayerController.Instance.transform.position;
		transform.position = target - _dir * distance + Vector3.up * height;
		transform.LookAt(target);
	}
}
