/*
 * Spawns one prefab instance for each cub and keeps them in a dictionary keyed by cub id, so other
 * code can look up or destroy a cub's scene object. Start builds objects for the cubs already in
 * CubDatabase. Cubs added later arrive through CubSystem.OnCubAdded, which is listened to only
 * between OnEnable and OnDisable. The static Instance points at the last object that ran Awake.
 */
using Velnotia.SimEngine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CubesCreator : MonoBehaviour {

    /// <summary>
    /// Keyed by cub id. Dictionary.Add throws on a duplicate id, and GetCub throws for an unknown
    /// one.
    /// </summary>
    Dictionary<int, GameObject> cubes = new Dictionary<int, GameObject>();
    public static CubesCreator Instance;
    public Vector3 spawn;
    public GameObject CubPrefab;

    void OnEnable()
    {
        CubSystem.OnCubAdded += AddCub;
    }

    void Awake()
    {
        Instance = this;
    }

    void Start () 
    {
        for (int i = 0; i < CubDatabase.cubIds.Count; i++)
        {
            AddCub(CubDatabase.cubData[CubDatabase.cubIds[i]]);
        }
    }

    public GameObject GetCub(int id)
    {
        return cubes[id];
    }

    public void ReleaseCurrentCub()
    {
        RealeaseCub(CubSystem.CurrentCubId);
    }

    public bool RealeaseCub(int id)
    {
        bool removedFromCubsData = CubDatabase.cubData.Remove(id);
        Destroy(cubes[id]);
        bool isRemoved = cubes.Remove(id);

        AnalyticsController.Instance.ReleaseCub();

        // True only when the id was present both in CubDatabase.cubData and in the local
        // dictionary.
        return removedFromCubsData && isRemoved;
    }

    void AddCub(CubData data)
    {
        // The copy is named after Instantiate, so it carries the cub's name without "(Clone)".
        GameObject cub = (GameObject)Instantiate(CubPrefab, spawn, Quaternion.Euler(Vector3.zero));
        ConfigCub(cub, data);
        CubIdHolder cubIdHolder = cub.GetComponent<CubIdHolder>();
        // The holder id is the cub id as a string; FamilyItemView finds cubs by comparing it with
        // memberId.ToString().
        cubIdHolder.Id = data.id.ToString();
        cub.GetComponent<CubController>().CubId = data.id;
        cubes.Add(data.id, cub);

        // HACK
        // need to check rated cubs count for showing "Missing feature?"
        if (RpgData.TotalCubsRised != 0 && RpgData.TotalCubsRised % 2 == 0 && !RpgData.IsRated && RateController.Instance != null)
        {
            RateController.Instance.TryRateGame();
        }
    }

    void ConfigCub(GameObject cub, CubData data)
    {
        Stats stats = cub.GetComponent<Stats>();
        stats.name = data.cubName;
    }

    void OnDisable()
    {
        CubSystem.OnCubAdded -= AddCub;
    }
}
