/*
 * One shop entry row: InitData stores the item data and fills its texts, StartDownloadImage loads
 * the picture through DEFINE.LoadImage with a local cache path, and a click posts the stored data
 * on SHOP_CLICK_ITEM for ShopController to handle.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix {
    public class ShopItem : MonoBehaviour {
        [SerializeField] private Image _imageItem;
        [SerializeField] private TMP_Text _txtTime;
        [SerializeField] private TMP_Text _txtSale;
        [SerializeField] private TMP_Text _txtDescription;
        public ShopItemData _shopItemData;

        public void InitData(ShopItemData _data) {
            _shopItemData = _data;
            ShowData();
        }

        private void ShowData() {
            // Only the time text is upper-cased; the sale and description texts are shown as
            // given.
            _txtTime.text = _shopItemData.text_time.ToUpper();
            _txtSale.text = _shopItemData.text_sale;
            _txtDescription.text = _shopItemData.text_description;
        }

        public void StartDownloadImage(string _url, string _pathFull) {
            DEFINE.LoadImage(_url, _imageItem, _pathFull);
        }

        public void OnClickShop() {
            this.PostEvent(EventID.SHOP_CLICK_ITEM, _shopItemData);
        }
    }
}
