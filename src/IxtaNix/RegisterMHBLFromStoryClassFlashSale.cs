/*
 * Flash-sale popup from a story detail screen. On Start it records Categories_Story_BuyVIP_FS as
 * sourceMHBLFlashSale. Register hands navigation to the StoryDetailPanel given to Init, and Close
 * resets the source to NONE.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxtaNix
{
    public class RegisterMHBLFromStoryClassFlashSale : MonoBehaviour
    {
        private StoryDetailPanel parentController;

        private void Start()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Categories_Story_BuyVIP_FS;
            Flashsale.TrackingIxtaNix_ViewPopup();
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
            Flashsale.TrackingIxtaNix_CTA_MHBL_Ver1_click();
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
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
            Destroy(gameObject);
        }
    }
}
