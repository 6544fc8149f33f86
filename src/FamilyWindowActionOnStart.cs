/*
 * Shows or hides the assigned window once at Start, as chosen by IsShowWindow.
 */
#region

using UnityEngine;

#endregion

public class FamilyWindowActionOnStart : MonoBehaviour
{
    public bool IsShowWindow;
    public ShowableWindow window;

    private void Start()
    {
        if (IsShowWindow)
        {
            window.ShowWindow();
        }
        else
        {
            window.HideWindow();
        }
    }
}
