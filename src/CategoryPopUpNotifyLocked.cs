/*
 * Locked-category notice popup that switches between a content-limit panel and a week-limit panel.
 * Each of its three click handlers destroys the popup; next-lesson also stores a flag in
 * PlayerPrefs, and the category button hands off to the home screen.
 */
using UnityEngine;

public class CategoryPopUpNotifyLocked : MonoBehaviour
{
    [SerializeField]
    private GameObject panelContent;
    [SerializeField]
    private GameObject panelWeek;

    public void ShowLimitContent()
    {
        panelContent.SetActive(true);
        panelWeek.SetActive(false);
    }

    public void ShowLimitWeek()
    {
        panelContent.SetActive(false);
        panelWeek.SetActive(true);
    }

    public void OnClickNextLession()
    {
        PlayerPrefs.SetString(DataInfo.SHOW_CATEGORY_NEXT_LESSON, DataInfo.YES);
        SoundManager.instance.StopfxSource();
        Destroy(gameObject);
    }

    public void OnClickClosePanel()
    {
        SoundManager.instance.StopfxSource();
        Destroy(gameObject);
    }

    public void OnClickToCategory()
    {
        HomeManager.instance.OnClickBtnCategory();
        Destroy(gameObject);
        // Destroy is deferred to the end of the frame, so this event is still logged after the
        // call.
        UsingFirebaseAnalytic.instance.TriggerEvents("Category_GoFromPopup", null);
    }
}
