/// <summary>
/// Skin changer on a cub's model (in the scene and in the shared menu).
/// </summary>
public class CubSkinChanger : SkinChanger
{
}
