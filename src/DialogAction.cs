/*
 * Drives a one-time interaction through four states. While the action is INACTIVE, the player
 * entering the trigger shows the start dialog; once it is FINISHED, entering shows the end dialog.
 * When one of those dialogs ends, DialogController.OnDialogEnded reports it, and the state moves
 * to ACTIVE or CLOSED and the matching UnityEvent fires. CompleteAction, called from outside, sets
 * FINISHED and shows the sign again.
 */
using UnityEngine;
using UnityEngine.Events;


    public class DialogAction : MonoBehaviour
    {
        public enum ActionState
        {
            INACTIVE,
            ACTIVE,
            FINISHED,
            CLOSED
        }
    
        public GameObject sign;
    
        public DialogName startDialog;
        public DialogName endDialog;
    
        public UnityEvent onActionStarted;
        public UnityEvent onActionOver;
    
        ActionState _state = ActionState.INACTIVE;

        public void CompleteAction ()
        {
            _state = ActionState.FINISHED;
            sign.SetActive (true);
        }
    
        void OnTriggerEnter (Collider other)
        {
            // Only the player triggers this; entering while ACTIVE or CLOSED shows nothing.
            if (!RpgUtils.IsPlayer (other.gameObject)) {
                return;
            }

            if (_state == ActionState.INACTIVE) {
                DialogController.Instance.ShowDialog (startDialog.name, BasicDialogView.Instance);
            }
        
            if (_state == ActionState.FINISHED) {
                DialogController.Instance.ShowDialog (endDialog.name, BasicDialogView.Instance);
            }
        }
    
        /// <summary>
        /// Checks only the dialog names and not the current state, so any dialog with the same name
        /// finishes the step whatever state the action is in.
        /// </summary>
        void DialogOver (string dialogId)
        {
            if (dialogId == startDialog.name) {
                sign.SetActive (false);
                _state = ActionState.ACTIVE;
                if (onActionStarted != null) {
                    onActionStarted.Invoke ();
                }
            }
        
            if (dialogId == endDialog.name) {	
                sign.SetActive (false);
                _state = ActionState.CLOSED;
                if (onActionOver != null) {
                    onActionOver.Invoke ();
                }
            }
        }
    
        void Start ()
        {
            sign.SetActive (true);
            // DialogController.Instance must already exist when Start runs.
            DialogController.Instance.OnDialogEnded += DialogOver;
        }
    }
