using UnityEngine;

/// <summary>
/// Marks a cub model with the id of the cub it shows.
/// </summary>
public class CubIdHolder : MonoBehaviour
{
    public string Id;
}
