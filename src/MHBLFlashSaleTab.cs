/*
 * Shows one menu tab that, when clicked, records itself as FlashSale's current tab, logs the
 * click, and passes its id and scroll target to the callback registered through RegisterCallBack.
 * InitTab switches it between its selected and unselected looks.
 */
using System;
using DG.Tweening;
using static FlashSale;
using UnityEngine;
using UnityEngine.UI;


public class MHBLFlashSaleTab : MonoBehaviour
{

    public MHBLFlashSale_TAB tab;

    [SerializeField] int _idTab;
    [SerializeField] TMPro.TextMeshProUGUI _txtTabName;
    [SerializeField] Image _border;
    [SerializeField] float _positionToScroll;

    [SerializeField] Color32 colorSelected;
    [SerializeField] Color32 colorUnSelected;
    private Action<int, float> onClickTabCallBack;

    public void RegisterCallBack(Action<int, float> _onClickTabCallBack)
    {
        onClickTabCallBack = _onClickTabCallBack;
    }

    public void OnClickTab()
    {
        FlashSale.mhblFlashSaleTab = tab;
        FlashSale.Tracking_FlashSale_MHBL2_MenuBar_Click();

        // The editor-set scroll target is used as is when the address flag is on, and 150 less
        // otherwise, so 600 becomes 450.
        onClickTabCallBack?.Invoke(_idTab,
            FlashSale.IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS ?
                _positionToScroll :
                (_positionToScroll - 150));
    }


    /// <summary>
    /// A selected tab shows a border in the selected color; an unselected one hides the border and
    /// only recolors the name.
    /// </summary>
    public void InitTab(bool _isSelect)
    {
        if (_isSelect)
        {
            _txtTabName.color = colorSelected;
            _border.gameObject.SetActive(true);
            _border.color = colorSelected;
        }
        else
        {
            _txtTabName.color = colorUnSelected;
            _border.gameObject.SetActive(false);
        }
    }
}
