/*
 * Item view bound to CubSystem's current cub instead of a fixed member id.
 */
using UnityEngine;

public class CurrentCubView : FamilyItemView
{
    public override int GetCubId()
    {
        return CubSystem.CurrentCubId;
    }
}
