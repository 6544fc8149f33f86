using UnityEngine;

/// <summary>
/// Has no members; the player keeps a reference to it.
/// </summary>
public class WeaponController : MonoBehaviour
{
}
