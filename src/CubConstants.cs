/// <summary>
/// Start and end scale bounds for a cub, as float constants.
/// </summary>
public class CubConstants
{
    public const float startScale = 0.3387014f;
    public const float endScale = 0.5771464f;
}
