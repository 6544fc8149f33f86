/*
 * Fades a centered top-of-screen message in while showing is on and out while it is off. Callers
 * set the text and the flag, and OnGUI applies the fade and draws the label. Mouse clicks lock and
 * hide the cursor, and Escape frees it.
 */
using UnityEngine;

public class ControlsTutorial : MonoBehaviour
{
	private int w = 550;
	private int h = 100;
	
	private bool showMsg;
	private string message = string.Empty;
	private Rect textArea;
	private GUIStyle style;
	private Color textColor;
	
	void Awake()
	{
		style = new GUIStyle();
		style.alignment = TextAnchor.MiddleCenter;
		style.fontSize = 36;
		style.wordWrap = true;
		
		textColor = Color.white;
		textColor.a = 0;
		
		// The box is placed once here: on a screen 1920 pixels wide, x = (1920 - 550) / 2 = 685.
		textArea = new Rect((Screen.width - w) / 2, 0, w, h);
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{ 
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}
		
		if(Input.GetKeyDown("escape"))
		{
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true; 
		}
	}
	
	void OnGUI()
	{
		if(showMsg)
		{
			// Alpha moves by 0.5 per second, so a full fade in or out takes about two seconds.
			if(textColor.a <= 1)
				textColor.a += 0.5f * Time.deltaTime;
		}
		else
		{
			if(textColor.a > 0 )
				textColor.a -= 0.5f * Time.deltaTime;
		}
		
		style.normal.textColor = textColor;
		GUI.Label(textArea, message, style);
	}
	
	public void setShowMsg(bool show)
	{
		showMsg = show;
	}
	
	public void setMessage(string msg)
	{
		message = msg;
	}
}
