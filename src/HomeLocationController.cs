/*
 * On start, adds the PlayerSettings scene on top of the current scene instead of replacing it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HomeLocationController : MonoBehaviour
{
	void Start()
	{
		SceneManager.LoadScene("PlayerSettings" , LoadSceneMode.Additive);
	}
}
