/*
 * Handles the two buttons of the panel that tries to keep a user on the package screen. Leaving
 * counts one more quit and returns to the scene the user came from, while staying scrolls the page
 * back to the registration form.
 */
using DG.Tweening;
using UnityEngine;
using Cysharp.Threading.Tasks;

public class KeepUserPackageSpecial : MonoBehaviour
{
    [SerializeField] GameObject Canvas2;
    public void OnExit()
    {
        // Shrinks the panel to zero scale rather than deactivating this object, so the component
        // that schedules the delayed call below stays active.
        this.gameObject.transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            int numQuit = PlayerPrefs.GetInt(SpecialPackage.KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL, 0);
            numQuit++;
            PlayerPrefs.SetInt(SpecialPackage.KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL, numQuit);
            // The channel recorded on entry picks the return scene and is cleared to NONE; any
            // other value goes home and leaves it unchanged.
            switch (DataManager.Instance.jalnenixState.channelVAS)
            {
                case CHANEL_TO_VAS_FROM_SCENE.ENGLISH:
                    DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
                    Define.loadScene(Define.SCENE_HOME);
                    break;
                case CHANEL_TO_VAS_FROM_SCENE.CATEGORY:
                    DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
                    Define.loadScene(Define.SCENE_CATEGORIES);
                    break;
                case CHANEL_TO_VAS_FROM_SCENE.MATH:
                    DataManager.Instance.jalnenixState.channelVAS = CHANEL_TO_VAS_FROM_SCENE.NONE;
                    Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                    break;
                default:
                    Define.loadScene(Define.SCENE_HOME);
                    break;
            }
        }, 0.5f);
    }
    public void OnRegister()
    {
        PackageMHBLController packageMHBLController = GameObject.FindObjectOfType<PackageMHBLController>();
        packageMHBLController.OnScrollToTop();
        this.gameObject.SetActive(false);
    }
}
