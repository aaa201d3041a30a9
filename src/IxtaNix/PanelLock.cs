/*
 * Popup that records the Home_Complete_Previous origin, loads data and marks a popup open. Both
 * buttons clear isPopupAlive, reset sourceCompletePrevious and destroy the popup. Continue posts
 * the home learn-continue event.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace IxtaNix
{
    public class PanelLock : PopupBase
    {
        void Start()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Home_Complete_Previous;
            GetDataByType().Forget();
            DataManager.Instance.ixtaNixConfig.isPopupAlive = true;
        }

        public void OnLearnContinue()
        {
            Debug.LogError("Learn Continue");
            DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
            this.PostEvent(EventID.HOME_ONCLICK_LEARN_CONTINUE);

            DataManager.Instance.ixtaNixConfig.sourceCompletePrevious = SOURCE_COMPLETE_PREVIOUS.NONE;
            Destroy(gameObject);
        }

        public void OnClose()
        {
            DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
            // Closing returns to the home tutorial only when sourceCompletePrevious is
            // DISPLAY_TUTORIAL_FREETRIAL, and the check runs before the source is reset below.
            if (DataManager.Instance.ixtaNixConfig.sourceCompletePrevious == SOURCE_COMPLETE_PREVIOUS.DISPLAY_TUTORIAL_FREETRIAL)
            {
                this.PostEvent(EventID.HOME_SHOW_TUTORIAL);
            }
            DataManager.Instance.ixtaNixConfig.sourceCompletePrevious = SOURCE_COMPLETE_PREVIOUS.NONE;            
            Destroy(gameObject);
        }
    }
}
