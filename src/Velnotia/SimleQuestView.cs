/*
 * Shows one quest selected by questId: its rewards and either a progress counter with icon or a
 * claim button. It redraws on enable and whenever SimpleQuestSystem reports an update for this id,
 * unsubscribing in OnDisable so a disabled view gets no updates. SimpleQuestSystem.Instance must
 * already be set when the view is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class SimleQuestView : MonoBehaviour
    {
        public int questId;

        public GameObject claimBtn;

        public Text itemCounter;

        public Image icon;

        public Text xpLabel;

        public Text coinsLabel;

        private void OnEnable()
        {
            UpdateView();
            SimpleQuestSystem.Instance.onQuestUpdated += UpdateData;
        }

        private void OnDisable()
        {
            SimpleQuestSystem.Instance.onQuestUpdated -= UpdateData;
        }

        /// <summary>
        /// Updates for other quest ids are ignored.
        /// </summary>
        private void UpdateData(int id)
        {
            if (id == questId)
            {
                UpdateView();
            }
        }

        public void UpdateView()
        {
            SimpleQuestSystem.SimpleQuest quest = SimpleQuestSystem.Instance.GetQuestById(questId);
            int itemCount = SimpleQuestSystem.Instance.GetItemCount(quest.itemNAme.name);
            xpLabel.text = quest.xpReward.ToString();
            coinsLabel.text = quest.coinsReward.ToString();
            // Once enough kills exist the counter and icon hide and the claim button shows; the
            // quest is reported done only when its claim button first shows.
            if (itemCount >= quest.killCount)
            {
                if (!claimBtn.activeSelf)
                {
                    AnalyticsController.Instance.QuestDone();
                }
                claimBtn.SetActive(true);
                itemCounter.gameObject.SetActive(false);
                icon.gameObject.SetActive(false);
                CanvasController.Instance.PulseQuestBtn(true);
            }
            else
            {
                claimBtn.SetActive(false);
                itemCounter.gameObject.SetActive(true);
                icon.gameObject.SetActive(true);
                // Example: 2 collected of a 5-kill quest shows "2/5".
                itemCounter.text = itemCount + "/" + quest.killCount;
            }
        }

        /// <summary>
        /// The click reaches ClaimQuest, which spends the items, pays the reward and replaces this
        /// quest id with a new one.
        /// </summary>
        public void Claim()
        {
            AnalyticsController.Instance.Claim();
            AudioManager.GetInstance().playSoundByKey("click");
            SimpleQuestSystem.Instance.ClaimQuest(questId);
        }
    }
}
