/*
 * Coordinates the scrolling page that hosts the register form. Tab buttons tween the body to fixed
 * positions, and Update shows the tab bar and footer only once the body passes _positionTab. The
 * footer CTA or the keep-user popup either submits the form or reveals it. The static instance
 * lets IxtaNixFormRegister write the shared _isIgnoreVisible and _isClickCTAFooter flags. Quitting
 * shows the keep-user popup once before leaving, then loads a scene chosen from the education mode
 * and DataManager's sourceMHBL.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace IxtaNix
{
    public class IxtaNixMHBLController : MonoBehaviour
    {
        /// <summary>
        /// Set by the first controller to wake and cleared on destroy; IxtaNixFormRegister reaches
        /// the controller only through this.
        /// </summary>
        public static IxtaNixMHBLController instance;

        #region Header

        #endregion

        #region Tab

        [Header("Tab")]
        [SerializeField] UnityEngine.UI.ScrollRect scrollRect;

        [SerializeField] RectTransform _transBody;

        [SerializeField] IxtaNixFormRegister formRegister;

        [SerializeField] RectTransform rectTransform;
        [SerializeField] List<IxtaNixMHBLTab> tabs;

        [SerializeField] GameObject panelTab;

        [SerializeField] GameObject panelFooter;

        [SerializeField] GameObject panelKeepUser;

        [SerializeField] GameObject panelForm2;

        [SerializeField] GameObject panelSuccess;


        [SerializeField] RectTransform _rectFooter;

        /// <summary>
        /// Body Y above which panelTab and panelFooter are shown; at exactly this value both are
        /// hidden.
        /// </summary>
        public float _positionTab;

        /// <summary>
        /// While the body's Y is below this value, Update resets _isIgnoreVisible on every frame.
        /// </summary>
        public float _positionIgnoreVisible;

        /// <summary>
        /// Index of the highlighted tab. -1 matches no list index, so every tab renders unselected.
        /// </summary>
        public int _idTabSelected = -1;

        #endregion

        /// <summary>
        /// Becomes true on the first quit press so that the next press leaves; nothing in this
        /// class resets it.
        /// </summary>
        private bool _isQuit;

        public bool _isClickCTAFooter;

        public bool _isIgnoreVisible;

        private void Awake()
        {
            if (instance == null) instance = this;
        }

        private void OnDestroy()
        {
            instance = null;
        }

        /// <summary>
        /// Config is read before InitData and relies on APIRequest's config data already being
        /// loaded.
        /// </summary>
        private void Start()
        {
            JalnenixMHBLClass.ReadConfigCMS();
            InitData();
        }

        void InitData()
        {
            if (Define.isPC())
            {
                // On PC the footer is raised to Y 160, keeping its X.
                _rectFooter.anchoredPosition = new Vector2(_rectFooter.anchoredPosition.x, 160);
            }
            for (int i = 0; i < tabs.Count; i++)
            {
                // Each tab reports its id and target Y. Vertical scrolling stays off until the
                // 0.25 s tween finishes in OnBodyMoveTabSuccess, but the highlight updates
                // immediately, before the tween ends.
                tabs[i].RegisterCallBack((_id, _position) =>
                {
                    _idTabSelected = _id;

                    scrollRect.vertical = false;

                    rectTransform.DOAnchorPosY(_position, 0.25f).OnComplete(OnBodyMoveTabSuccess);

                    OnClickTabDetect();
                });
            }

            // The keep-user popup's CTA acts like the footer button, passing false for isTracking.
            panelKeepUser.GetComponent<IxtaNixKeepUser>().RegisterCallBack((isClick) =>
            {
                if (isClick)
                {
                    OnClickBottom(false);
                }
            });


            // A successful submission opens the second form panel; failures are handled inside the
            // form.
            formRegister.RegisterCallBack((isSuccess) =>
            {
                if (isSuccess)
                {
                    panelForm2.SetActive(true);
                }
            });

            UsingFirebaseAnalytic.instance.TrackingIxtaNix_MHBL_Ver1_view();
        }

        public void OnCloseSuccess()
        {
        }

        void OnBodyMoveTabSuccess()
        {
            scrollRect.vertical = true;
        }



        /// <summary>
        /// Compares list position with the id each tab reports, so a tab's _idTab must equal its
        /// index in tabs for the right tab to light up.
        /// </summary>
        void OnClickTabDetect()
        {
            for (int i = 0; i < tabs.Count; i++)
            {
                if (i == _idTabSelected)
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
            rectTransform.DOAnchorPosY(0, 0.25f);
        }

        /// <summary>
        /// Checked every frame. With a _positionTab of 500, a body Y of 600 shows both panels, and
        /// 500 hides them.
        /// </summary>
        private void Update()
        {
            if (rectTransform.anchoredPosition.y < _positionIgnoreVisible)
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
        /// Sets both shared flags. A complete form is submitted directly; otherwise OnScrollAuto
        /// raises the body and flags the first empty field.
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
                formRegister.OnScrollAuto();
            }
        }

        /// <summary>
        /// When Define.isRegisterMHBLForm3Local is true, the popup is skipped and the page closes
        /// at once.
        /// </summary>
        public void OnClickQuit()
        {
            if(Define.isRegisterMHBLForm3Local())
            {
                ForceQuit();
                return;
            }    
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

        /// <summary>
        /// Shows the waiting indicator, then after 0.15 s loads the next scene. Math mode resets
        /// the parent channel and gate move and goes to the current math level; otherwise
        /// sourceMHBL picks the scene.
        /// </summary>
        void ForceQuit()
        {
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () =>
            {
                if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
                {
                    DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.other;
                    DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.NONE;
                    Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                }
                else
                {
                    // Unknown sources fall to the default and go home. Every route except the
                    // Categories ones resets sourceMHBL to NONE before loading.
                    switch (DataManager.Instance.ixtaNixConfig.sourceMHBL)
                    {
                        case SOURCE_MHBL.Home_Banner_Slide_Min:
                        case SOURCE_MHBL.Home_Banner_Slide_Max:
                        case SOURCE_MHBL.Home_Popup_Unlock:
                        case SOURCE_MHBL.Home_Popup_Limit:
                        case SOURCE_MHBL.Home_Popup_Full:
                        case SOURCE_MHBL.Report_CTA:
                        case SOURCE_MHBL.Report_KeepUser:
                            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
                            DEFINE.LoadScene(DEFINE.SCENE_HOME);
                            break;
                        case SOURCE_MHBL.Level_Unlock:
                            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
                            DEFINE.LoadScene(DEFINE.SCENE_LIST_LEVEL);
                            break;
                        case SOURCE_MHBL.Setting_Register_CTA:
                        case SOURCE_MHBL.Setting_Connect_Teacher:
                            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
                            DEFINE.LoadScene(DEFINE.SCENE_HOME_ACCOUNT);
                            break;
                        case SOURCE_MHBL.Shop_banner:
                        case SOURCE_MHBL.Shop_1year:
                        case SOURCE_MHBL.Shop_6month:
                        case SOURCE_MHBL.Shop_3month:
                            // Shop sources return to the shop, except for VIP users, who go home.
                            if (Define.isVipClass())
                            {
                                DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
                                DEFINE.LoadScene(DEFINE.SCENE_HOME);
                            }
                            else
                            {
                                DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
                                DEFINE.LoadScene(DEFINE.SCENE_SHOP);
                            }
                            break;
                        // Category routes set CategoriesManager.openDirectly where needed and
                        // leave sourceMHBL unchanged.
                        case SOURCE_MHBL.Categories_Sticker_BuyVIP:
                        case SOURCE_MHBL.Categories_Sticker_Popup_Full:
                            CategoriesManager.openDirectly = Open_Category.STICKER;
                            DEFINE.LoadScene(DEFINE.SCENE_CATEGORIES);
                            break;
                        case SOURCE_MHBL.Categories_BuyVip:
                            CategoriesManager.openDirectly = Open_Category.NONE;
                            DEFINE.LoadScene(DEFINE.SCENE_CATEGORIES);
                            break;
                        case SOURCE_MHBL.Categories_Story_BuyVIP:
                            DEFINE.LoadScene(DEFINE.SCENE_CATEGORY_STORY_DETAIL);
                            break;
                        default:
                            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
                            DEFINE.LoadScene(DEFINE.SCENE_HOME);
                            break;
                    }
                }
            }, 0.15f);
           
        }
    }
}
