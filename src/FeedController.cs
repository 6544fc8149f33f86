/*
 * Keeps the draggable meat piece and the counter in step with RpgData.MeatCount and carries out a
 * feeding. Eat spends one meat if there is any and spawns a fresh piece while meat remains. It
 * then fires OnEat, feeds the current cub and refreshes the counter.
 */
#region

using System;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class FeedController : MonoBehaviour
{
    public static FeedController Instance;
    public Transform positionOfHam;
    public GameObject RootMeat;

    public GameObject HamInstnce;
    public Text counter;

    private GameObject _lastHam;
    public Action OnEat;

    
    private void Awake()
    {
        Instance = this;
    }

    public void InitMeatSprite()
    {
        if (_lastHam != null)
        {
            // Only one meat piece is kept; the previous one is destroyed before a new one may be
            // spawned.
            Destroy(_lastHam);
        }
        RootMeat.SetActive(true);
        if (RpgData.MeatCount > 0)
        {
            InstantiateMeat();
        }
        UpdateMeatNumber();
    }

    public void Eat()
    {
        if (RpgData.MeatCount > 0)
        {
            RpgData.ReduceMeat(1);
           
            if (RpgData.MeatCount >= 1)
            {              
                InstantiateMeat();
            }
            AnalyticsController.Instance.FeedChildFood();
        }
        else
        {
            Debug.Log("cant' eat there are no food availble");
        }




        // OnEat and CubSystem.FeedCurrentCub run even when no meat was available.
        if (OnEat!=null)
        {
            OnEat();
        }
        else
        {
            Debug.Log("No OnEat subscribers");
        }
        CubSystem.FeedCurrentCub();
        UpdateMeatNumber();
    }

    void InstantiateMeat()
    {

        // Parented under positionOfHam and keeps the prefab's local placement, because
        // instantiateInWorldSpace is false.
        _lastHam =Instantiate(HamInstnce, positionOfHam, false) as GameObject;
    }

    

    private void UpdateMeatNumber()
    {
        counter.text = RpgData.MeatCount +string.Empty;
    }
}
