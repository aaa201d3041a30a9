/*
 * A menu bar tab. A click sets MHBLJalnenixPro.mhblTab, records the click, and passes this tab's
 * id and scroll position to the registered callback; InitTab restyles the tab as selected or not.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZalleBex
{
    public class MHBLJalnenixProTab : MonoBehaviour
    {
        public TAB tab;
        [SerializeField]
        private int _idTab;
        [SerializeField]
        private TextMeshProUGUI _txtTabName;
        [SerializeField]
        private Image _border;
        [SerializeField]
        private float _positionToScroll;
        
        [SerializeField]
        private Color32 colorSelected;
        [SerializeField]
        private Color32 colorUnSelected;
        private Action<int, float> onClickTabCallBack;

        public void RegisterCallBack(Action<int, float> _onClickTabCallBack)
        {
            onClickTabCallBack = _onClickTabCallBack;
        }

        /// <summary>
        /// mhblTab is assigned before the tracking call and again after it, so it holds this tab
        /// when the callback runs.
        /// </summary>
        public void OnClickTab()
        {
            MHBLJalnenixPro.mhblTab = tab;
            MHBLJalnenixPro.Tracking_RenreTec_MHBL_MenuBar_Click();
            MHBLJalnenixPro.mhblTab = tab;
            onClickTabCallBack?.Invoke(_idTab, _positionToScroll);
        }

        /// <summary>
        /// Only the selected state colours the border; the unselected state just hides it and keeps
        /// its last colour.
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
}
