/*
 * Exit-confirmation panel that hides itself on close, or on its call-to-action after first
 * invoking the callback registered through RegisterCallBack with true.
 */
using System;
using UnityEngine;

namespace IxtaNix
{
    public class IxtaNixKeepUserFlashSale : MonoBehaviour
    {
       
        void Start()
        {
            
        }
        // CallBack
        private Action<bool> onClickCTACallBack;
        public void RegisterCallBack(Action<bool> _onClickCTACallBack)
        {
            onClickCTACallBack = _onClickCTACallBack;
        }

        public void OnClose()
        {
            this.gameObject.SetActive(false);
        }
        public void OnClickCTA()
        {
            onClickCTACallBack?.Invoke(true);
            this.gameObject.SetActive(false);
        }
    }
}
