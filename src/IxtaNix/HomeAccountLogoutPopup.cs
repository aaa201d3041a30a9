/*
 * Yes logs the user out: it clears all PlayerPrefs, cached resources, part identities, video-call
 * data and the fetched user info. It then marks the logout, resets DataManager, cancels
 * notifications if that controller exists, and loads the first scene. No only destroys the popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxtaNix
{
    public class HomeAccountLogoutPopup : MonoBehaviour
    {
        public void OnClickYes()
        {
            PlayerPrefs.DeleteAll();
            GameDataPool.resources = null;
            LessonAndPartIdentity.partIdentity.Clear();
            VideoCallData.ResetData();
            APIRequest.instance.userInfo = null;
            DataManager.Instance.jalnenixKeyBool.isLogOut = true;
            DataManager.Instance.ResetDataLogOut();
            CasePushNotificationCtrls.instance?.CancelAllNotify();
            DEFINE.LoadScene(DEFINE.SCENE_FIRST_SCENE);
        }

        public void OnClickNo()
        {
            Destroy(gameObject);
        }
    }

}
