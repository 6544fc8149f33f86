/*
 * Shows SimpleQuestSystem's current quests as a UI list with one SimleQuestView for each quest id.
 * On enable, the list is rebuilt from GetCurrentQuestIds and the component subscribes to the quest
 * added and quest completed events. Those events add a view, or destroy the view with the matching
 * id. questViews is the only record of the spawned views, and ClearList and OnQuestCompleted both
 * rely on it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Velnotia
{
    public class QuestListController : MonoBehaviour 
    {

        public GameObject questViewPrefab;
        public ContentSizeFitter list;

        List<SimleQuestView> questViews = new List<SimleQuestView>();


        void OnEnable()
        {
            // The list is rebuilt on every enable because events raised while the component was
            // disabled were not heard.
            UpdateData();

            SimpleQuestSystem.Instance.onQuestAdded += OnQuestAdded;        
            SimpleQuestSystem.Instance.onQuestCompleted += OnQuestCompleted;
        }

        void OnDisable()
        {
            SimpleQuestSystem.Instance.onQuestAdded -= OnQuestAdded;   
            SimpleQuestSystem.Instance.onQuestCompleted -= OnQuestCompleted;
        }

        void ClearList()
        {
            foreach (var questView in questViews)
            {
                Destroy(questView.gameObject);
            }
            questViews.Clear();
        }

        void UpdateData()
        {
            FillList();
        }

        void FillList()
        {
            ClearList();
            List<int> ids = SimpleQuestSystem.Instance.GetCurrentQuestIds();

            foreach (int id in ids)
            {
                SimpleQuestSystem.SimpleQuest quest = SimpleQuestSystem.Instance.GetQuestById(id);
                AddQuestToList(quest, id);
            }
        }


        void AddQuestToList(SimpleQuestSystem.SimpleQuest q, int id)
        {
            GameObject go = Instantiate<GameObject>(questViewPrefab);
            SimleQuestView view = go.GetComponent<SimleQuestView>();
            RectTransform rt = go.GetComponent<RectTransform>();
            rt.SetParent(list.GetComponent<RectTransform>());
            // SetParent keeps the world transform by default, which can change the local scale, so
            // the scale is reset to one.
            rt.transform.localScale = Vector3.one;


            view.questId = id;
            view.icon.sprite = q.icon;
            view.UpdateView();
            questViews.Add(view);
        }

        void OnQuestAdded(int id)
        {
            SimpleQuestSystem.SimpleQuest quest = SimpleQuestSystem.Instance.GetQuestById(id);
            AddQuestToList(quest, id);
        }

        void OnQuestCompleted(int id)
        {
            // Only the first view with that id is removed; an unknown id leaves the list
            // unchanged.
            int foundIndex = -1;
            for (int i = 0; i < questViews.Count; ++i)
            {
                if (questViews[i].questId == id)
                {
                    Destroy(questViews[i].gameObject);
                    foundIndex = i;
                    break;
                }
            }

            if (foundIndex >= 0)
            {
                questViews.RemoveAt(foundIndex);
            }
        }
    }
}
