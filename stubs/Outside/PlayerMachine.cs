// Stands in for the character controller asset (global namespace): PlayerInputController holds the
// current input, PlayerMachine walks its transform by it.
using UnityEngine;

/// <summary>
/// One frame's input for the character.
/// </summary>
public struct PlayerInput
{
    public Vector3 MoveInput;
    public Vector3 MouseInput;
    public bool JumpInput;
}

/// <summary>
/// Holds the input that the player's controller writes and the machine reads.
/// </summary>
public class PlayerInputController : MonoBehaviour
{
    public static PlayerInputController Instance;

    public PlayerInput Current;

    private void Awake()
    {
        Instance = this;
    }
}

/// <summary>
/// Moves its transform by the current move input at WalkSpeed units a second, each physics step.
/// </summary>
public class PlayerMachine : MonoBehaviour
{
    public float WalkSpeed;

    private void FixedUpdate()
    {
        transform.position += PlayerInputController.Instance.Current.MoveInput * WalkSpeed * Time.deltaTime;
    }
}
