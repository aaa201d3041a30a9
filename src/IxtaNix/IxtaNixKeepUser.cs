/*
 * A popup that, on Start, calls GetDataByType for the Home_Popup_Limit source without awaiting it.
 * Its CTA reports true to the registered callback and hides the popup, while OnClose only hides
 * it.
 */
using System;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace IxtaNix
{
    public class IxtaNixKeepUser : PopupBase
    {
        Action<bool> onClickCTACallBack;

        private void Start()
        {
            GetDataByType(SOURCE_MHBL.Home_Popup_Limit.ToString()).Forget();
        }

        public void RegisterCallBack(Action<bool> _onClickCTACallBack)
        {
            onClickCTACallBack = _onClickCTACallBack;
        }

        public void OnClose()
        {
            gameObject.SetActive(false);
        }

        public void OnClickCTA()
        {
            onClickCTACallBack?.Invoke(true);
            gameObject.SetActive(false);
        }
    }

}
