/*
 * Shows one shared modal dialog, either OK or Yes/No, through static calls on an instance that is
 * found or created on first use. PopUpDialog sets the labels, shows the background and stores the
 * callbacks; the buttons then call DismissDialog, which hides everything and runs the matching
 * callback. Only one pair of callbacks is held, so a new dialog replaces the previous one's.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.Networking;
using UnityEngine.Events;
using Lean.Localization;
using Newtonsoft.Json.Linq;

public class PopupManager : MonoBehaviour
{
    public delegate void dialogAnswer();

    public enum DialogType
    {
        OkDialog,
        YesNoDialog
    }

    public GameObject okDialogObject;
    public TMP_Text okLabel;

    public GameObject yesNoDialogObject;
    public TMP_Text yesLabel;
    public TMP_Text noLabel;

    public TMP_Text[] dialogText;
    public TMP_Text[] dialogTitle;

    public GameObject background;

    public dialogAnswer okAnswer;
    public dialogAnswer noAnswer;


    public static bool showingDialog = false;

    private static PopupManager _instance;
    public static bool isShuttingDown = false;

    public static PopupManager Instance
    {
        get
        {
            // After quit the lookup stops, so nothing is created during teardown; before that, an
            // existing object in the scene is reused, or else the "PopupManager" prefab is loaded
            // under the object tagged PopupRoot.
            if (_instance == null && !isShuttingDown)
            {
                _instance = FindObjectOfType<PopupManager>();

                if (!_instance)
                {
                    var go = (GameObject) Instantiate(Resources.Load("PopupManager"),
                        GameObject.FindGameObjectWithTag("PopupRoot").transform);
                    go.name = "PopupManager";
                    _instance = go.GetComponent<PopupManager>();
                }
            }

            return _instance;
        }
    }

    private void OnApplicationQuit()
    {
        isShuttingDown = true;
    }

    void Awake()
    {
        // The first instance to wake is kept; later copies destroy themselves.
        if (_instance == null)
        {
            _instance = this;
        }
        else if (this != _instance)
        {
            Destroy(gameObject);
        }
    }

    public static void PopUpDialog(string _title, string _text, string _okText = "OK", 
        string _yesText = "Yes", string _noText = "No", DialogType _desiredDialog = DialogType.OkDialog, 
        Transform parent = null, dialogAnswer _dialogAnswer = null, dialogAnswer _dialogNegativeAnswer = null)
    {
        if (parent)
        {
            // Without a parent, the background keeps its current parent, which may be one from an
            // earlier call.
            Instance.background.transform.SetParent(parent);
        }
        // Made the last sibling so it draws above the other children.
        Instance.background.transform.SetAsLastSibling();
        Instance.background.SetActive(true);

        switch (_desiredDialog)
        {
            case DialogType.OkDialog:
                {
                    Instance.okLabel.text = _okText;
                    Instance.okDialogObject.SetActive(true);
                    Instance.yesNoDialogObject.SetActive(false);
                    break;
                }
            case DialogType.YesNoDialog:
                {
                    Instance.yesLabel.text = _yesText;
                    Instance.noLabel.text = _noText;
                    Instance.okDialogObject.SetActive(false);
                    Instance.yesNoDialogObject.SetActive(true);
                    break;
                }
            default: { break; }
        }

        // Every label in the arrays gets the same text, so each dialog variant shows it.
        foreach (TMP_Text text in Instance.dialogText)
        {
            text.text = _text;
        }

        foreach (TMP_Text text in Instance.dialogTitle)
        {
            text.text = _title;
        }

        Instance.okAnswer = _dialogAnswer;
        Instance.noAnswer = _dialogNegativeAnswer;
    }

    public void DismissDialog(bool _answer)
    {
        // These run before the callback, so a dialog the callback opens stays open.
        okDialogObject.SetActive(false);
        yesNoDialogObject.SetActive(false);
        background.SetActive(false);

        if (_answer)
        {
            okAnswer?.Invoke();
        }
        else
        {
            // With no negative callback, No destroys the whole manager; because Unity treats
            // destroyed objects as null, the next Instance access finds or loads a new one.
            if (Instance.noAnswer == null)
            {
                Destroy(this.gameObject);
            }
            else
            {
                noAnswer?.Invoke();
            }
        }
    }

    /// <summary>
    /// Hides the dialogs without running or clearing the stored callbacks.
    /// </summary>
    public static void HideAll()
    {
        Instance.okDialogObject.SetActive(false);
        Instance.yesNoDialogObject.SetActive(false);
        Instance.background.SetActive(false);
    }
}
