using UnityEngine;

/// <summary>
/// Applies the saved skin to the model in the game and to its copy in the menu.
/// </summary>
public class SkinManager : MonoBehaviour
{
    private const string CurrentSkinKey = "velnotia_current_skin";

    public static SkinManager Instance;

    public SkinChanger GameSkinChanger;
    public SkinChanger MenuSkinChanger;

    void Awake()
    {
        Instance = this;
    }

    public int GetCurrentSkinData()
    {
        return PlayerPrefs.GetInt(CurrentSkinKey, 0);
    }

    /// <summary>
    /// The game changer is null until one is set (FamilyItemView sets it only when a scene model has
    /// the cub's id); only the menu changer is then updated.
    /// </summary>
    public void SetCurrentSkin()
    {
        int skin = GetCurrentSkinData();
        if (GameSkinChanger != null)
        {
            GameSkinChanger.ShowSkin(skin);
        }
        MenuSkinChanger.ShowSkin(skin);
    }
}
