/*
 * Popup suggesting the special package. Closing clears the math popup flag, records in PlayerPrefs
 * that it was shown, resets the home popup and destroys the popup object.
 */
using UnityEngine;

public class SuggestJoinSpecialPackageController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnClose() 
    {
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        PlayerPrefs.SetString(SpecialPackage.KEY_SHOW_SPECIAL_PACKAGE, DataInfo.YES);
        HomeManager.instance?.ResetPopupCurrent();
        Destroy(gameObject);
    }

    public void OnMoveSpecialPackage() 
    {
        // The package screen opens only on the English home scene; elsewhere the button just
        // closes.
        if (Define.isSceneHomeEnglish())
        {
            HomeManager.instance.ShowSpecialPackage(false);
        }
        
        OnClose();
    }
}
