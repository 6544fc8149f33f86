/*
 * Declares no members and adds no behaviour beyond being a MonoBehaviour.
 */
using UnityEngine;

public class PlayerPosMarker : MonoBehaviour
{
}
