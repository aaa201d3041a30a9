/*
 * A platform button that hides itself when NativeShare reports its target missing and, when
 * clicked, passes its configured name to the callback the controller registers.
 */
using System;
using UnityEngine;

namespace ReferralSocial{
    public class SocialPlatform : MonoBehaviour
    {

        [SerializeField]
        private string packageStore = string.Empty;
        [SerializeField]
        private string nameSocial = string.Empty;

        private Action<string> callBackSelect;

        public void CheckAppAlive()
        {
            if (!NativeShare.TargetExists(packageStore))
            {
                this.gameObject.SetActive(false);
            }
        }

        public void RegisterCallBack(Action<string> _callBackSelect)
        {
            callBackSelect = _callBackSelect;
        }

        public void OnChooseSocialPlatform()
        {
            // Does nothing if no callback has been registered.
            callBackSelect?.Invoke(nameSocial);
        }
    }
}
