/*
 * Marks one button in a tab row as pressed and all others as active by swapping each button's
 * Image sprite for the ones on its BottomButtonTab.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomButtonGroupController : MonoBehaviour
{
    public Button[] buttons;

    public void SetPressed(int index)
    {
        for (var i = 0; i < buttons.Length; i++)
        {
            if (i == index)
            {
                buttons[i].GetComponent<Image>().sprite = buttons[i].gameObject.GetComponent<BottomButtonTab>().Pressed;
            }
            else
            {
                buttons[i].GetComponent<Image>().sprite = buttons[i].gameObject.GetComponent<BottomButtonTab>().Active;
            }
        }
    }

    /// <summary>
    /// The current skin index is used as the button index; an index matching no button leaves every
    /// button active.
    /// </summary>
    public void SetCurrentSelectedSkin()
    {
        var currentSkinIndex = SkinManager.Instance.GetCurrentSkinData();
        SetPressed(currentSkinIndex);
        CanvasController.Instance.SetStateSkinPrice(false);
    }
}
