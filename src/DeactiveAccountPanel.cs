/*
 * Runs a three-step account deactivation panel: an info step, a parent gate, then a confirm step.
 * currentStep holds the step, and SetupUIByStep shows only the matching child. Next moves to the
 * gate and hooks its callback, which either advances to step three or destroys the panel. Confirm
 * sends the deactivation request without awaiting it, deletes all stored preferences and cached
 * user data, then loads the first scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeactiveAccountPanel : MonoBehaviour
{
    [SerializeField] private GameObject step_1;
    [SerializeField] private Home.ParentGade.ParentGateView step_2;
    [SerializeField] private GameObject step_3;
    /// <summary>
    /// Stays NONE until Start; with NONE, SetupUIByStep falls to default and leaves every child as
    /// it is.
    /// </summary>
    DEACTIVE_ACCOUNT_STEP currentStep = DEACTIVE_ACCOUNT_STEP.NONE;

    // Start is called before the first frame update
    void Start()
    {
        currentStep = DEACTIVE_ACCOUNT_STEP.STEP_1;
        SetupUIByStep();
    }

    private void SetupUIByStep()
    {
        switch (currentStep)
        {
            case DeactiveAccountPanel.DEACTIVE_ACCOUNT_STEP.STEP_1:
                step_1.SetActive(true);
                step_2.gameObject.SetActive(false);
                step_3.SetActive(false);
                break;
            case DeactiveAccountPanel.DEACTIVE_ACCOUNT_STEP.STEP_2:
                step_1.SetActive(false);
                step_2.gameObject.SetActive(true);
                step_3.SetActive(false);
                break;
            case DeactiveAccountPanel.DEACTIVE_ACCOUNT_STEP.STEP_3:
                step_1.SetActive(false);
                step_2.gameObject.SetActive(false);
                step_3.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Set on the gate in OnClickNext; a failed gate closes the whole panel instead of returning to
    /// step one.
    /// </summary>
    private void CallbackParentGate(bool isCompleted)
    {
        if (isCompleted)
        {
            currentStep = DEACTIVE_ACCOUNT_STEP.STEP_3;
            SetupUIByStep();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #region OnClick
    public void OnClickNext()
    {
        currentStep = DEACTIVE_ACCOUNT_STEP.STEP_2;
        SetupUIByStep();
        // Hooked every time Next is clicked; assigning replaces any earlier callback, so it does
        // not stack.
        step_2.CallbackResultEquation = CallbackParentGate;
    }

    public void OnClickSeeMore()
    {
        Define.ClickDeleteAcccount();
        Destroy(gameObject);
    }

    public void OnClickCloseBtn()
    {
        Destroy(gameObject);
    }

    public enum DEACTIVE_ACCOUNT_STEP
    {
        STEP_1,
        STEP_2,
        STEP_3,

        NONE
    }

    public void OnClickConfirm()
    {
#pragma warning disable 4014
        // Fire-and-forget: the local reset below runs at once, without waiting for the server
        // reply or checking its outcome.
        APIRequest.DeactiveAccount().Forget();
#pragma warning restore 4014
        PlayerPrefs.DeleteAll();

        GameDataPool.resources = null;
        LessonAndPartIdentity.partIdentity.Clear();
        VideoCallData.ResetData();

        APIRequest.instance.userInfo = null;


        // Marks the shared state as logged out before the data reset and the scene load.
        DataManager.Instance.jalnenixKeyBool.isLogOut = true;
        DataManager.Instance.ResetDataLogOut();
        IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_FIRST_SCENE);

    }
    #endregion

}
