/*
 * Links an NPC to the current quest in QuestController. CheckQuestState runs at start and on every
 * quest state change, and shows the sign and quest marker when this NPC gives the quest, receives
 * it back, or is the talk target. Entering the trigger opens the matching quest dialog, or a
 * random idle dialog, and turns the player and the camera toward the NPC. When a quest dialog it
 * opened ends, DialogEnded moves the quest from AVAILABLE to ACTIVE, from COMPLETED to CLOSED, or,
 * for a talk quest, from ACTIVE to COMPLETED.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class NpcName
{
    public string name;
}

[RequireComponent(typeof(MapMarker))]
public class NpcController : MonoBehaviour
{
    /// <summary>
    /// Matched by string against the quest's npcName and talkTarget names, so two NPCs with the
    /// same name both match.
    /// </summary>
    public NpcName npcName;

    public GameObject sign;
  
    public List<DialogName> idleDialogs;

    QuestController _qc;
    DialogController _dc;

    /// <summary>
    /// Set only when this NPC opens a quest dialog, so DialogEnded ignores dialogs started by other
    /// NPCs and idle chatter.
    /// </summary>
    bool _isTalking = false;

    MapMarker _marker;

    public Sprite regular;
    public Sprite quest;

    void Start()
    {
        _marker = GetComponent<MapMarker>();
        SetRegularMarker();

        _dc = DialogController.Instance;
        _qc = QuestController.Instance;
        _qc.OnQuestStateChanged += CheckQuestState;

       

        _dc.OnDialogEnded += DialogEnded;
        CheckQuestState();
    }

    void SetRegularMarker()
    {
        _marker.markerSprite = regular;
        _marker.UpdateSprite();
    }

    void SetQuestMarker()
    {
        _marker.markerSprite = quest;
        _marker.UpdateSprite();
    }

    void OnDestroy()
    {
        if (_qc != null) {
            _qc.OnQuestStateChanged -= CheckQuestState;
        }
        if (_dc != null) {
            _dc.OnDialogEnded -= DialogEnded;
        }
    }

    void DialogEnded(string dialogId)
    {
        // DialogEnded hears the end of every dialog; _isTalking limits state changes to dialogs
        // this NPC opened, and the dialogId checks limit them to the dialog the quest expects.
        if (_isTalking) {
            _isTalking = false;
        
            sign.SetActive(false);
            SetRegularMarker();

            Quest q = _qc.CurrentQuest;
            if (q == null) return;
            if (q != null) {
                // Only one branch runs, so a single dialog end moves the quest by at most one
                // state; for example, ending startDialog on an AVAILABLE quest makes it ACTIVE
                // without also completing it.
                if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_AVAILABLE && q.npcName.name == npcName.name && dialogId == q.startDialog.name) {
                    _qc.SetCurrentQuestState(QuestController.QuestState.QUEST_ACTIVE);
                }

                else if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_COMPLETED && q.npcName.name == npcName.name && dialogId == q.endDialog.name) {
                    _qc.SetCurrentQuestState(QuestController.QuestState.QUEST_CLOSED);
                }

                else if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_ACTIVE && q.type == Quest.QuestType.TALK && q.talkTarget.name == npcName.name && dialogId == q.talkDialog.name) {
                    _qc.SetCurrentQuestState(QuestController.QuestState.QUEST_COMPLETED);
                }
            }
        }
    }
  
    public void CheckQuestState()
    {
        // Resets to the plain look first, so an NPC that no longer matches the quest loses its
        // sign and marker.
        sign.SetActive(false);
        SetRegularMarker();

        Quest q = _qc.CurrentQuest;
        if (q == null) return;
        if (q != null) {

           
            
            if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_AVAILABLE && q.npcName.name == npcName.name) {
                sign.SetActive(true);
                SetQuestMarker();
            }
        
            if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_COMPLETED && q.npcName.name == npcName.name) {
                sign.SetActive(true);
                SetQuestMarker();
            }
        
            if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_ACTIVE && q.type == Quest.QuestType.TALK && q.talkTarget.name == npcName.name) {
                sign.SetActive(true);
                SetQuestMarker();
            }
        }
    }
  
    void OnTriggerEnter(Collider other)
    {
        if (!RpgUtils.IsPlayer(other.gameObject)) return;

        Quest q = _qc.CurrentQuest;
        // With no current quest nothing happens, not even an idle dialog.
        if (q == null) return;

        Vector3 dir = -transform.forward;

        RpgPlayerController.Instance.transform.LookAt(transform);

        if (q != null) {
            if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_AVAILABLE && q.npcName.name == npcName.name) {
                _isTalking = true;
                _dc.ShowDialog(q.startDialog.name, BasicDialogView.Instance);
                RpgCameraController.Instance.LookAtVec(dir);
            }
        
            else if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_COMPLETED && q.npcName.name == npcName.name) {
                _isTalking = true;
                _dc.ShowDialog(q.endDialog.name, BasicDialogView.Instance);
                RpgCameraController.Instance.LookAtVec(dir);
            }
        
            else if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_ACTIVE && q.type == Quest.QuestType.TALK && q.talkTarget.name == npcName.name) {
                _isTalking = true;
                _dc.ShowDialog(q.talkDialog.name, BasicDialogView.Instance);
                RpgCameraController.Instance.LookAtVec(dir);
            }
        
            else {
                // Idle dialogs leave _isTalking false, so their end never changes quest state; an
                // empty list shows nothing.
                if (idleDialogs.Count > 0) {
                    // The int overload of Random.Range excludes the upper bound, so any index from
                    // 0 to Count - 1 can be picked.
                    _dc.ShowDialog(idleDialogs[UnityEngine.Random.Range(0, idleDialogs.Count)].name, BasicDialogView.Instance);
                    RpgCameraController.Instance.LookAtVec(dir);
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
      
    }
}
