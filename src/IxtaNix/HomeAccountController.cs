/*
 * Handles the buttons on the account home screen, mostly by posting EventIDs that
 * HomeAccountUIController listens for, or by calling static Define helpers. On Start it hides the
 * global loading overlay after a short delay: 300 ms when the active-code type is MATH, after
 * first opening the active-code panel, and 200 ms otherwise. The register and teacher-connect
 * buttons choose their path from the active-code type, the VIP class and the isOffMoney config
 * flag.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace IxtaNix
{
    public class HomeAccountController : MonoBehaviour
    {
        void Start()
        {
            if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.MATH)
            {
                OnClickActiveCode();
                DelayDisableLoading(300).Forget();
            }
            else
            {
                DelayDisableLoading(200).Forget();
            }
        }

        /// <summary>
        /// Waits the given number of milliseconds, then posts SHOW_LOADING_ALL with false so
        /// HomeAccountUIController hides its loading panel; Start calls it fire-and-forget through
        /// Forget.
        /// </summary>
        async UniTaskVoid DelayDisableLoading(int _time)
        {
            await UniTask.Delay(_time);
            this.PostEvent(EventID.SHOW_LOADING_ALL, false);
        }

        public void OnClickRegister()
        {
            // The waiting spinner is shown only for ENGLISH, the default; the scene load below runs
            // after DEFINE.TIME_LOADING either way.
            if (DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.ENGLISH)
            {
                WaitingCycle.WaitingForResponse(null);
            }

            TaskUtil.Delay(this, () =>
            {
                // The source marker and the analytics event are set inside the delayed action,
                // just before the scene load, so both are in place when the MHBL scene starts.
                DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Setting_Register_CTA;
                UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();

                DEFINE.LoadScene(DEFINE.SCENE_MHBL);
            }, DEFINE.TIME_LOADING);
        }

        public void OnClickActiveCode()
        {
            this.PostEvent(EventID.HOME_ACCOUNT_SHOW_ACTIVE_CODE);
        }

        public void OnClickLearningOutCome()
        {
            Define.KetQuaHocTap();
        }

        public void OnClickTeacherConnect()
        {
            // The purchase popup appears only when the user is not in a VIP class and isOffMoney
            // is false; if either condition fails, the user goes straight to the teacher
            // connection.
            if(!Define.isVipClass() && !DataManager.Instance.ixtaNixConfig.isOffMoney)
            {
                this.PostEvent(EventID.HOME_ACCOUNT_SHOW_BUY_CONNECT_TEACHER);
            }
            else
            {
                Define.KetNoiGiaoVien();
            }
        }

        public void OnClickQuestion()
        {
            Define.CauHoiThuongGap();
        }

        public void OnClickSettingAccount()
        {
            this.PostEvent(EventID.HOME_ACCOUNT_SHOW_SETTING_ACCOUNT, true);
        }

        public void OnClickAccountDeactive()
        {
            this.PostEvent(EventID.HOME_DEACTIVE_ACCOUNT, true);
        }

        public void OnClickTermOfUse()
        {
            Define.ClickTerm();
        }

        public void OnClickPrivacyPolicy()
        {
            Define.ClickPolicy();
        }
    }
}
