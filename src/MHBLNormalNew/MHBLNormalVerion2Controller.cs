/*
 * Runs a vertically scrolling page whose body RectTransform is moved by tab clicks, shown or
 * hidden against y thresholds each frame, and linked to a registration form. Start reads the CMS
 * config, then wires callbacks from every tab, the keep-user panel and the form. The static
 * instance is shared with MHBLVisibleCamera, which reads _isIgnoreVisible and writes
 * _idTabSelected. Quitting shows the keep-user panel once, then loads a scene picked from the
 * configured source.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using IxtaNix;

namespace MHBLNormalNew
{
    public class MHBLNormalVerion2Controller : MonoBehaviour
    {
        /// <summary>
        /// Only the first controller to wake is stored here, and OnDestroy clears it.
        /// MHBLVisibleCamera reads it every frame, so a controller must be alive whenever those
        /// components run.
        /// </summary>
        public static MHBLNormalVerion2Controller instance;

        [Header("Tab")] [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private RectTransform _transBody;
        [SerializeField] private MHBLFormRegisterController formRegister;
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private List<MHBLTab> tabs;
        [SerializeField] private GameObject panelTab;
        [SerializeField] private GameObject panelFooter;
        [SerializeField] private GameObject panelKeepUser;
        [SerializeField] private GameObject panelSuccess;
        [SerializeField] private RectTransform _rectFooter;
        /// <summary>
        /// Body y threshold used by Update. Above it, panelTab and panelFooter are shown.
        /// </summary>
        public float _positionTab;
        /// <summary>
        /// When the body's y drops below this value, Update clears _isIgnoreVisible so
        /// MHBLVisibleCamera can track sections again.
        /// </summary>
        public float _positionIgnoreVisible;
        /// <summary>
        /// Set on the first quit attempt that shows the keep-user panel, so the next attempt leaves
        /// instead.
        /// </summary>
        private bool _isQuit;
        public bool _isClickCTAFooter = false;
        public bool _isIgnoreVisible = false;
        /// <summary>
        /// Compared with list positions in tabs by OnClickTabDetect. The default of -1 matches no
        /// tab, so every tab is drawn unselected.
        /// </summary>
        public int _idTabSelected = -1;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        private void OnDestroy()
        {
            instance = null;
        }

        private void Start()
        {
            MHBLClass.ReadConfigCMS();
            InitData();
        }

        private void InitData()
        {
            if (Define.isPC())
            {
                // On PC the footer's y is forced to 160, whatever it was set to in the inspector.
                _rectFooter.anchoredPosition = new Vector2(_rectFooter.anchoredPosition.x, 160);
            }
            
            for (var i = 0; i < tabs.Count; i++)
            {
                // Each tab reports its id and a target y. Vertical scrolling is turned off for the
                // 0.25 s tween, and OnBodyMoveTabSuccess turns it back on when the tween
                // completes.
                tabs[i].RegisterCallBack((_id, _position) =>
                {
                    _idTabSelected = _id;
                    scrollRect.vertical = false;
                    rectTransform.DOAnchorPosY(_position, .25f).OnComplete(OnBodyMoveTabSuccess);
                    // Highlighting is applied at once rather than when the tween ends.
                    OnClickTabDetect();
                });
            }
            
            // A confirmed keep-user click takes the same path as the footer button: submit if the
            // form is valid, otherwise scroll to the form.
            panelKeepUser.GetComponent<MHBLKeepUser>().RegisterCallBack(isClick =>
            {
                if (isClick)
                {
                    OnClickBottom(false);
                }
            });
            
            formRegister.RegisterCallBack(isSuccess =>
            {
                if (isSuccess)
                {
                    panelSuccess.SetActive(true);
                }
            });
        }

        public void OnCloseSuccess()
        {
            // HOME is set as the current menu before the scene load, which waits
            // DEFINE.TIME_LOADING seconds after WaitingCycle starts.
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () =>
            {
                DEFINE._currentMenu = BottomMenu.HOME;
                DEFINE.LoadScene(DEFINE.SCENE_HOME);
            },DEFINE.TIME_LOADING);
        }

        private void OnBodyMoveTabSuccess()
        {
            scrollRect.vertical = true;
        }

        private void OnClickTabDetect()
        {
            // A tab is highlighted when its list index equals _idTabSelected, and that value comes
            // from each tab's _idTab. Ids therefore have to match list order.
            for (var i = 0; i < tabs.Count; i++)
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
            // Uses the same 0.25 s tween back to y 0. Unlike a tab move, vertical scrolling stays
            // on.
            rectTransform.DOAnchorPosY(0, .25f);
        }
        
        private void Update()
        {
            if (rectTransform.anchoredPosition.y < _positionIgnoreVisible)
            {
                _isIgnoreVisible = false;
            }
            
            // Both panels use one threshold. With _positionTab at 300, y 300 hides them and y 301
            // shows them.
            panelTab.SetActive(rectTransform.anchoredPosition.y > _positionTab);
            panelFooter.SetActive(rectTransform.anchoredPosition.y > _positionTab);
        }

        public void UpdateTabSelected()
        {
            OnClickTabDetect();
        }

        /// <summary>
        /// _isIgnoreVisible stops section tracking from overwriting the tab selection while the
        /// form is submitted or scrolled to. Update clears it once the body is back below
        /// _positionIgnoreVisible.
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

        public void OnClickQuit()
        {
            // If Define.isRegisterMHBLForm3Local() is true, the keep-user prompt is skipped.
            // Otherwise the first call shows it and the second call quits.
            if (Define.isRegisterMHBLForm3Local())
            {
                ForceQuit();
            } 
            else if (!_isQuit)
            {
                _isQuit = true;
                panelKeepUser.SetActive(true);
            }
            else
            {
                ForceQuit();
            }
        }

        private void ForceQuit()
        {
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () =>
            {
                // The destination depends on DataManager's sourceMHBL. Sources not listed here
                // fall through to the home scene, just like the home and report sources.
                switch (DataManager.Instance.ixtaNixConfig.sourceMHBL)
                {
                    case SOURCE_MHBL.Home_Banner_Slide_Min:
                    case SOURCE_MHBL.Home_Banner_Slide_Max:
                    case SOURCE_MHBL.Home_Popup_Unlock:
                    case SOURCE_MHBL.Home_Popup_Limit:
                    case SOURCE_MHBL.Home_Popup_Full:
                    case SOURCE_MHBL.Report_CTA:
                    case SOURCE_MHBL.Report_KeepUser:
                        DEFINE.LoadScene(DEFINE.SCENE_HOME);
                        break;
                    case SOURCE_MHBL.Level_Unlock:
                        DEFINE.LoadScene(DEFINE.SCENE_LIST_LEVEL);
                        break;
                    case SOURCE_MHBL.Setting_Register_CTA:
                        DEFINE.LoadScene(DEFINE.SCENE_HOME_ACCOUNT);
                        break;
                    case SOURCE_MHBL.Categories_Sticker_BuyVIP:
                        // openDirectly is set before the load so the categories scene gets the
                        // sticker choice.
                        CategoriesManager.openDirectly = Open_Category.STICKER;
                        DEFINE.LoadScene(DEFINE.SCENE_CATEGORIES);
                        break;
                    case SOURCE_MHBL.Categories_Story_BuyVIP:
                        DEFINE.LoadScene(DEFINE.SCENE_CATEGORY_STORY_DETAIL);
                        break;
                    default:
                        DEFINE.LoadScene(DEFINE.SCENE_HOME);
                        break;
                }
            },.5f);
        }
    }
}
