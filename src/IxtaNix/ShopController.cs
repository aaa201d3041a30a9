/*
 * Builds the shop screen from shop data held on APIRequest.instance, using either the flash-sale
 * set or the normal set depending on Flashsale.isON(). Start runs one chain: fetch the data if it
 * is not cached, compute a dated banner folder, clear old dated folders, add the banner and
 * border, then compute a dated item folder, clear it the same way and create one ShopItem per
 * entry. The PATH_ fields hold the shared state that each step sets just before the next reads it.
 * Item clicks come back through the SHOP_CLICK_ITEM event, which records the chosen package and
 * loads the purchase scene.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix {
    public class ShopController : MonoBehaviour {
        /// <summary>
        /// Parent for popups: the network error popup and the waiting indicator during scene
        /// changes.
        /// </summary>
        [SerializeField] private Transform _canvasPopup;
        [SerializeField] private GameObject _loading;
        /// <summary>
        /// Container that receives the banner, the border and every item row in creation order.
        /// </summary>
        [SerializeField] private Transform _transParent;
        [SerializeField] private GameObject _shopItemPrefab;
        [SerializeField] private GameObject _shopBannerPrefab;
        [SerializeField] private GameObject _networkErrorPrefab;
        [SerializeField] private GameObject _borderPrefab;
        [SerializeField] private GameObject _bottomFakePC;
        [SerializeField] private VerticalLayoutGroup _verticalLayout;
        /// <summary>
        /// Dated cache folder and its root for banners, recomputed by InitDataBanner or
        /// InitDataBannerFlashSale.
        /// </summary>
        private string PATH_BANNER_SHOP = string.Empty;
        private string PATH_DELETE_FOLDER_BANNER_SHOP = string.Empty;
        /// <summary>
        /// Dated cache folder and its root for item images; ShowDataItem and ShowDataItemFlashSale
        /// build each image path from PATH_ITEM_SHOP.
        /// </summary>
        private string PATH_ITEM_SHOP = string.Empty;
        private string PATH_DELETE_FOLDER_ITEM_SHOP = string.Empty;
        /// <summary>
        /// Kept in a field so that OnDestroy removes the same delegate instance that Start
        /// registered.
        /// </summary>
        private Action<object> _onClickShopItem;

        private void Start() {
            InitData();
            // The event payload is cast to ShopItemData, so anything else posted on this event
            // throws here.
            _onClickShopItem = (param) => OnClickShopItem((ShopItemData) param);
            this.RegisterListener(EventID.SHOP_CLICK_ITEM, _onClickShopItem);
        }

        private void OnDestroy() {
            if (_onClickShopItem != null) {
                this.RemoveListener(EventID.SHOP_CLICK_ITEM, _onClickShopItem);
            }
            _shopBannerPrefab = null;
            _shopItemPrefab = null;
            _networkErrorPrefab = null;
        }

        /// <summary>
        /// Kicks off the display chain. On PC a bottom filler is shown and the layout gets 220
        /// bottom padding. The loading overlay is shown first and is hidden only at the end of the
        /// item step. A network failure adds the error popup and leaves the overlay up.
        /// </summary>
        private void InitData() {
            if (Define.isPC()) {
                _bottomFakePC.SetActive(true);
                _verticalLayout.padding.bottom = 220;
            }

            ShowLoading(true);
            if (Flashsale.isON()) {
                // Data already on APIRequest.instance is reused with no new request; Forget lets
                // the fetch run without waiting for it.
                if (APIRequest.instance.shopIxtaNixFlashSale == null) {
                    APIRequest.instance.GetShopIxtaNixFlashSale((isDone) => {
                        if (isDone) {
                            InitDataBannerFlashSale();
                        }
                        else {
                            ShowNetworkError();
                        }
                    }).Forget();
                }
                else {
                    InitDataBannerFlashSale();
                }
            }
            else {
                if (APIRequest.instance.shopIxtaNix == null) {
                    APIRequest.instance.GetShopIxtaNix((isDone) => {
                        if (isDone) {
                            InitDataBanner();
                        }
                        else {
                            ShowNetworkError();
                        }
                    }).Forget();
                }
                else {
                    InitDataBanner();
                }
            }
        }

        /// <summary>
        /// When the root exists but today's dated subfolder does not, every subdirectory under the
        /// root is deleted, which drops older dated caches; files directly in the root are kept.
        /// The display step runs in all three cases.
        /// </summary>
        private void CheckFolderAvailableBannerShop(string _path, string _pathDeleteFolder) {
            if (Directory.Exists(_pathDeleteFolder)) {
                if (!Directory.Exists(_path)) {
                    DirectoryInfo parent = new DirectoryInfo(_pathDeleteFolder);
                    foreach (DirectoryInfo dir in parent.GetDirectories()) {
                        dir.Delete(true);
                    }
                    ShowDataBanner();
                }
                else {
                    ShowDataBanner();
                }
            }
            else {
                ShowDataBanner();
            }
        }

        /// <summary>
        /// Same folder check as the banner version, but for the flash-sale banner root, continuing
        /// with ShowDataBannerFlashSale.
        /// </summary>
        private void CheckFolderAvailableBannerShopFlashSale(string _path, string _pathDeleteFolder) {
            if (Directory.Exists(_pathDeleteFolder)) {
                if (!Directory.Exists(_path)) {
                    DirectoryInfo parent = new DirectoryInfo(_pathDeleteFolder);
                    foreach (DirectoryInfo dir in parent.GetDirectories()) {
                        dir.Delete(true);
                    }
                    ShowDataBannerFlashSale();
                }
                else {
                    ShowDataBannerFlashSale();
                }
            }
            else {
                ShowDataBannerFlashSale();
            }
        }

        /// <summary>
        /// Same folder check for item images, continuing with ShowDataItem.
        /// </summary>
        private void CheckFolderAvailableItemShop(string _path, string _pathDeleteFolder) {
            if (Directory.Exists(_pathDeleteFolder)) {
                if (!Directory.Exists(_path)) {
                    DirectoryInfo parent = new DirectoryInfo(_pathDeleteFolder);
                    foreach (DirectoryInfo dir in parent.GetDirectories()) {
                        dir.Delete(true);
                    }
                    ShowDataItem();
                }
                else {
                    ShowDataItem();
                }
            }
            else {
                ShowDataItem();
            }
        }

        /// <summary>
        /// Same folder check for flash-sale item images, continuing with ShowDataItemFlashSale.
        /// </summary>
        private void CheckFolderAvailableItemShopFlashSale(string _path, string _pathDeleteFolder) {
            if (Directory.Exists(_pathDeleteFolder)) {
                if (!Directory.Exists(_path)) {
                    DirectoryInfo parent = new DirectoryInfo(_pathDeleteFolder);
                    foreach (DirectoryInfo dir in parent.GetDirectories()) {
                        dir.Delete(true);
                    }
                    ShowDataItemFlashSale();
                }
                else {
                    ShowDataItemFlashSale();
                }
            }
            else {
                ShowDataItemFlashSale();
            }
        }

        private void ShowLoading(bool _isShow) {
            if (_loading) {
                _loading.SetActive(_isShow);
            }
        }

        /// <summary>
        /// Only adds the popup; the loading overlay is left as it is.
        /// </summary>
        private void ShowNetworkError() {
            if (_networkErrorPrefab) {
                Instantiate(_networkErrorPrefab, _canvasPopup);
            }
        }

        /// <summary>
        /// The banner and border go in first, so they sit above the items in the layout; the scale
        /// is reset to one after parenting. InitDataItem then continues the chain.
        /// </summary>
        private void ShowDataBanner() {
            GameObject banner = Instantiate(_shopBannerPrefab, _transParent);
            banner.transform.localScale = Vector3.one;
            GameObject border = Instantiate(_borderPrefab, _transParent);
            border.transform.localScale = Vector3.one;
            InitDataItem();
        }
        private void ShowDataBannerFlashSale() {
            GameObject banner = Instantiate(_shopBannerPrefab, _transParent);
            banner.transform.localScale = Vector3.one;
            GameObject border = Instantiate(_borderPrefab, _transParent);
            border.transform.localScale = Vector3.one;
            InitDataItemFlashSale();
        }

        /// <summary>
        /// If the shop data or its dataShop is null, the method returns before ShowLoading(false),
        /// so the loading overlay stays visible.
        /// </summary>
        private void ShowDataItem() {
            if (APIRequest.instance.shopIxtaNix == null) {
                return;
            }

            if (APIRequest.instance.shopIxtaNix.dataShop == null) {
                return;
            }

            for (int i = 0; i < APIRequest.instance.shopIxtaNix.dataShop.itemShop.Count; i++) {
                string urlItem = APIRequest.instance.shopIxtaNix.dataShop.itemShop[i].url;
                string pathItem = string.Empty;
                // The file name is the one-based index plus an extension taken from the URL. For
                // example, the first item with a ".png" URL maps to PATH_ITEM_SHOP/1.png, and one
                // with any other ending maps to PATH_ITEM_SHOP/1.jpg.
                if (urlItem.EndsWith(".png"))
                    pathItem = string.Format($"{PATH_ITEM_SHOP}/{i + 1}.png");
                else
                    pathItem = string.Format($"{PATH_ITEM_SHOP}/{i + 1}.jpg");
                GameObject go = Instantiate(_shopItemPrefab, _transParent.transform);
                ShopItem shopItem = go.GetComponent<ShopItem>();
                shopItem.InitData(APIRequest.instance.shopIxtaNix.dataShop.itemShop[i]);
                shopItem.StartDownloadImage(urlItem, pathItem);
            }

            ShowLoading(false);
        }
        /// <summary>
        /// Mirrors ShowDataItem for the flash-sale list. PATH_ITEM_SHOP already points to the
        /// ItemShopFlashSale folder here, because InitDataItemFlashSale set it.
        /// </summary>
        private void ShowDataItemFlashSale() {
            if (APIRequest.instance.shopIxtaNixFlashSale == null) {
                return;
            }

            if (APIRequest.instance.shopIxtaNixFlashSale.dataShop == null) {
                return;
            }

            for (int i = 0; i < APIRequest.instance.shopIxtaNixFlashSale.dataShop.itemShop.Count; i++) {
                string urlItem = APIRequest.instance.shopIxtaNixFlashSale.dataShop.itemShop[i].url;
                string pathItem = string.Empty;
                if (urlItem.EndsWith(".png"))
                    pathItem = string.Format($"{PATH_ITEM_SHOP}/{i + 1}.png");
                else
                    pathItem = string.Format($"{PATH_ITEM_SHOP}/{i + 1}.jpg");
                GameObject go = Instantiate(_shopItemPrefab, _transParent.transform);
                ShopItem shopItem = go.GetComponent<ShopItem>();
                shopItem.InitData(APIRequest.instance.shopIxtaNixFlashSale.dataShop.itemShop[i]);
                shopItem.StartDownloadImage(urlItem, pathItem);
            }

            ShowLoading(false);
        }

        private void InitDataBanner() {
            // Convert.ToDateTime parses the server's date string with the current culture and
            // throws FormatException if it cannot.
            DateTime date = Convert.ToDateTime(APIRequest.instance.shopIxtaNix.dataShop.dayEditBannerShop);
            // The folder name is year-month-day without zero padding, so month 3 becomes "3", not
            // "03". A change in dayEditBannerShop therefore yields a new folder name, which
            // triggers the old-folder cleanup.
            string dayConvert = string.Format($"{date.Year}-{date.Month}-{date.Day}");
            PATH_BANNER_SHOP = string.Format($"{Application.persistentDataPath}/BannerShop/{dayConvert}");
            PATH_DELETE_FOLDER_BANNER_SHOP = string.Format($"{Application.persistentDataPath}/BannerShop");
            CheckFolderAvailableBannerShop(PATH_BANNER_SHOP, PATH_DELETE_FOLDER_BANNER_SHOP);
        }
        private void InitDataBannerFlashSale() {
            DateTime date = Convert.ToDateTime(APIRequest.instance.shopIxtaNixFlashSale.dataShop.dayEditBannerShop);
            string dayConvert = string.Format($"{date.Year}-{date.Month}-{date.Day}");
            PATH_BANNER_SHOP = string.Format($"{Application.persistentDataPath}/BannerShopFlashSale/{dayConvert}");
            PATH_DELETE_FOLDER_BANNER_SHOP = string.Format($"{Application.persistentDataPath}/BannerShopFlashSale");
            CheckFolderAvailableBannerShopFlashSale(PATH_BANNER_SHOP, PATH_DELETE_FOLDER_BANNER_SHOP);
        }

        /// <summary>
        /// Item images get their own dated folder, driven by dayEditItemShop, independent of the
        /// banner date.
        /// </summary>
        private void InitDataItem() {
            DateTime date = Convert.ToDateTime(APIRequest.instance.shopIxtaNix.dataShop.dayEditItemShop);
            string dayConvert = string.Format($"{date.Year}-{date.Month}-{date.Day}");
            PATH_ITEM_SHOP = string.Format($"{Application.persistentDataPath}/ItemShop/{dayConvert}");
            PATH_DELETE_FOLDER_ITEM_SHOP = string.Format($"{Application.persistentDataPath}/ItemShop");
            CheckFolderAvailableItemShop(PATH_ITEM_SHOP, PATH_DELETE_FOLDER_ITEM_SHOP);
        }
        private void InitDataItemFlashSale() {
            DateTime date = Convert.ToDateTime(APIRequest.instance.shopIxtaNixFlashSale.dataShop.dayEditItemShop);
            string dayConvert = string.Format($"{date.Year}-{date.Month}-{date.Day}");
            PATH_ITEM_SHOP = string.Format($"{Application.persistentDataPath}/ItemShopFlashSale/{dayConvert}");
            PATH_DELETE_FOLDER_ITEM_SHOP = string.Format($"{Application.persistentDataPath}/ItemShopFlashSale");
            CheckFolderAvailableItemShopFlashSale(PATH_ITEM_SHOP, PATH_DELETE_FOLDER_ITEM_SHOP);
        }

        /// <summary>
        /// Matches by id first, then by package name, so the package is read only when the id check
        /// fails. If neither 1, 2 nor 3 matches, the recorded source keeps its previous value.
        /// Either branch then tracks the click, shows the waiting indicator under the popup canvas
        /// and loads the purchase scene after DEFINE.TIME_LOADING.
        /// </summary>
        private void OnClickShopItem(ShopItemData _data) {
            if (Flashsale.isON()) {
                if (_data.id == 1 || _data.package.Equals("shop_1year")) {
                    DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Shop_1year_FS;
                }
                else if (_data.id == 2 || _data.package.Equals("shop_6month")) {
                    DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Shop_6month_FS;
                }
                else if (_data.id == 3 || _data.package.Equals("shop_3month")) {
                    DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Shop_3month_FS;
                }
                Flashsale.TrackingIxtaNix_CTA_MHBL_Ver1_click();
                WaitingCycle.WaitingForResponse(_canvasPopup);
                TaskUtil.Delay(this, () => {
                    DEFINE.LoadScene(DEFINE.SCENE_MHBL_FLASHSALE);
                }, DEFINE.TIME_LOADING);
            }
            else {

                // Same mapping as the flash-sale branch, but written to sourceMHBL and followed by
                // the normal purchase scene.
                if (_data.id == 1 || _data.package.Equals("shop_1year")) {
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Shop_1year;
                }
                else if (_data.id == 2 || _data.package.Equals("shop_6month")) {
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Shop_6month;
                }
                else if (_data.id == 3 || _data.package.Equals("shop_3month")) {
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Shop_3month;
                }
                UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();
                WaitingCycle.WaitingForResponse(_canvasPopup);
                TaskUtil.Delay(this, () => {
                    DEFINE.LoadScene(DEFINE.SCENE_MHBL);
                }, DEFINE.TIME_LOADING);
            }
        }
    }
}
