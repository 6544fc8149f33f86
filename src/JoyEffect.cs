/*
 * Destroys its own GameObject five seconds after Start.
 */
#region

using UnityEngine;

#endregion

public class JoyEffect : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject,5);
    }
}
