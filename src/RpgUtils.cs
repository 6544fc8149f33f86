/*
 * Static helpers for combat feedback and player queries. They build floating damage text, place
 * labels on top of a collider, and decide whether a target is in reach and in front.
 */
using UnityEngine;

public class RpgUtils
{

    public static void SpawnDamageLabel(GameObject o, GameObject prefab, int damage, bool crit = false)
    {
        string text = string.Empty;

        if(crit)
        {
            text += "Crit! ";
        }

        text += "-" + damage;

        SpawnLabelOverObject(o, prefab, text);
    }


    public static void SpawnLabelOverObject(GameObject o, GameObject prefab, string textVal)
    {
        // The object needs a Collider, and the prefab needs a TextMesh in its children. The label
        // sits half the collider's height above the object's pivot.
        Collider col = o.GetComponent<Collider>();
        float halfHeight = col.bounds.size.y / 2f;

        Vector3 labelPos = o.transform.position;
        labelPos.y += halfHeight;


        GameObject newLabel = GameObject.Instantiate(prefab);
        newLabel.transform.position = labelPos;
        TextMesh labelText = newLabel.GetComponentInChildren<TextMesh>();
        labelText.text = textVal;
    }
        

    public static float DistanceToPlayer(GameObject o)
    {
        return Vector3.Distance(o.transform.position, RpgPlayerController.Instance.transform.position);
    }

    public static bool IsPlayer(GameObject o)
    {
        return RpgPlayerController.Instance.gameObject == o;
    }

    public static CombatData GetCombatData(GameObject main, GameObject nearest, float hitDistance, float hitAngle)
    {
        CombatData data = new CombatData();

        float distance = Vector3.Distance(main.transform.position, nearest.transform.position);
        // Vector3.Angle is unsigned (0 to 180), so hitAngle applies to both sides. A hitAngle of
        // 45 admits a 90-degree cone ahead, and distance is measured between pivots.
        float angle = Vector3.Angle(main.transform.forward, nearest.transform.position - main.transform.position);

        data.Distance = distance;
        data.Angle = angle;

        data.CanAttack = distance <= hitDistance && angle <= hitAngle;

        return data;
    }
}
