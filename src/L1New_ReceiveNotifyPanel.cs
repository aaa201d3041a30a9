/*
 * Shows the first part whose scorePart is 0 or less and sends the player into it. While enabled,
 * it fills the part image and name when L1NewController reports that parts are instantiated. The
 * loading overlay hides on that event or after 1.5 s, whichever comes first. After 5 s, or on a
 * tap, the same part is opened.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class L1New_ReceiveNotifyPanel : MonoBehaviour
{
    [SerializeField] private GameObject loadingObj = null;
    [SerializeField] private Image imgPart = null;
    [SerializeField] private TMP_Text namePart = null;

    private string mNotifyCode;

    /// <summary>
    /// Holds the 5 s auto-open timer so a tap can stop it and the part is not opened twice.
    /// </summary>
    private Coroutine autoClickLearn; // Coroutine này để Click DOL vào mỗi bước

    public string MNotifyCode
    {
        get => mNotifyCode;
        set => mNotifyCode = value;
    }

    private void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so a disabled or destroyed panel is
        // never called by the event.
        L1NewController.instance.InstantiatePartsDone += OnPartsDone;
    }

    private void OnDisable()
    {
        L1NewController.instance.InstantiatePartsDone -= OnPartsDone;
    }

    /// <summary>
    /// The loading overlay hides even when isDone is false; in that case the image and name keep
    /// their previous values.
    /// </summary>
    private void OnPartsDone(bool isDone)
    {
        if (isDone)
        {
            LoadCurrentPartData();
        }

        loadingObj.SetActive(false);
    }


    private void Start()
    {
        if (autoClickLearn == null)
        {
            autoClickLearn = StartCoroutine(WaitCouroutine());
        }

        // A fallback so the overlay does not stay up if the parts event never fires.
        StartCoroutine(HideLoading());
    }

    private IEnumerator WaitCouroutine()
    {
        yield return new WaitForSeconds(5);
        GoToLearn();
    }

    private IEnumerator HideLoading()
    {
        yield return new WaitForSeconds(1.5f);
        loadingObj.SetActive(false);
    }


    public void OnClickStudyingNow()
    {
        if (autoClickLearn != null)
            StopCoroutine(autoClickLearn);
        GoToLearn();
    }

    private IEnumerator WaitToDestroy(float secs)
    {
        yield return new WaitForSeconds(secs);
        Destroy(gameObject);
    }

    /// <summary>
    /// Opens the first part with scorePart 0 or less after setting the back and new-part flags,
    /// then removes the panel 0.1 s later. If every part has a positive score, nothing happens and
    /// the panel stays open.
    /// </summary>
    private void GoToLearn()
    {
        if (L1NewController.instance.listPart != null && L1NewController.instance.listPart.Count > 0)
        {
            for (int i = 0; i < L1NewController.instance.listPart.Count; i++)
            {
                if (L1NewController.instance.listPart[i].scorePart <= 0)
                {
                    L1NewController.instance.L1NewCheckClickKeepUserPopup(L1NewController.instance.listPart[i].idPart.ToString());
                    DataManager.Instance.jalnenixKeyBool.isBackPart = false;
                    DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;
                    L1NewController.instance.GoToNextPart(i);
                    StartCoroutine(WaitToDestroy(0.1f));
                    return;
                }
            }
        }
    }

    private void LoadCurrentPartData()
    {
        if (L1NewController.instance.listPart != null && L1NewController.instance.listPart.Count > 0)
        {
            for (int i = 0; i < L1NewController.instance.listPart.Count; i++)
            {
                // Stops at the first unfinished part, the same one GoToLearn opens.
                if (L1NewController.instance.listPart[i].scorePart <= 0)
                {
                    imgPart.sprite = L1NewController.instance.listPart[i].imgPart.sprite;
                    namePart.text = L1NewController.instance.listPart[i].GetPartName();
                    break;
                }
            }
        }
    }
}
