using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Turns the fortune wheel to a sector and reports it through OnSpinOver once the wheel stops.
/// Sectors are numbered from 1, in the order of Sectors.
/// </summary>
public class FortuneWheelManager : MonoBehaviour
{
    public Action<int> OnSpinOver;

    public FortuneWheelSector[] Sectors;
    public Transform wheel;
    public float spinTime = 4f;
    public int fullTurns = 5;

    private float _angle;

    /// <summary>
    /// -1 draws the sector at random, weighted by each sector's Probability.
    /// </summary>
    public void TurnWheel(int sector)
    {
        if (sector == -1)
        {
            sector = RandomSector();
        }
        StartCoroutine(Turn(sector));
    }

    int RandomSector()
    {
        int total = 0;
        foreach (var s in Sectors)
        {
            total += s.Probability;
        }
        int i = 0;
        for (int roll = Random.Range(0, total); roll >= Sectors[i].Probability; i++)
        {
            roll -= Sectors[i].Probability;
        }
        return i + 1;
    }

    /// <summary>
    /// Eases from the current angle through fullTurns whole turns to the sector's angle.
    /// </summary>
    IEnumerator Turn(int sector)
    {
        float from = _angle % 360f;
        float to = 360f * fullTurns + 360f / Sectors.Length * (sector - 1);
        for (float t = 0; t < spinTime; t += Time.deltaTime)
        {
            float p = t / spinTime;
            SetAngle(from + (to - from) * p * (2 - p));
            yield return null;
        }
        SetAngle(to);
        if (OnSpinOver != null)
        {
            OnSpinOver(sector);
        }
    }

    void SetAngle(float angle)
    {
        _angle = angle;
        wheel.localRotation = Quaternion.Euler(0, 0, angle);
    }
}
