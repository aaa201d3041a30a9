/*
 * Tab button for the page. A click stores its MHBL2_TAB in the static MHBLClass.mhbl2Tab, then
 * passes _idTab and _positionToScroll to the controller's callback. InitTab restyles it: selected
 * shows the border tinted colorSelected, and unselected hides the border, which keeps its last
 * tint.
 */
using static MHBLClass;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace IxtaNix
{
    public class IxtaNixMHBLTab : MonoBehaviour
    {
        public MHBL2_TAB tab; 
        /// <summary>
        /// Must equal this tab's index in the controller's tabs list for the highlight to land on
        /// it.
        /// </summary>
        [SerializeField] int _idTab;
        [SerializeField] TextMeshProUGUI _txtTabName;
        [SerializeField] Image _border;
        [SerializeField] float _positionToScroll;

        [SerializeField] Color32 colorSelected;
        [SerializeField] Color32 colorUnSelected;

        Action<int, float> onClickTabCallBack;

        public void RegisterCallBack(Action<int,float> _onClickTabCallBack)
        {
            onClickTabCallBack = _onClickTabCallBack;
        }

        public void OnClickTab()
        {
            MHBLClass.mhbl2Tab = tab;
            onClickTabCallBack?.Invoke(_idTab, _positionToScroll);
        }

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
