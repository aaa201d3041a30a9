/*
 * A single tab button. A click stores the tab in MHBLClass, sends menu-bar tracking, and passes
 * the tab's id and a target y to the registered callback. InitTab switches the text colour and the
 * border between the selected and unselected looks.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MHBLNormalNew
{
    public class MHBLTab : MonoBehaviour
    {
        public MHBLClass.MHBL2_TAB tab;

        [SerializeField] int _idTab;
        [SerializeField] private TextMeshProUGUI _txtTabName;
        [SerializeField] private Image _border;
        [SerializeField] private float _positionToScroll;
        [SerializeField] private Color32 colorSelected, colorUnSelected;

        private Action<int, float> onClickTabCallBack;


        public void RegisterCallBack(Action<int, float> _onClickTabCallBack)
        {
            onClickTabCallBack = _onClickTabCallBack;
        }

        public void OnClickTab()
        {
            MHBLClass.mhbl2Tab = tab;
            MHBLClass.Tracking_Normal_MHBL2_MenuBar_Click();
            
            // The target y is _positionToScroll when MHBLClass.IS_ON_MHBL2_FORM1_ADDRESS is true,
            // and 150 less otherwise. For example, 1200 becomes 1050.
            onClickTabCallBack?.Invoke(_idTab, MHBLClass.IS_ON_MHBL2_FORM1_ADDRESS ? _positionToScroll : _positionToScroll - 150);
        }

        public void InitTab(bool _isSelect)
        {
            // The border colour is only set on selection. While hidden, it keeps colorSelected.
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
