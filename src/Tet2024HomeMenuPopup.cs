/*
 * Shows one of three message panels inside the Tet home menu, each with its own sound: daily
 * limit, study now or completed collection. A caller sets CurrentTypePopup, then calls
 * ShowPopupInMenu, which activates the popup, turns on the matching panel and resets the type to
 * DEFAULT. Because of that reset, the type must be set again before every show. The panel buttons
 * either hide the popup, open the sticker collection panel, or leave the event scene after the
 * loading delay.
 */
using UnityEngine;

public class Tet2024HomeMenuPopup : MonoBehaviour
{
	public enum CURRENT_TYPE
	{
        DEFAULT = 0,
        LIMIT = 1,
        STUDY = 2,
        COMPLETE = 3
	}

	private CURRENT_TYPE currentTypePopup = CURRENT_TYPE.DEFAULT;

    public CURRENT_TYPE CurrentTypePopup
	{
		get => currentTypePopup;
        set => currentTypePopup = value;
    }

	[SerializeField] private GameObject mLimitPerDay;
	[SerializeField] private GameObject mStudyNow;
	[SerializeField] private GameObject mCompletedCollection;

	private Tet2024HomeMenu homeMenu;

	[SerializeField] private AudioSource fxSource;
    [SerializeField] private AudioClip limitClip;
    [SerializeField] private AudioClip studyClip;
    [SerializeField] private AudioClip completeClip;

	private void Awake()
	{
		homeMenu = GetComponentInParent<Tet2024HomeMenu>();
	}

	public void OnClickClose()
    {
        HideCurrentGameObject();
    }

    private void HideCurrentGameObject()
    {
        gameObject.SetActive(false);
    }

    private void ShowTypePopup()
    {
        // DEFAULT and any other value turn all three panels off and hide the popup again, right
        // after ShowPopupInMenu activated it.
        switch (currentTypePopup)
        {
            case CURRENT_TYPE.LIMIT:
                mLimitPerDay.SetActive(true);
                mStudyNow.SetActive(false);
                mCompletedCollection.SetActive(false);
                PlayClip(limitClip);
                break;
            case CURRENT_TYPE.STUDY:
                mLimitPerDay.SetActive(false);
                mStudyNow.SetActive(true);
                mCompletedCollection.SetActive(false);
                PlayClip(studyClip);
                break;
            case CURRENT_TYPE.COMPLETE:
                mLimitPerDay.SetActive(false);
                mStudyNow.SetActive(false);
                mCompletedCollection.SetActive(true);
                PlayClip(completeClip);
                break;
            case CURRENT_TYPE.DEFAULT:
                mLimitPerDay.SetActive(false);
                mStudyNow.SetActive(false);
                mCompletedCollection.SetActive(false);
                HideCurrentGameObject();
                break;
            default:
                mLimitPerDay.SetActive(false);
                mStudyNow.SetActive(false);
                mCompletedCollection.SetActive(false);
                HideCurrentGameObject();
                break;
        }
        // The type is reset after every show, so a second ShowPopupInMenu call without setting the
        // type again hides the popup.
        currentTypePopup = CURRENT_TYPE.DEFAULT;
	}

	public void ShowPopupInMenu()
	{
		gameObject.SetActive(true);
        ShowTypePopup();
	}

	public void GoToCollection()
	{
        DataManager.Instance.ixtaNixConfig.isIgnorePopupNewDayCategories = true;
		TetEventManager.Instance.ShowLoadingWhenQuit();
		FullScreen.instance.ShowPortraid();
		// After the loading delay, opens the categories scene directly at the sticker category,
		// with sticker type index 1.
		TaskUtil.Delay(this, () => {
			IxtaNix.DEFINE._currentMenu = IxtaNix.BottomMenu.CATEGORY;
            DataManager.Instance.ixtaNixConfig.indexTypeSticker = 1;
			CategoriesManager.openDirectly = Open_Category.STICKER;
			IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_CATEGORIES);
		}, IxtaNix.DEFINE.TIME_LOADING);
	}

	/// <summary>
	/// Stays in the event scene: hides this popup and opens the collection panel.
	/// </summary>
	public void GoToCollectionLimit()
    {
        HideCurrentGameObject();
        TetEventManager.Instance?.ShowCollectionStickerPanel();
    }

	public void GoToStudyNow()
	{
        // The available-lesson flag is set before the loading delay starts and the event returns
        // home.
        DataManager.Instance.ixtaNixConfig.isOpenLessonAvailable = true;
        TetEventManager.Instance.ShowLoadingWhenQuit();
		FullScreen.instance.ShowPortraid();
		TaskUtil.Delay(this, () => {
			TetEventManager.Instance?.BackToHome();
		}, IxtaNix.DEFINE.TIME_LOADING);
	}

    private void PlayClip(AudioClip clip)
    {
        // Stops any clip that is still playing before the new clip is assigned and played.
        if (fxSource && fxSource.isPlaying)
        {
            fxSource.Stop();
        }

        fxSource.clip = clip;
        fxSource.Play();
    }
}
