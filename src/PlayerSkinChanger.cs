/// <summary>
/// Skin changer on the player's model (in the game and in the menu).
/// </summary>
public class PlayerSkinChanger : SkinChanger
{
}
