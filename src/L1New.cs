/*
 * Holds static state and helpers for the new first-level flow: stored preference keys, session
 * flags, a part id kept for a popup, and a three-state marker for leaving the home scene. Gender
 * is read from PlayerPrefs, but it is saved through the server and then copied into the cached
 * profile.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

public class L1New
{
    public enum GENDER_PROFILE
    {
        FEMALE,
        MALE
    }

    public enum GAME_FLOW
    {
        BE_VIDEO = 1,
        LON_VIDEO,
        BE_GAME,
        LON_GAME
    }

    /// <summary>
    /// NONE is the starting value. CanDeleteLocalFilesBeforeGoToL1New moves it to PREPARED,
    /// SetGoToL1NewStatus moves it to GONE, and nothing here sets it back to NONE.
    /// </summary>
    public enum GO_FROM_HOME_SCENE
    {
        NONE = 0,
        GONE = 1,
        PREPARED = -1,
    }

    public static string KEY_GENDER = "L1_NEW_GENDER";
    public static string KEY_DONE_TUTORIAL = "L1_NEW_DONE_TUTORIAL";
    public static string KEY_SWAP_PART_L1NEW = "L1_NEW_CLASS_SWAP_PART";
    public static string KEY_SWAP_TYPE_L1NEW = "L1_NEW_CLASS_SWAP_TYPE";
    public static bool isOn = false;
    public static bool isOnSwapSession = false;
    public static bool isOnKeepUserSession = false;
    public static int partIDClickShowPopup = -1;
    public static GO_FROM_HOME_SCENE goToL1Status = GO_FROM_HOME_SCENE.NONE;
    public static string GetGender()
    {
        // Falls back to the text "MALE" when no gender has been stored.
        return PlayerPrefs.GetString(KEY_GENDER, $"{GENDER_PROFILE.MALE}");
    }

    public static async UniTaskVoid SaveGender(bool isMale = true)
    {
        // Male is sent as 1 and anything else as 0, the same numbering ShowGenderAnim uses to
        // index its list.
        int tempVal = isMale ? 1 : 0;
        bool response = await APIRequest.instance.UpdateGender(0, tempVal, "");
        // The cached profile changes only after the server reports success, and no caller waits
        // for this method.
        if (response)
        {
            APIRequest.instance.profileUser.gender_class_info.gender = tempVal;
        }
    }

    public static bool CanDeleteLocalFilesBeforeGoToL1New()
    {
        // Returns true at most once while goToL1Status stays out of NONE, because a passing check
        // moves the status to PREPARED.
        if (APIRequest.instance.profileUser.is_new_class_version_over_2025 && APIRequest.instance.IsNewProfile() &&
            (goToL1Status == GO_FROM_HOME_SCENE.NONE))
        {
            goToL1Status = GO_FROM_HOME_SCENE.PREPARED;
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void SetGoToL1NewStatus()
    {
        goToL1Status = GO_FROM_HOME_SCENE.GONE;
    }
    public static void ResetPartIDClick()
    {
        partIDClickShowPopup = -1;
    }

    public enum ACTION_TYPE_NEXT
    {
        SKIP,
        SWAP
    }
}
