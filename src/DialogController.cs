using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a dialog's lines one by one in a view, a line per press of its next button, and raises
/// OnDialogEnded with the dialog's id after the last one.
/// </summary>
public class DialogController : MonoBehaviour
{
    [Serializable]
    public class Dialog
    {
        public string id;

        public List<string> lines = new List<string>();
    }

    public static DialogController Instance;

    public List<Dialog> dialogs = new List<Dialog>();

    public Action<string> OnDialogEnded;

    Dialog _dialog;
    int _line;
    BasicDialogView _view;

    void Awake()
    {
        Instance = this;
    }

    public void ShowDialog(string id, BasicDialogView view)
    {
        _dialog = dialogs.Find(d => d.id == id);
        _line = 0;
        _view = view;
        view.nextButton.onClick.RemoveListener(Next);
        view.nextButton.onClick.AddListener(Next);
        view.text.text = _dialog.lines[0];
        view.window.SetActive(true);
    }

    void Next()
    {
        _line++;
        if (_line < _dialog.lines.Count) {
            _view.text.text = _dialog.lines[_line];
            return;
        }
        _view.nextButton.onClick.RemoveListener(Next);
        _view.window.SetActive(false);
        if (OnDialogEnded != null) {
            OnDialogEnded(_dialog.id);
        }
    }
}
