/*
 * One tab button of the flash-sale page. Clicking it stores its tab value in MHBLClass.mhbl2Tab
 * and passes its id and scroll position to the callback set by RegisterCallBack. InitTab switches
 * its text colour and border between the selected and unselected styles.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace IxtaNix
{
    public class IxtaNixMHBLTabFlashSale : MonoBehaviour
    {
        public MHBLClass.MHBL2_TAB tab;
        [SerializeField]
        private int _idTab;

        [SerializeField] private TextMeshProUGUI _txtTabName;
        [SerializeField] private Image _border;

        /// <summary>
        /// Anchored Y the controller tweens the page body to when this tab is clicked.
        /// </summary>
        [SerializeField]
        private float _positionToScroll;
        [SerializeField]
        private Color32 colorSelected;
        [SerializeField]
        private Color32 colorUnSelected;
       
        private Action<int,float> onClickTabCallBack;
        public void RegisterCallBack(Action<int,float> _onClickTabCallBack)
        {
            onClickTabCallBack = _onClickTabCallBack;
        }

        public void OnClickTab()
        {
            // ex step
            MHBLClass.mhbl2Tab = tab;
            onClickTabCallBack?.Invoke(_idTab,_positionToScroll);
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
                // Unselected tabs hide the border and leave its colour unchanged; only the text
                // colour is set.
                _border.gameObject.SetActive(false);
            }
            
          
        }

      }
}
