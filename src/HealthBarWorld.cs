/*
 * Scales a world-space health bar along x to show a fraction of health, relative to the width the
 * bar had in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBarWorld : MonoBehaviour
{
	public GameObject BarBg;
	public GameObject HealthBar;
	private float _startScale;
	private Vector3 _scale;

	void Awake()
	{
		_startScale = HealthBar.transform.localScale.x;
		_scale = HealthBar.transform.localScale;
	}
	
	public void SetHealthLevel(float level)
	{
		// The level is clamped to the range 0 to 1 with a warning; a level of 0.4 on a starting
		// width of 2 gives x = 0.8.
		if(level > 1.0f) {
			level = 1;
			Debug.LogWarning("Health level can't be > 1");
		}
		
		if(level < 0.0f) {
			level = 0;
			Debug.LogWarning("Health level can't be < 0");
		}
		
		_scale.x = _startScale * level;
		HealthBar.transform.localScale = _scale;
	}
}
