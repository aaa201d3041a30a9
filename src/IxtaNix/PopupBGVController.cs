/*
 * Popup that sets isPopupAlive on start. Connect records isPressConnectBGV, clears the flag and
 * calls Define.KetNoiGiaoVien before destroying itself. Close instead clears the flag and posts
 * the home tutorial event.
 */
using UnityEngine;

namespace IxtaNix
{
    public class PopupBGVController : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            DataManager.Instance.ixtaNixConfig.isPopupAlive = true;
        }

        public void OnClickConnect()
        {
            DataManager.Instance.ixtaNixConfig.isPressConnectBGV = true;
            DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
            Define.KetNoiGiaoVien();
            Destroy(gameObject);
        }


        public void OnClose()
        {
            DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
            this.PostEvent(EventID.HOME_SHOW_TUTORIAL);
            Destroy(gameObject);
        }
    }
}
