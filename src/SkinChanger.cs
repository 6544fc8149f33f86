using UnityEngine;

/// <summary>
/// Base of the player and cub skin changers: shows the chosen skin of its model and hides the
/// others.
/// </summary>
public abstract class SkinChanger : MonoBehaviour
{
    public GameObject[] skins;

    public void ShowSkin(int index)
    {
        for (int i = 0; i < skins.Length; i++)
        {
            skins[i].SetActive(i == index);
        }
    }
}
