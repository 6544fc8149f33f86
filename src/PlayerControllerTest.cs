/// <summary>
/// Where the animals' AI finds the player.
/// </summary>
public static class PlayerControllerTest
{
	public static AnimalBehaviorTest playerObject
	{
		get
		{
			return RpgPlayerController.Instance.BEHAVIOR;
		}
	}
}
