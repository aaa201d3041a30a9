/*
 * Home-screen popup shown either for a new event day or for a completed part, chosen through
 * IsNewDay before Start runs. Start marks a popup as alive in the shared config, plays the
 * matching clip and tracks the view. The two buttons track the click or close and destroy the
 * popup.
 */
using IxtaNix;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class TetEventPopupMenu : MonoBehaviour
{
    [SerializeField] private AudioClip newDayClip;
    [SerializeField] private AudioClip completePartClip;
    [SerializeField] private AudioSource audioSource;

    [SerializeField] private GameObject _objNewDay;
    [SerializeField] private GameObject _objLearnPart;

    /// <summary>
    /// Start reads it once to choose the content, so it must be set before Start. Later changes
    /// affect only which click and close events are sent.
    /// </summary>
    private bool isNewDay;

    public bool IsNewDay
    {
        get => isNewDay;
        set => isNewDay = value;
    }
    
    void Start()
    {
        DataManager.Instance.ixtaNixConfig.isPopupAlive = true;
        if (isNewDay)
        {
            PlayClip(newDayClip);
            Tet2024EventManager.Tracking_Cyroto_Popup_Newday_view();
            this.PostEvent(IxtaNix.EventID.HOME_CANCEL_ALL_CORORINE);
            _objNewDay.SetActive(true);
            _objLearnPart.SetActive(false);
        }
        else
        {
            PlayClip(completePartClip);
            Tet2024EventManager.Tracking_Cyroto_Popup_finishpart_view();
            _objNewDay.SetActive(false);
            _objLearnPart.SetActive(true);
        }
    }

    /// <summary>
    /// Unlike OnClose, this leaves isPopupAlive as it is and posts the event that directs home to
    /// the holiday scene, passing true.
    /// </summary>
    public void OnOpenLixi()
    {
        if (isNewDay)
        {
            Tet2024EventManager.Tracking_Cyroto_Popup_Newday_click();
        }
        else
        {
            Tet2024EventManager.Tracking_Cyroto_Popup_finishpart_click();
        }

        Destroy(gameObject);
        this.PostEvent(IxtaNix.EventID.HOME_DIRECT_SCENE_HOLIDAY_FROM_POPUP, true);
    }

    public void OnClose()
    {
        // Only a new-day popup asks home to show the tutorial.
        if (isNewDay)
        {
            this.PostEvent(IxtaNix.EventID.HOME_SHOW_TUTORIAL);
        }
        DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
        Destroy(gameObject);
    }

    private void PlayClip(AudioClip audioClip)
    {
        if (audioSource != null && audioClip != null)
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }
}
