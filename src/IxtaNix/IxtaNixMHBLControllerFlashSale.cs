/*
 * Coordinates the flash-sale page. In Start it wires each tab, the keep-user panel and the
 * registration form to callbacks, and every frame it shows the tab bar and footer only while the
 * scrolled body is past _positionTab. Clicking a tab stores its id, locks vertical scrolling,
 * tweens the body to that tab's position and re-styles all tabs; scrolling unlocks when the tween
 * completes. The footer action either submits the form or scrolls to it. Quitting first offers the
 * keep-user panel once, unless the local form-3 registration flag is set, then loads a scene
 * chosen from the recorded entry source.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using IxtaNix;
using UnityEngine.UI.Extensions;

namespace IxtaNix
{
    public class IxtaNixMHBLControllerFlashSale : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake only if still empty, and cleared in OnDestroy.
        /// </summary>
        public static IxtaNixMHBLControllerFlashSale instance;
        [Header("Tab")]
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField] private RectTransform _transBody;


        [SerializeField]
        private IxtaNixFormRegisterFlashSale formRegister;
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private List<IxtaNixMHBLTabFlashSale> tabs;

        [SerializeField]
        private GameObject panelTab;
        [SerializeField]
        private GameObject panelFooter;
        [SerializeField]
        private GameObject panelKeepUser;

        [SerializeField]
        private GameObject panelForm2;
        [SerializeField]
        private GameObject panelSuccess;

        [SerializeField] private RectTransform _rectFooter;

        /// <summary>
        /// Body anchored-Y threshold above which Update shows the tab bar and footer.
        /// </summary>
        public float _positionTab;
        /// <summary>
        /// Update clears _isIgnoreVisible once the body's anchored Y drops below this value;
        /// OnClickBottom sets it again.
        /// </summary>
        public float _positionIgnoreVisible;

        /// <summary>
        /// -1 means no tab is selected yet, so OnClickTabDetect styles every tab as unselected.
        /// </summary>
        public int _idTabSelected=-1;
        /// <summary>
        /// Set on the first quit attempt, so the keep-user panel appears at most once per
        /// controller; the next attempt quits.
        /// </summary>
        private bool _isQuit;

        public bool _isClickCTAFooter;

        public bool _isIgnoreVisible;
        private void Awake()
        {
            if(instance == null)
            {
                instance = this;
            }
        }

        private void OnDestroy()
        {
            instance = null;
        }

        void Start()
        {
            Flashsale.ReadConfigCMS();
            InitData();
        }
        void InitData()
        {
            // ipad
            if (Define.isPC())
            {
                // When Define.isPC() is true, the footer's anchored Y is set to a fixed 160,
                // keeping its x.
                _rectFooter.anchoredPosition = new Vector2(_rectFooter.anchoredPosition.x, 160f);
            }
            for (int i = 0; i < tabs.Count; i++)
            {
                // Each tab reports its own id and target Y; the handler receives both from
                // IxtaNixMHBLTabFlashSale.OnClickTab.
                tabs[i].RegisterCallBack((_id,_position) =>
                {
                    // id
                    _idTabSelected = _id;
                    // lock scroll vertical
                    scrollRect.vertical = false;
                    // Vertical scrolling stays off until this 0.25 s tween finishes, so a user
                    // drag cannot move the ScrollRect during it; OnBodyMoveTabSuccess turns it
                    // back on.
                    rectTransform.DOAnchorPosY(_position, 0.25f).OnComplete(OnBodyMoveTabSuccess);
                    // show -> tab hide
                    OnClickTabDetect();
                });
            }
            // The keep-user call-to-action behaves like the footer button, passing false for
            // isTracking.
            panelKeepUser.GetComponent<IxtaNixKeepUserFlashSale>().RegisterCallBack((isClick) =>
            {
                if (isClick)
                {
                    // click register
                    OnClickBottom(false);
                }
            });
            // Only success opens the second form panel; failures are handled by the form's own
            // error dialog.
            formRegister.RegisterCallBack((isSuccess)=> { 
            
                if (isSuccess)
                {
                    // active form success
                    panelForm2.SetActive(true);
                }
            });
        }
        // body
        void OnBodyMoveTabSuccess()
        {
            scrollRect.vertical = true;
        }
        void OnClickTabDetect()
        {
            for (int i = 0; i < tabs.Count; i++)
            {
                if(i == _idTabSelected)
                {
                    tabs[i].InitTab(true);
                }
                else
                {
                    tabs[i].InitTab(false);
                }
            }
        }
        public void OnClickHeader()
        {
            rectTransform.DOAnchorPosY(0f, 0.25f);
        }
        /// <summary>
        /// Both panels follow the same threshold. For example, with _positionTab set to 500, the
        /// tab bar and footer appear once the body's anchored Y exceeds 500 and hide at 500 or
        /// below.
        /// </summary>
        private void Update()
        {
            if(rectTransform.anchoredPosition.y < _positionIgnoreVisible)
            {
                _isIgnoreVisible = false;
            }
            panelTab.SetActive(rectTransform.anchoredPosition.y > _positionTab);
            panelFooter.SetActive(rectTransform.anchoredPosition.y > _positionTab);
        }

        public void UpdateTabSelected()
        {
            OnClickTabDetect();
        }
        /// <summary>
        /// With a complete form it submits directly; otherwise OnScrollAuto raises the body and
        /// validation reopens the keyboard on the first empty field.
        /// </summary>
        public void OnClickBottom(bool isTracking)
        {
            _isClickCTAFooter = true;
            _isIgnoreVisible = true;
            if (formRegister.isDataFormSuccess())
            {
                formRegister.OnRegister();
            }
            else
            {
                // scroll
                formRegister.OnScrollAuto();
            }
        }
        /// <summary>
        /// If Define.isRegisterMHBLForm3Local() is true, quitting is immediate. Otherwise the first
        /// call shows the keep-user panel and any later call quits.
        /// </summary>
        public void OnClickQuit()
        {
            // case clicked form flashsale
            if (Define.isRegisterMHBLForm3Local())
            {
                ForceQuit();
            }
            else
            {
                if (!_isQuit)
                {
                    _isQuit = true;
                    panelKeepUser.SetActive(true);
                }
                else
                {
                    ForceQuit();
                }
            }
        }
        /// <summary>
        /// Shows the waiting indicator, then after 0.15 s loads the scene that matches the entry
        /// source stored in the config.
        /// </summary>
        void ForceQuit()
        {
            WaitingCycle.WaitingForResponse(null);
            TaskUtil.Delay(this, () =>
            {
                // Every branch except the two Categories cases resets the source to NONE before
                // loading; those two leave it set.
                switch (DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale)
                {
                    case SOURCE_MHBL_FLASHSALE.Home_Banner_Slide_Min_FS: 
                    case SOURCE_MHBL_FLASHSALE.Home_Banner_Slide_Max_FS:
                    case SOURCE_MHBL_FLASHSALE.Home_Popup_Unlock_FS:
                    case SOURCE_MHBL_FLASHSALE.Home_Popup_Limit_FS:
                    case SOURCE_MHBL_FLASHSALE.Home_Popup_Full_FS:
                    case SOURCE_MHBL_FLASHSALE.Report_CTA_FS:
                    case SOURCE_MHBL_FLASHSALE.Report_KeepUser_FS:
                        DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
                        DEFINE.LoadScene(DEFINE.SCENE_HOME);
                        break;
                    case SOURCE_MHBL_FLASHSALE.Level_Unlock_FS:
                        DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
                        DEFINE.LoadScene(DEFINE.SCENE_LIST_LEVEL);
                        break;
                    case SOURCE_MHBL_FLASHSALE.Setting_Register_CTA_FS:
                    case SOURCE_MHBL_FLASHSALE.Setting_Connect_Teacher_FS:
                        DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
                        DEFINE.LoadScene(DEFINE.SCENE_HOME_ACCOUNT);
                        break;
                    case SOURCE_MHBL_FLASHSALE.Shop_banner_FS:
                    case SOURCE_MHBL_FLASHSALE.Shop_1year_FS:
                    case SOURCE_MHBL_FLASHSALE.Shop_6month_FS:
                    case SOURCE_MHBL_FLASHSALE.Shop_3month_FS:
                        // Shop sources return to the home scene when Define.isVipClass() is true,
                        // and to the shop otherwise.
                        if (Define.isVipClass())
                        {
                            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
                            DEFINE.LoadScene(DEFINE.SCENE_HOME);
                        }
                        else
                        {
                            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
                            DEFINE.LoadScene(DEFINE.SCENE_SHOP);
                        }
                        break;

                    case SOURCE_MHBL_FLASHSALE.Categories_Sticker_BuyVIP_FS:
                        CategoriesManager.openDirectly = Open_Category.STICKER;
                        DEFINE.LoadScene(DEFINE.SCENE_CATEGORIES);
                        break;
                    case SOURCE_MHBL_FLASHSALE.Categories_Story_BuyVIP_FS:
                        DEFINE.LoadScene(DEFINE.SCENE_CATEGORY_STORY_DETAIL);
                        break;
                    // Any other source, including NONE, goes back to the home scene.
                    default:
                        DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
                        DEFINE.LoadScene(DEFINE.SCENE_HOME);
                        break;
                }
            }, 0.15f);
           
        }
    }
}
