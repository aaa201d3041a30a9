/*
 * Builds a swipeable banner carousel from banner data held by APIRequest.instance, choosing the
 * flash-sale data set once in Start when Flashsale.isON() is true. It creates one clickable page
 * per banner URL under _content and loads each page's image through DEFINE.LoadImage with a cache
 * path under persistentDataPath. After the pages are built, Init records the analytics source and
 * sets the arrow buttons. The scroll is then enabled, HOME_BANNER_REGISTER is posted, and
 * OnNextPageAutomatic is scheduled after timeSwipe. Auto-advance depends on isAutoNextPage and
 * isBlockNextPage: a horizontal drag blocks it, pause and resume toggle it, and reaching the last
 * page wraps back to page 0 through a delayed callback. Clicking any page sets a source value and
 * loads SCENE_MHBL or SCENE_MHBL_FLASHSALE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace IxtaNix
{
    public class BannerSwipeController : MonoBehaviour, IEndDragHandler
    {
        /// <summary>
        /// Result of GetDragDirection; only Left and Right have an effect, because they stop
        /// auto-advance through CheckSwipeByUser.
        /// </summary>
        private enum DraggedDirection
        {
            Up,
            Down,
            Right,
            Left
        }

        /// <summary>
        /// Delay handed to every Invoke of OnNextPageAutomatic, which Unity reads as seconds.
        /// </summary>
        public float timeSwipe;

        [SerializeField] private GameObject pagePrefab;

        [Header("Horizontal"), SerializeField] private RectTransform _content;

        [SerializeField] private HorizontalScrollSnap horizontalScroll;
        [SerializeField] private GameObject btnNext;
        [SerializeField] private GameObject btnPreview;

        [Header("Pagination"), SerializeField] private List<Image> pointPaginations;
        [SerializeField] private Sprite pagSelect;
        [SerializeField] private Sprite pagUnSelect;

        /// <summary>
        /// Cache folders for this instance's banner type, filled in by InitPageTotal or
        /// InitPageTotalFlashSale as persistentDataPath/folder/Y-M-D from the edit date. Year,
        /// month and day are not zero-padded, so month 3 gives "3" and not "03".
        /// </summary>
        private string PATH_BANNER_SMALL = string.Empty;
        private string PATH_BANNER_BIG = string.Empty;
        private string PATH_BANNER_SHOP = string.Empty;


        /// <summary>
        /// Chooses which banner list builds the pages; NONE matches no branch, so no pages are
        /// created, but Init, enabling the scroll and scheduling still run.
        /// </summary>
        public BANNER_TYPE typeBanner = BANNER_TYPE.NONE;
        /// <summary>
        /// Checked by OnNextPageAutomatic and again inside its delayed wrap-to-start callback, so
        /// clearing it stops both the step and a pending wrap.
        /// </summary>
        private bool isAutoNextPage = true;
        /// <summary>
        /// Window, in Time.time seconds, within which a second OnClickStepScroll counts as a repeat
        /// click.
        /// </summary>
        private float interval = 0.4f;
        Action<int> onClickStepCallback;
        /// <summary>
        /// Set only by CheckSwipeByUser and not cleared anywhere in this class, so once a user
        /// swipes horizontally, SwipeTime stops rescheduling auto-advance for the life of this
        /// component.
        /// </summary>
        bool isBlockNextPage = false;
        /// <summary>
        /// Time.time of the last click that fell outside the interval window; it starts at 0, so a
        /// click before Time.time reaches 0.4 already counts as a repeat.
        /// </summary>
        float lastClick = 0;

        /// <summary>
        /// The flash-sale choice is made once here; later changes to Flashsale.isON() do not
        /// rebuild the pages, though OnClickBanner and Init check it again on their own.
        /// </summary>
        void Start()
        {
            if (Flashsale.isON())
            {
                InitPageTotalFlashSale();
                return;
            }

            InitPageTotal();
        }

        void InitPageTotal()
        {
            if (typeBanner == BANNER_TYPE.SMALL)
            {
                // These early returns leave the method before Init, enabling the scroll, the
                // register event and the first auto-advance are reached.
                if (APIRequest.instance.bannerIxtaNix == null) return;
                if (APIRequest.instance.bannerIxtaNix.dataBanner == null) return;
                // Convert.ToDateTime parses the text with the current culture and throws
                // FormatException on text it cannot parse, which would also stop the setup after
                // it.
                var dateTime = Convert.ToDateTime(APIRequest.instance.bannerIxtaNix.dataBanner
                    .dayEditBannerSmall);
                string path = string.Format("{0}-{1}-{2}", dateTime.Year, dateTime.Month, dateTime.Day);
                PATH_BANNER_SMALL = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "BannerSmall", path);

                for (int i = 0; i < APIRequest.instance.bannerIxtaNix.dataBanner.bannerSmall.Count; i++)
                {
                    string urlImage = APIRequest.instance.bannerIxtaNix.dataBanner.bannerSmall[i].url;
                    string pathSave = string.Empty;
                    // The extension test is case-sensitive and checks only ".png", so any other
                    // ending, including ".PNG", is cached as jpg.
                    if (urlImage.EndsWith(".png"))
                    {
                        // Files are numbered from 1, so the banner at index 0 is saved as "1.png"
                        // or "1.jpg" inside the dated folder.
                        pathSave = string.Format("{0}/{1}.{2}", PATH_BANNER_SMALL, i + 1, "png");
                    }
                    else
                    {
                        pathSave = string.Format("{0}/{1}.{2}", PATH_BANNER_SMALL, i + 1, "jpg");
                    }

                    // Pages are added in list order as children of _content, which is where
                    // HorizontalScrollSnap finds its pages.
                    GameObject page = Instantiate(pagePrefab, _content.transform);
                    DEFINE.LoadImage(urlImage, page.GetComponent<Image>(), pathSave);
                    // Every page gets the same handler, so a click does not tell which banner was
                    // pressed.
                    page.GetComponent<Button>().onClick.AddListener(() => { OnClickBanner(); });
                }
            }

            // These are separate ifs rather than else-ifs, but typeBanner holds one value, so at
            // most one branch builds pages.
            if (typeBanner == BANNER_TYPE.BIG)
            {
                if (APIRequest.instance.bannerIxtaNix == null) return;
                if (APIRequest.instance.bannerIxtaNix.dataBanner == null) return;
                var dateTime = Convert.ToDateTime(APIRequest.instance.bannerIxtaNix.dataBanner
                    .dayEditBannerBig);
                string path = string.Format("{0}-{1}-{2}", dateTime.Year, dateTime.Month, dateTime.Day);
                PATH_BANNER_BIG = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "BannerBig", path);
                for (int i = 0; i < APIRequest.instance.bannerIxtaNix.dataBanner.bannerBig.Count; i++)
                {
                    string urlImage = APIRequest.instance.bannerIxtaNix.dataBanner.bannerBig[i].url;
                    string pathSave = string.Empty;
                    if (urlImage.EndsWith(".png"))
                    {
                        pathSave = string.Format("{0}/{1}.{2}", PATH_BANNER_BIG, i + 1, "png");
                    }
                    else
                    {
                        pathSave = string.Format("{0}/{1}.{2}", PATH_BANNER_BIG, i + 1, "jpg");
                    }

                    GameObject page = Instantiate(pagePrefab, _content.transform);
                    DEFINE.LoadImage(urlImage, page.GetComponent<Image>(), pathSave);
                    page.GetComponent<Button>().onClick.AddListener(() => { OnClickBanner(); });
                }
            }

            if (typeBanner == BANNER_TYPE.SHOP)
            {
                if (APIRequest.instance.shopIxtaNix == null) return;
                if (APIRequest.instance.shopIxtaNix.dataShop == null) return;
                var dateTime = Convert.ToDateTime(APIRequest.instance.shopIxtaNix.dataShop
                    .dayEditBannerShop);
                string path = string.Format("{0}-{1}-{2}", dateTime.Year, dateTime.Month, dateTime.Day);
                PATH_BANNER_SHOP = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "BannerShop", path);
                for (int i = 0; i < APIRequest.instance.shopIxtaNix.dataShop.bannerShop.Count; i++)
                {
                    string urlImage = APIRequest.instance.shopIxtaNix.dataShop.bannerShop[i].url;
                    string pathSave = string.Empty;
                    if (urlImage.EndsWith(".png"))
                    {
                        pathSave = string.Format("{0}/{1}.{2}", PATH_BANNER_SHOP, i + 1, "png");
                    }
                    else
                    {
                        pathSave = string.Format("{0}/{1}.{2}", PATH_BANNER_SHOP, i + 1, "jpg");
                    }

                    GameObject page = Instantiate(pagePrefab, _content.transform);
                    DEFINE.LoadImage(urlImage, page.GetComponent<Image>(), pathSave);
                    page.GetComponent<Button>().onClick.AddListener(() => { OnClickBanner(); });
                }
            }

            // Runs after the pages exist and sets the arrow buttons to the page-0 state.
            Init();

            // The scroll snap is enabled only after its child pages have been instantiated.
            horizontalScroll.enabled = true;
            this.PostEvent(EventID.HOME_BANNER_REGISTER, this);
            // Invoke and CancelInvoke find the method by its name string, so renaming
            // OnNextPageAutomatic would silently stop auto-advance.
            Invoke("OnNextPageAutomatic", timeSwipe);
        }

        /// <summary>
        /// Same steps as InitPageTotal, but it reads the flash-sale data objects and caches into
        /// folders with a FlashSale suffix, so normal and flash-sale images with the same index and
        /// date do not overwrite each other.
        /// </summary>
        void InitPageTotalFlashSale()
        {
            if (typeBanner == BANNER_TYPE.SMALL)
            {
                if (APIRequest.instance.bannerIxtaNixFlashSale == null) return;
                if (APIRequest.instance.bannerIxtaNixFlashSale.dataBanner == null) return;
                var dateTime = Convert.ToDateTime(APIRequest.instance.bannerIxtaNixFlashSale.dataBanner
                    .dayEditBannerSmall);
                string path = string.Format("{0}-{1}-{2}", dateTime.Year, dateTime.Month, dateTime.Day);
                PATH_BANNER_SMALL = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "BannerSmallFlashSale", path);

                for (int i = 0; i < APIRequest.instance.bannerIxtaNixFlashSale.dataBanner.bannerSmall.Count; i++)
                {
                    string urlImage = APIRequest.instance.bannerIxtaNixFlashSale.dataBanner.bannerSmall[i].url;
                    string pathSave = string.Empty;
                    if (urlImage.EndsWith(".png"))
                    {
                        pathSave = string.Format("{0}/{1}.{2}", PATH_BANNER_SMALL, i + 1, "png");
                    }
                    else
                    {
                        pathSave = string.Format("{0}/{1}.{2}", PATH_BANNER_SMALL, i + 1, "jpg");
                    }

                    GameObject page = Instantiate(pagePrefab, _content.transform);
                    DEFINE.LoadImage(urlImage, page.GetComponent<Image>(), pathSave);
                    page.GetComponent<Button>().onClick.AddListener(() => { OnClickBanner(); });
                }
            }

            if (typeBanner == BANNER_TYPE.BIG)
            {
                if (APIRequest.instance.bannerIxtaNixFlashSale == null) return;
                if (APIRequest.instance.bannerIxtaNixFlashSale.dataBanner == null) return;
                var dateTime = Convert.ToDateTime(APIRequest.instance.bannerIxtaNixFlashSale.dataBanner
                    .dayEditBannerBig);
                string path = string.Format("{0}-{1}-{2}", dateTime.Year, dateTime.Month, dateTime.Day);
                PATH_BANNER_BIG = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "BannerBigFlashSale", path);
                for (int i = 0; i < APIRequest.instance.bannerIxtaNixFlashSale.dataBanner.bannerBig.Count; i++)
                {
                    string urlImage = APIRequest.instance.bannerIxtaNixFlashSale.dataBanner.bannerBig[i].url;
                    string pathSave = string.Empty;
                    if (urlImage.EndsWith(".png"))
                    {
                        pathSave = string.Format("{0}/{1}.{2}", PATH_BANNER_BIG, i + 1, "png");
                    }
                    else
                    {
                        pathSave = string.Format("{0}/{1}.{2}", PATH_BANNER_BIG, i + 1, "jpg");
                    }

                    GameObject page = Instantiate(pagePrefab, _content.transform);
                    DEFINE.LoadImage(urlImage, page.GetComponent<Image>(), pathSave);
                    page.GetComponent<Button>().onClick.AddListener(() => { OnClickBanner(); });
                }
            }

            if (typeBanner == BANNER_TYPE.SHOP)
            {
                if (APIRequest.instance.shopIxtaNixFlashSale == null) return;
                if (APIRequest.instance.shopIxtaNixFlashSale.dataShop == null) return;
                var dateTime = Convert.ToDateTime(APIRequest.instance.shopIxtaNixFlashSale.dataShop
                    .dayEditBannerShop);
                string path = string.Format("{0}-{1}-{2}", dateTime.Year, dateTime.Month, dateTime.Day);
                PATH_BANNER_SHOP = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "BannerShopFlashSale", path);
                for (int i = 0; i < APIRequest.instance.shopIxtaNixFlashSale.dataShop.bannerShop.Count; i++)
                {
                    string urlImage = APIRequest.instance.shopIxtaNixFlashSale.dataShop.bannerShop[i].url;
                    string pathSave = string.Empty;
                    if (urlImage.EndsWith(".png"))
                    {
                        pathSave = string.Format("{0}/{1}.{2}", PATH_BANNER_SHOP, i + 1, "png");
                    }
                    else
                    {
                        pathSave = string.Format("{0}/{1}.{2}", PATH_BANNER_SHOP, i + 1, "jpg");
                    }

                    GameObject page = Instantiate(pagePrefab, _content.transform);
                    DEFINE.LoadImage(urlImage, page.GetComponent<Image>(), pathSave);
                    page.GetComponent<Button>().onClick.AddListener(() => { OnClickBanner(); });
                }
            }

            Init();

            horizontalScroll.enabled = true;
            this.PostEvent(EventID.HOME_BANNER_REGISTER, this);
            Invoke("OnNextPageAutomatic", timeSwipe);
        }
        /// <summary>
        /// Clears the flag before cancelling, so a wrap callback already queued by
        /// OnNextPageAutomatic finds isAutoNextPage false and does nothing. Resetting
        /// anchoredPosition snaps the content back to its start.
        /// </summary>
        public void OnPauseBanner()
        {
            isAutoNextPage = false;
            _content.anchoredPosition = Vector3.zero;
            OnPauseNextPageAutomatic();
            CancelInvoke("OnNextPageAutomatic");
        }

        /// <summary>
        /// Re-enables auto-advance without touching isBlockNextPage, which OnNextPageAutomatic does
        /// not check, so resume works even after a user swipe.
        /// </summary>
        public void OnResumeBanner()
        {
            horizontalScroll.ChangePage(0);
            isAutoNextPage = true;
            Invoke("OnNextPageAutomatic", timeSwipe);
        }

        /// <summary>
        /// Records which banner type led to the click in the config, in the flash-sale or normal
        /// source field, before tracking and scene loading.
        /// </summary>
        public void OnClickBanner()
        {
            if (Flashsale.isON())
            {
                switch (typeBanner)
                {
                    case BANNER_TYPE.SMALL:
                        DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Home_Banner_Slide_Min_FS;
                        break;
                    case BANNER_TYPE.BIG:
                        DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Home_Banner_Slide_Max_FS;
                        break;
                    case BANNER_TYPE.SHOP:
                        DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Shop_banner_FS;
                        break;
                }

                Flashsale.TrackingIxtaNix_CTA_MHBL_Ver1_click();
                this.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
                // The scene loads only after DEFINE.TIME_LOADING, giving the loading circle posted
                // just before it time to appear.
                this.Delay(() => { DEFINE.LoadScene(DEFINE.SCENE_MHBL_FLASHSALE); }, DEFINE.TIME_LOADING);
                return;
            }


            switch (typeBanner)
            {
                case BANNER_TYPE.SMALL:
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Home_Banner_Slide_Min;
                    break;
                case BANNER_TYPE.BIG:
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Home_Banner_Slide_Max;
                    break;
                case BANNER_TYPE.SHOP:
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Shop_banner;
                    break;
            }
            UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();
            this.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
            this.Delay(() => { DEFINE.LoadScene(DEFINE.SCENE_MHBL); }, DEFINE.TIME_LOADING);
        }


        /// <summary>
        /// Called from GetDragDirection on horizontal drags; it stops the pending step and marks
        /// auto-advance as blocked.
        /// </summary>
        public void CheckSwipeByUser()
        {
            isBlockNextPage = true;
            isAutoNextPage = false;
            CancelInvoke("OnNextPageAutomatic");
        }

        /// <summary>
        /// OnNextPageAutomatic does not reschedule itself, so continued auto-advance depends on
        /// this being called again after each page change. Cancelling first keeps at most one step
        /// pending, and nothing is scheduled on the last page.
        /// </summary>
        public void SwipeTime()
        {
            CancelInvoke("OnNextPageAutomatic");
            if (isBlockNextPage) return;
            if (horizontalScroll.CurrentPage == horizontalScroll.ChildObjects.Length - 1) return;
            Invoke("OnNextPageAutomatic", timeSwipe);
        }

        /// <summary>
        /// Returns end minus start in seconds, negative when _end is earlier than _start.
        /// </summary>
        float getSeconds(DateTime _start, DateTime _end)
        {
            return (float)(_end - _start).TotalSeconds;
        }

        /// <summary>
        /// Stores the source value for the current banner type, tracks a view through Flashsale or
        /// UsingFirebaseAnalytic, and shows the page-0 arrow state (previous hidden, next shown).
        /// </summary>
        void Init()
        {
            if (Flashsale.isON())
            {
                switch (typeBanner)
                {
                    case BANNER_TYPE.SMALL:
                        DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Home_Banner_Slide_Min_FS;
                        break;
                    case BANNER_TYPE.BIG:
                        DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Home_Banner_Slide_Max_FS;
                        break;
                    case BANNER_TYPE.SHOP:
                        DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Shop_banner_FS;
                        break;
                }
                Flashsale.TrackingIxtaNix_ViewPopup(null);

                btnPreview?.SetActive(false);
                btnNext?.SetActive(true);
                return;
            }

            switch (typeBanner)
            {
                case BANNER_TYPE.SMALL:
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Home_Banner_Slide_Min;
                    break;
                case BANNER_TYPE.BIG:
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Home_Banner_Slide_Max;
                    break;
                case BANNER_TYPE.SHOP:
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Shop_banner;
                    break;
            }

            UsingFirebaseAnalytic.instance.TrackingIxtaNix_ViewPopup(null);

            btnPreview?.SetActive(false);
            btnNext?.SetActive(true);
        }

        /// <summary>
        /// Replaces any earlier callback; only one listener is kept.
        /// </summary>
        public void RegisterCallBack(Action<int> _callback)
        {
            onClickStepCallback = _callback;
        }

        /// <summary>
        /// Treats a second click within interval as a repeat. With interval 0.4, a click at 10.0
        /// sets lastClick to 10.0. A click at 10.3 passes 10.4 &gt; 10.3, reports CurrentPage and
        /// pauses auto-advance. lastClick is not updated on that path, so a click at 10.35 fires
        /// again, while one at 10.5 just resets lastClick to 10.5.
        /// </summary>
        public void OnClickStepScroll()
        {
            if (lastClick + interval > Time.time)
            {
                onClickStepCallback?.Invoke(horizontalScroll.CurrentPage);
                OnPauseNextPageAutomatic();
                return;
            }

            lastClick = Time.time;
        }


        /// <summary>
        /// Advances one page by writing CurrentPage and then calling ChangePage with it, and
        /// refreshes the arrows.
        /// </summary>
        public void OnNextPageAutomatic()
        {
            if (!isAutoNextPage) return;
            horizontalScroll.CurrentPage = horizontalScroll.CurrentPage + 1;
            horizontalScroll.ChangePage(horizontalScroll.CurrentPage);
            InitButton();
            // With 3 pages, moving from page 1 to 2 gives 2 >= 2, so the pending step is cancelled
            // and a return to page 0 is scheduled through this.Delay with an argument of 4.
            if (horizontalScroll.CurrentPage >= horizontalScroll.ChildObjects.Length - 1)
            {
                CancelInvoke("OnNextPageAutomatic");
                this.Delay(() =>
                {
                    // Checked again at run time, so a pause or a user swipe during the delay
                    // prevents the jump back to page 0.
                    if (isAutoNextPage)
                    {
                        horizontalScroll.CurrentPage = 0;
                        horizontalScroll.GoToScreen(0);
                        InitButton();
                    }
                }, 4);
            }
        }

        public void OnPauseNextPageAutomatic()
        {
            isAutoNextPage = false;
        }

        /// <summary>
        /// Steps relative to CurrentPage, then refreshes arrow visibility.
        /// </summary>
        public void OnNextPage()
        {
            horizontalScroll.ChangePage(horizontalScroll.CurrentPage + 1);
            InitButton();
        }

        public void OnPreviewPage()
        {
            horizontalScroll.ChangePage(horizontalScroll.CurrentPage - 1);
            InitButton();
        }


        /// <summary>
        /// The page-0 test runs first, so with a single page (index 0 is also the last) previous is
        /// hidden and next is shown.
        /// </summary>
        public void InitButton()
        {
            if (horizontalScroll.CurrentPage == 0)
            {
                btnPreview?.SetActive(false);
                btnNext?.SetActive(true);
                return;
            }

            if (horizontalScroll.CurrentPage == horizontalScroll.ChildObjects.Length - 1)
            {
                btnNext?.SetActive(false);
                btnPreview?.SetActive(true);
                return;
            }
            btnNext?.SetActive(true);
            btnPreview?.SetActive(true);
        }

        /// <summary>
        /// Dot i gets pagSelect when i equals CurrentPage and pagUnSelect otherwise. SetNativeSize
        /// resizes each dot to its sprite. The number of dots is set in the inspector, not taken
        /// from the page count.
        /// </summary>
        public void InitPagination()
        {
            if (pointPaginations.Count == 0) return;
            for (int i = 0; i < pointPaginations.Count; i++)
            {
                if (i == horizontalScroll.CurrentPage)
                {
                    pointPaginations[i].sprite = pagSelect;
                }
                else
                {
                    pointPaginations[i].sprite = pagUnSelect;
                }

                pointPaginations[i].SetNativeSize();
            }
        }

        /// <summary>
        /// Normalized direction from press point to release point; the returned direction is
        /// discarded, and only the side effect in GetDragDirection matters.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            Vector3 dragVectorDirection = (eventData.position - eventData.pressPosition).normalized;
            GetDragDirection(dragVectorDirection);
        }

        /// <summary>
        /// The larger absolute axis wins. Ties, including a zero-length drag, fall to the vertical
        /// branch: (0.707, 0.707) gives Up and (0, 0) gives Down, so neither blocks auto-advance.
        /// </summary>
        DraggedDirection GetDragDirection(Vector3 dragVector)
        {
            float positiveX = Mathf.Abs(dragVector.x);
            float positiveY = Mathf.Abs(dragVector.y);
            DraggedDirection draggedDir;
            if (positiveX > positiveY)
            {
                draggedDir = (dragVector.x > 0) ? DraggedDirection.Right : DraggedDirection.Left;
            }
            else
            {
                draggedDir = (dragVector.y > 0) ? DraggedDirection.Up : DraggedDirection.Down;
            }

            if (draggedDir == DraggedDirection.Left || draggedDir == DraggedDirection.Right)
            {
                CheckSwipeByUser();
            }

            return draggedDir;
        }
    }
}
