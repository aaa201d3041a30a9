/*
 * Either button clears isShowPopupMath and destroys the popup; download first opens the store
 * through Define.GoToStore.
 */
using UnityEngine;

public class UpdateCtrl : MonoBehaviour
{
    public void OnClickButtonNotNow()
    {
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        Destroy(gameObject);
    }

    public void OnClickButtonDownload()
    {
        Define.GoToStore();
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        Destroy(gameObject);
    }
}
