/*
 * Shows one cub's name and its general, hunger, happiness and health bars, and offers actions on
 * that cub: making it current and opening its stats window, opening the skin changer, and
 * releasing it. The inherited memberId picks the cub and is set by FamilyListController when it
 * builds the list. A general progress of exactly 1 swaps the progress bars for the release button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FamilyItemView : AbstractCubView
{
    public Text memberName;

    public ProgressBarGradient generalProgressBar;
    public ProgressBarGradient hungerBar;
    public ProgressBarGradient happinessBar;
    public ProgressBarGradient healthBar;

    public GameObject rootStats;
    public GameObject rootProgress;

    public Button ReleaseBtn;

    public override void UpdateHungerBar(float level)
    {
        hungerBar.SetProgress(level);
    }

    public override void UpdateJoyBar(float level)
    {
        happinessBar.SetProgress(level);
    }

    public override void UpdateHealthBar(float level)
    {
        healthBar.SetProgress(level);
    }

    public override void UpdateGeneralBar(float level)
    {
        generalProgressBar.SetProgress(level);

        // This is an exact float comparison: only a value of exactly 1 shows the release button,
        // so 0.999 keeps the bars.
        if (level == 1)
        {
            if (ReleaseBtn != null)
            {
                ReleaseBtn.gameObject.SetActive(true);
            }
            SetActiveProgressBars(false);
        }
        else
        {
            if (ReleaseBtn != null)
            {
                ReleaseBtn.gameObject.SetActive(false);
            }
            SetActiveProgressBars(true);
        }
    }


    public override void UpdateOtherStats(CubData data)
    {
        memberName.text = data.cubName;
    }


    public void SetCurrentMemberId()
    {
        // CubSystem is always updated; the sound, the analytics event and the stats window follow
        // only when a CubesManager exists in the scene.
        CubSystem.CurrentCubId = memberId;
        if (CubesManager.Instance != null)
        {
            CubesManager.Instance.CurrentCubId = memberId;

            Velnotia.AudioManager.GetInstance().playSoundByKey("click");

            AnalyticsController.Instance.CubStatsOpen();

            CanvasController.Instance.ShowCubStatsWindow();
        }
    }


    public void ShowChangeSkinView()
    {
        
        // Resets the shared menu model's holder id before the lookup below, so that model cannot
        // match memberId and be picked as the in-game cub.
        GeneralActions.Instance.SharedCubMenuGO.GetComponent<CubIdHolder>().Id = "default_value";

        // In the Home scene the view acts on the current cub instead of its own member, and
        // memberId is overwritten with that cub's id.
        if (Velnotia.LoadingSceneController.CurrentSceneName == "Home")
            memberId = CubSystem.CurrentCubId;

        List<CubIdHolder> list = FindAllCubsModel();
        CubIdHolder tempCubIdHolder = list.Find(x => x.Id == memberId.ToString());
        // If no scene cub carries the id, GameSkinChanger keeps its earlier value.
        if (tempCubIdHolder != null)
            SkinManager.Instance.GameSkinChanger = tempCubIdHolder.gameObject.GetComponent<CubSkinChanger>();

        GeneralActions.Instance.ShowCubInViewWindow(memberId);
        SkinManager.Instance.MenuSkinChanger = GeneralActions.Instance.SharedCubMenuGO.GetComponent<CubSkinChanger>();
        SkinManager.Instance.SetCurrentSkin();
      
        
        CanvasController.Instance.SetCubSkinChangerView(true);
    }

    List<CubIdHolder> FindAllCubsModel()
    {
        List<CubIdHolder> tempList = new List<CubIdHolder>();
        CubIdHolder[] tempArray = FindObjectsOfType<CubIdHolder>();
        for (int i = 0; i < tempArray.Length;++i)
            tempList.Add(tempArray[i]);

        return tempList;
    }

    public void ReleaseCurrentCub()
    {
        // Releases the cub from CubSystem first, then removes its scene object through
        // CubesCreator when one exists.
        CubSystem.ReleaseCub(memberId);

        if (CubesCreator.Instance != null)
        {
            CubesCreator.Instance.RealeaseCub(memberId);
        }
    }


    void SetActiveProgressBars(bool state)
    {
        if (rootProgress != null)
            rootProgress.SetActive(state);
    }



}
