using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialog window: a text for the current line and a next button; DialogController fills it.
/// </summary>
public class BasicDialogView : MonoBehaviour
{
    public static BasicDialogView Instance;

    public GameObject window;

    public Text text;

    public Button nextButton;

    void Awake()
    {
        Instance = this;
    }
}
