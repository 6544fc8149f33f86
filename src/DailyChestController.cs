/*
 * Reward chest that reacts when the player enters its trigger and asks SnowmanBossController.I
 * which window to show. The chest opens and shows the reward only if the event was completed
 * during this session, as flagged by SetEventCompleted.
 */
using Velnotia;
using System.Collections;
using UnityEngine;

public class DailyChestController : MonoBehaviour
{
    public Animator animator;
    [HideInInspector]
    public bool _isOpened;
    /// <summary>
    /// Kept only in memory, so after a restart a completed event leads to the come-back window, not
    /// a reward.
    /// </summary>
    bool _eventCompletedNow;

    void Awake()
    {
    }

    public void SetOpened()
    {
        _isOpened = true;
        animator.SetTrigger("HasOpened");
    }

    public void SetEventCompleted()
    {
        _eventCompletedNow = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!RpgUtils.IsPlayer(other.gameObject))
        {
            return;
        }
        bool evCompleted = SnowmanBossController.I.EventCompleted();
        if (!evCompleted)
        {
            SnowmanBossController.I.ShowQuestInProgressWindow();
        }
        else if(!_isOpened && evCompleted && _eventCompletedNow)
        {
            SetOpened();
            ShowGetRewardWindow();
            _eventCompletedNow = false;
        }
        else
        {
            SnowmanBossController.I.ShowComeBackInWindow();
        }
        
    }

    void ShowGetRewardWindow()
    {
        StartCoroutine(ShowRewardWindowCoroutine());
    }

    IEnumerator ShowRewardWindowCoroutine()
    {
        yield return new WaitForSeconds(2);
        SnowmanBossController.I.ShowRewardWindow();
    }
}
