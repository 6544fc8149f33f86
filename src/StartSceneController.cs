/*
 * Start menu handlers: Play loads the desert scene through the loading scene controller, and each
 * social button records an analytics event before opening its page in the browser.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartSceneController : MonoBehaviour
{
	public StartSceneController ()
	{}

	public void PlayBtnAction()
	{
		Velnotia.LoadingSceneController.LoadScene("desert_scene");
	}

	public void OpenFb()
	{
		AnalyticsController.Instance.Fb();
		Application.OpenURL("https://www.facebook.com/ExampleStudioOfficial");
	}

	public void OpenTw()
	{
		AnalyticsController.Instance.Tw();
		Application.OpenURL("https://twitter.com/example_studio");
	}

	public void OpenVk()
	{
		AnalyticsController.Instance.Vk();
		Application.OpenURL("https://vk.com/examplestudio");
	}
}
