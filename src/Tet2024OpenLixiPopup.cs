/*
 * Shows one of three panels for Tet2024ListLixiMenu: a special-sticker notice, a completion notice
 * or a star rating. The caller sets CurrentTypePopup and then calls ShowPopupInMenu, which
 * activates the object and turns on only the matching child panel. The type is reset to DEFAULT
 * after every show, so calling ShowPopupInMenu again without setting it hides the popup. The other
 * handlers record a rating, close the popup or leave for a sticker collection view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tet2024OpenLixiPopup : MonoBehaviour
{
    public enum CURRENT_TYPE_POPUP { DEFAULT, SPECIAL_STICKER, COMPLETE, RATING }
    private CURRENT_TYPE_POPUP currentTypePopup;
    [SerializeField] GameObject mShine, mSpecialSticker, mCompleteAll, mRating;
    [SerializeField] List<GameObject> listStarEnable;

    [SerializeField] AudioSource fxSource;
    [SerializeField] AudioClip ratingClip, completeClip;
    /// <summary>
    /// Found in Awake with GetComponentInParent, so this popup has to sit under the menu in the
    /// hierarchy; it is used to clear IsFromPopupHome before leaving.
    /// </summary>
    private Tet2024ListLixiMenu openLuckyMoneyMenu;
    #region PROPERTY
    public CURRENT_TYPE_POPUP CurrentTypePopup
    {
        get { return currentTypePopup; }
        set { currentTypePopup = value; }
    }
    #endregion
    void Awake()
    {
        openLuckyMoneyMenu = GetComponentInParent<Tet2024ListLixiMenu>();
    }
    public void OnClickChooseStar(int star)
    {
        StartCoroutine(DelayTime(star));
    }
    IEnumerator DelayTime(int star)
    {
        // Lights the first star entries; for example, 3 lights indexes 0 to 2. star must not
        // exceed listStarEnable.Count.
        for (int i = 0; i < star; i++)
        {
            listStarEnable[i].SetActive(true);
        }
        Tet2024EventManager.Tracking_Cyroto_Popup_rating_inapp_Tet_star(star);
        // The short pause lets the lit stars be seen before the popup closes.
        yield return new WaitForSeconds(0.3f);
        HideCurrentGameObject();
    }
    public void OnClickClose()
    {
        HideCurrentGameObject();
    }
    private void HideCurrentGameObject()
    {
        this.gameObject.SetActive(false);
    }
    private void ShowTypePopup()
    {
        // Every case sets all four children, so a panel from an earlier show never stays visible.
        switch (currentTypePopup)
        {
            case CURRENT_TYPE_POPUP.SPECIAL_STICKER:
                mShine.SetActive(true);
                mSpecialSticker.SetActive(true);
                mCompleteAll.SetActive(false);
                mRating.SetActive(false);
                break;
            case CURRENT_TYPE_POPUP.COMPLETE:
                mShine.SetActive(true);
                mSpecialSticker.SetActive(false);
                mCompleteAll.SetActive(true);
                mRating.SetActive(false);
                PlayClip(completeClip);
                break;
            case CURRENT_TYPE_POPUP.RATING:
                mShine.SetActive(false);
                mSpecialSticker.SetActive(false);
                mCompleteAll.SetActive(false);
                mRating.SetActive(true);
                PlayClip(ratingClip);
                break;
            case CURRENT_TYPE_POPUP.DEFAULT:
                mShine.SetActive(false);
                mSpecialSticker.SetActive(false);
                mCompleteAll.SetActive(false);
                mRating.SetActive(false);
                HideCurrentGameObject();
                break;
            default:
                mShine.SetActive(false);
                mSpecialSticker.SetActive(false);
                mCompleteAll.SetActive(false);
                mRating.SetActive(false);
                HideCurrentGameObject();
                break;
        }
        // Requires each show to be preceded by setting the type.
        currentTypePopup = CURRENT_TYPE_POPUP.DEFAULT;
    }
    public void ShowPopupInMenu()
    {
        gameObject.SetActive(true);
        ShowTypePopup();
    }
    public void GoToCollection()
    {
        openLuckyMoneyMenu.IsFromPopupHome = false;
        DataManager.Instance.ixtaNixConfig.isIgnorePopupNewDayCategories = true;
        TetEventManager.Instance.ShowLoadingWhenQuit();
        FullScreen.instance.ShowPortraid();
        // After TIME_LOADING the menu, sticker type index 1 and the STICKER category are set
        // before the categories scene loads.
        TaskUtil.Delay(this, () =>
        {
            IxtaNix.DEFINE._currentMenu = IxtaNix.BottomMenu.CATEGORY;
            DataManager.Instance.ixtaNixConfig.indexTypeSticker = 1;
            CategoriesManager.openDirectly = Open_Category.STICKER;
            IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_CATEGORIES);
        }, IxtaNix.DEFINE.TIME_LOADING);
    }
    public void GoToCollectionSpecial()
    {
        openLuckyMoneyMenu.IsFromPopupHome = false;
        HideCurrentGameObject();
        TetEventManager.Instance?.ShowCollectionStickerPanel();
    }
    private void PlayClip(AudioClip clip)
    {
        // Stopping first means each clip restarts instead of overlapping on the single source.
        if (fxSource && fxSource.isPlaying)
        {
            fxSource.Stop();
        }
        fxSource.clip = clip;
        fxSource.Play();
    }
}
