/*
 * Builds the family list UI, with one FamilyItemView for each cub in CubSystem placed under the
 * list container. The whole list is rebuilt from scratch on enable and whenever a cub is released.
 * A newly added cub is appended through CubSystem.OnCubAdded. Both events are listened to only
 * while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FamilyListController : MonoBehaviour
{

    public GameObject viewPrefab;
    public ContentSizeFitter list;
    public bool isTestMode;

    public GameObject ShowListBtn;

    private List<FamilyItemView> cubViews = new List<FamilyItemView>();

    void ClearList()
    {
        foreach (var member in cubViews)
        {
            Destroy(member.gameObject);
        }
        cubViews.Clear();
    }

    void Awake()
    {
        // CubSystem is initialised in Awake, which runs before OnEnable fills the list from it.
        CubSystem.Init();
    }

    void FillList()
    {
        ClearList();
        int[] cubIds = CubSystem.GetCubIds();

        foreach (int id in cubIds)
        {
            CubData cubData = CubSystem.GetCubeById(id);
            AddCubToList(cubData);
        }
    }

    public void AddCub(string cubName)
    {
        CubSystem.AddCub(cubName);
    }

    public void AddCubToList(CubData data)
    {
        viewPrefab.GetComponent<FamilyItemView>().memberId = data.id;
        GameObject go = Instantiate<GameObject>(viewPrefab);
        FamilyItemView fam = go.GetComponent<FamilyItemView>();
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(list.GetComponent<RectTransform>());
        // SetParent keeps the world transform by default, which can change the local scale, so the
        // scale is reset to one.
        rt.transform.localScale = Vector3.one;
        SetViewFromData(fam, data);
        cubViews.Add(fam);
    }

    private void SetViewFromData(FamilyItemView view, CubData data)
    {
        view.memberName.text = data.cubName;
        view.memberId = data.id;

        view.generalProgressBar.SetProgress(data.progress);
        view.hungerBar.SetProgress(data.hungerLevel);
        view.happinessBar.SetProgress(data.joyLevel);
        view.healthBar.SetProgress(data.health);

        // Any cub at full progress makes the family button pulse; a cub below 1 never turns the
        // pulse off here.
        NotifyUI(data.progress);
    }

    void OnEnable()
    {
        UpdateData();

        CubSystem.OnCubAdded += AddCubToList;        
        CubSystem.OnCubReleased += UpdateData;
	}    

    void OnDisable()
    {
        CubSystem.OnCubAdded -= AddCubToList;
        CubSystem.OnCubReleased -= UpdateData;
    }


    void UpdateData()
    {
        FillList();
    }

    void NotifyUI(float progress)
    {
        if (progress == 1)
        {
            CanvasController.Instance.PulseFamilyBtn(true);
        }
    }
}
