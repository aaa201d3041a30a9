/*
 * Popup that offers MHBL from a story detail screen. On Start it records Categories_Story_BuyVIP
 * as sourceMHBL. Register hands navigation to the StoryDetailPanel given to Init, and Close resets
 * the source to NONE.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxtaNix
{
    public class RegisterMHBLFromStoryClass : MonoBehaviour
    {
        private StoryDetailPanel parentController;

        private void Start()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Categories_Story_BuyVIP;
            UsingFirebaseAnalytic.instance.TrackingIxtaNix_ViewPopup();
        }

        /// <summary>
        /// Khởi tạo controller cha.
        /// </summary>
        public void Init(StoryDetailPanel controller)
        {
            parentController = controller;
        }

        public void OnClickRegister()
        {
            UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();
            // If Init was never called, the parent is null, so the click is only tracked and the
            // popup hides and is destroyed without navigating.
            parentController?.GoToMHBL();
            transform.localScale = new Vector3(0f, 0f, 0f);
            // The popup is hidden at once but destroyed only after DEFINE.TIME_LOADING.
            TaskUtil.Delay(this, () =>
            {
                Destroy(gameObject);
            }, DEFINE.TIME_LOADING);
        }

        public void OnClickClose()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
            Destroy(gameObject);
        }
    }
}
