using UnityEngine;

/// <summary>
/// A window that is shown and hidden by activating its own game object.
/// </summary>
public class ShowableWindow : MonoBehaviour
{
    public void ShowWindow()
    {
        gameObject.SetActive(true);
    }

    public void HideWindow()
    {
        gameObject.SetActive(false);
    }
}
