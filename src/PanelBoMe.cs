/*
 * Runs a three-digit verification panel. Each time the panel is enabled it picks three random
 * digits, shows them as localized words and wires the keypad children under Input to UserInput,
 * Delete and Oke. Typed digits build up in listANS and are mirrored into the NUM slots, and the
 * third digit calls Oke at once. Oke compares the entry with listDA. On a match it branches on
 * indexChild to set DataManager flags, run a stored static callback, open a lesson report or load
 * a scene; on a mismatch or an incomplete entry it scales the panel away and destroys it. The back
 * button closes the panel without any check.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lean.Localization;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelBoMe : MonoBehaviour
{
    /// <summary>
    /// Display slots for the typed digits, filled in order. UserInput and Delete index NUM[0] to
    /// NUM[2], so the list needs at least three entries.
    /// </summary>
    public List<Text> NUM = new List<Text>();

    public Text TextNum_1, TextNum_2, TextNum_3;

    public GameObject Input;

    public Button btnBack;
    /// <summary>
    /// Decides what Oke does after a correct entry. Values 10 to 14 have their own branches, and 0
    /// and 1 get special handling later. Every other value ends in the waiting indicator and
    /// DelayGoSceneAccount.
    /// </summary>
    public int indexChild;

    /// <summary>
    /// listDA holds the three target digits and listANS the digits typed so far. InitData creates
    /// both again, so a re-enabled panel starts with an empty entry.
    /// </summary>
    private List<int> listDA = new List<int>(), listANS = new List<int>();

    /// <summary>
    /// Replaces the static HomeManager callback. Oke invokes it with true when indexChild is 11.
    /// </summary>
    public void RegisterCallbackOnClickMHBLVASEnglish(System.Action<bool> callback)
    {
        HomeManager.onClickMHBLVAS = callback;
    }

    /// <summary>
    /// Replaces the static CategoryManager callback. Oke invokes it with true when indexChild is
    /// 12.
    /// </summary>
    public void RegisterCallbackOnClickMHBLVASCategory(System.Action<bool> callback)
    {
        CategoryManager.onClickMHBLVAS = callback;
    }

    /// <summary>
    /// Runs on every enable, so each activation draws new target digits.
    /// </summary>
    private void OnEnable()
    {
        InitData();
    }

    private void InitData()
    {
        {
            // The show-up analytics event is sent only while no flash sale is active.
            if (!FlashSale.isFlashSale())
            {
                UsingFirebaseAnalytic.instance.TrackingParentGate_Showup();
            }

            SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA);
            // Child 0 is the part that animates. Every close path in this class shrinks the same
            // child back to zero.
            transform.GetChild(0).DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.InQuad)
                .OnComplete(() => { });
            // Two spaces serve as the blank placeholder for an empty slot.
            foreach (var num in NUM) num.text = "  ";

            listDA = new List<int>();
            listANS = new List<int>();

            // The int overload of Random.Range excludes its upper bound, so each digit falls in 0
            // to 9. Digits may repeat, for example 4, 4, 7.
            var dapan1 = Random.Range(0, 10);
            listDA.Add(dapan1);
            TextNum_1.text = ChangeNumToText(dapan1);

            var dapan2 = Random.Range(0, 10);
            listDA.Add(dapan2);
            TextNum_2.text = ChangeNumToText(dapan2);

            var dapan3 = Random.Range(0, 10);
            listDA.Add(dapan3);
            TextNum_3.text = ChangeNumToText(dapan3);


            // Buttons are matched by their exact child name. A child with any other name gets no
            // listener.
            foreach (Transform b in Input.transform)
            {
                if (b.name == "1")
                    b.GetComponent<Button>().onClick.AddListener(delegate { UserInput(1); });
                if (b.name == "2")
                    b.GetComponent<Button>().onClick.AddListener(delegate { UserInput(2); });
                if (b.name == "3")
                    b.GetComponent<Button>().onClick.AddListener(delegate { UserInput(3); });
                if (b.name == "4")
                    b.GetComponent<Button>().onClick.AddListener(delegate { UserInput(4); });
                if (b.name == "5")
                    b.GetComponent<Button>().onClick.AddListener(delegate { UserInput(5); });
                if (b.name == "6")
                    b.GetComponent<Button>().onClick.AddListener(delegate { UserInput(6); });
                if (b.name == "7")
                    b.GetComponent<Button>().onClick.AddListener(delegate { UserInput(7); });
                if (b.name == "8")
                    b.GetComponent<Button>().onClick.AddListener(delegate { UserInput(8); });
                if (b.name == "9")
                    b.GetComponent<Button>().onClick.AddListener(delegate { UserInput(9); });
                if (b.name == "0")
                    b.GetComponent<Button>().onClick.AddListener(delegate { UserInput(0); });
                if (b.name == "Delete")
                    b.GetComponent<Button>().onClick.AddListener(delegate { Delete(); });
                if (b.name == "OK")
                    b.GetComponent<Button>().onClick.AddListener(delegate { Oke(); });
            }

            // Back stops the music and effect sounds, then shrinks the panel over 0.3 s. Only
            // after the tween completes does it update state and destroy the panel.
            btnBack.onClick.AddListener(delegate
            {
                SoundManager.instance.musicSource.clip = null;
                SoundManager.instance.StopfxSource();
                transform.GetChild(0).DOScale(new Vector3(0f, 0f, 0f), 0.3f)
                    .OnComplete(() =>
                    {
                        // Closing from index 10 leaves checkParentGate set to true. The success
                        // branch in Oke sets it to false instead.
                        if (indexChild == 10)
                        {
                            DataManager.Instance.jalnenixKeyBool.checkParentGate = true;
                            DataManager.Instance.jalnenixKeyBool.checkParentGateDone = false;
                            DataManager.Instance.jalnenixKeyBool.checkParentGateClose = true;
                        }

                        DataManager.Instance.Tracking_ParentGate_Close();
                        DataManager.Instance.ResetShowPopup();
                        Destroy(gameObject);
                    });
            });
        }
    }

    /// <summary>
    /// Input is ignored once three digits are held. Every slot is blanked, then refilled from
    /// listANS. For example, after 3 then 8 the slots read "3", "8" and a blank. The third digit
    /// verifies at once, so the OK button only acts on a partial entry.
    /// </summary>
    private void UserInput(int _num)
    {
        if (listANS.Count < 3)
        {
            listANS.Add(_num);

            foreach (var num in NUM) num.text = "  ";

            for (var i = 0; i < listANS.Count; i++) NUM[i].text = listANS[i] + "";

            if (listANS.Count == 3)
                Oke();
        }
    }

    /// <summary>
    /// Removes the last digit. If none remain, the slots get the two-space placeholder. Otherwise
    /// they are emptied and the remaining digits are rewritten from the first slot.
    /// </summary>
    private void Delete()
    {
        if (listANS.Count > 0)
        {
            listANS.RemoveAt(listANS.Count - 1);
            if (listANS.Count == 0)
            {
                foreach (var num in NUM) num.text = "  ";
            }
            else
            {
                foreach (var num in NUM) num.text = "";

                for (var i = 0; i < listANS.Count; i++) NUM[i].text = listANS[i] + "";
            }
        }
    }

    /// <summary>
    /// Verification needs exactly as many digits as the target holds (three); otherwise the panel
    /// just closes. Digits are compared by position, so target 5, 0, 9 against entry 5, 9, 0 fails.
    /// </summary>
    private void Oke()
    {
        if (listANS.Count == listDA.Count)
            if (listANS[0] == listDA[0] && listANS[1] == listDA[1] && listANS[2] == listDA[2])
            {
                DataManager.Instance.Tracking_ParentGate_Verify();
                // idInfoParent takes indexChild first. The index 10 branch then overwrites it with
                // 1.
                DataManager.Instance.jalnenixKeyInt.idInfoParent = indexChild;
                if (indexChild == 10)
                {
                    // Index 10 stores YES under the limit-lesson key and sets the gate flags. It
                    // then shows the flash-sale popup or the full popup, depending on the sale
                    // state and config.
                    PlayerPrefs.SetString(DataManager.Instance.jalnenixKeyString.keyShowLimitLession,
                        DataInfo.YES);
                    DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                    DataManager.Instance.jalnenixKeyBool.checkParentGateDone = false;
                    DataManager.Instance.jalnenixKeyBool.checkParentGateClose = true;
                    DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;

                    if (FlashSale.isFlashSale())
                    {
                        if (!FlashSale.isOffPopup()) HomeManager.instance?.CheckShowPopupFullFlashSale();
                    }
                    else if (!DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
                    {
                        HomeManager.instance.ShowPopUpFull();
                    }

                    Destroy(gameObject);
                    return;
                }

                if (indexChild == 11)
                {
                    // The null-conditional call skips the callback when none was registered, and
                    // the panel is destroyed either way.
                    HomeManager.onClickMHBLVAS?.Invoke(true);
                    Destroy(gameObject);
                    return;
                }

                if (indexChild == 12)
                {
                    CategoryManager.onClickMHBLVAS?.Invoke(true);
                    Destroy(gameObject);
                    return;
                }

                if (indexChild == 13)
                {
                    // A value above -1 means a latest lesson report exists.
                    var latestReportId = HomeManager.instance.GetLastestLessonReportId();
                    if (latestReportId > -1)
                    {
                        // For the new class version, isL1 and isL2 compare the report id with the
                        // first two entries of listLessonIDForL1New, parsed as ints. That list
                        // must therefore hold at least two numeric strings.
                        if (APIRequest.instance.profileUser.is_new_class_version_over_2025)
                        {
                            DataManager.Instance.jalnenixConfigL1.isL1 = latestReportId == int.Parse(DataManager.Instance.jalnenixConfigL1.listLessonIDForL1New[0]);
                            DataManager.Instance.jalnenixConfigL1.isL2 = latestReportId == int.Parse(DataManager.Instance.jalnenixConfigL1.listLessonIDForL1New[1]);
                        }
                        else
                        {
                            DataManager.Instance.jalnenixConfigL1.isL1 = latestReportId == 243;
                            DataManager.Instance.jalnenixConfigL1.isL2 = latestReportId == 90;
                        }
                        DataManager.Instance.jalnenixKeyInt.idLesson = latestReportId;
                        // Find yields null when no lesson has this id. Unity's implicit bool
                        // conversion then skips the title update.
                        var isHaveRecord =
                            HomeManager.instance.listLesson.Find(x => x.idLesson.Equals(latestReportId));
                        if (isHaveRecord)
                        {
                            if (DataManager.Instance.jalnenixConfigL1.isL1)
                                HomeManager.instance.NameTrialLesson.text = isHaveRecord.DesLesson.text;
                            else
                                HomeManager.instance.NameLesson.text =
                                    isHaveRecord.DesLesson.text;
                        }

                        // The panel is hidden by zero scale rather than destroyed, because the
                        // coroutine runs on this component and destroying it would stop the
                        // request. CallbackTeacherComment destroys the panel on success.
                        StartCoroutine(APIRequest.instance.ApiTeacherCommentReport(CallbackTeacherComment));
                        transform.localScale = Vector3.zero;
                    }
                    else
                    {
                        // With no report, the first entry of listLesson is opened, so that list
                        // must not be empty.
                        var firstLesson = HomeManager.instance.listLesson[0];
                        firstLesson.GetComponent<Home_Lesson>().OpenLessonFlow(false);
                        Destroy(gameObject);
                    }

                    return;
                }

                if (indexChild == 14)
                {
                    // Index 14 loads the benefit scene and does not destroy the panel itself.
                    Define.loadScene(Define.SCENE_MHBL_BENEFIT);
                    return;
                }

                // All other indices hide the panel and show a waiting indicator on the canvas of
                // the current scene. A scene not listed here gets no indicator.
                transform.localScale = Vector3.zero;
                if (Define.getNameScene().Equals(Define.SCENE_HOME))
                    WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
                else if (Define.getNameScene().Equals(Define.SCENE_HOME_LIVE_CLASS))
                {
                    var liveClass = FindObjectOfType<LiveClassController>();
                    WaitingCycle.WaitingForResponse(liveClass?.canvas2.transform);
                }
                else if (Define.getNameScene().Equals(Define.SCENE_CATEGORIES))
                    WaitingCycle.WaitingForResponse(CategoryManager.Instance.Canvas2.transform);

                // Only index 1 during a flash sale takes the FlashSale route. Every other case
                // waits through DelayGoSceneAccount.
                if (FlashSale.isFlashSale() && indexChild == 1)
                {
                    FlashSale.MoveMHBL();
                }
                else
                {
                    StartCoroutine(DelayGoSceneAccount());
                }
            }
            else
            {
                // A wrong entry sends the non-verify event, resets the popup state and destroys
                // the panel after the shrink tween.
                DataManager.Instance.Tracking_ParentGate_NoneVerify();
                transform.GetChild(0).DOScale(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        DataManager.Instance.ResetShowPopup();
                        Destroy(gameObject);
                    });
            }
        else
            transform.GetChild(0).DOScale(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.OutQuad)
                .OnComplete(() => { Destroy(gameObject); });
    }

    /// <summary>
    /// Waits 0.5 s. For index 0 it loads the account scene and waits one frame. Every index then
    /// ends with MHBLClass.MoveMHBL.
    /// </summary>
    private IEnumerator DelayGoSceneAccount()
    {
        yield return new WaitForSeconds(0.5f);
        if (indexChild == 0)
        {
            Define.loadScene(Define.SCENE_HOME_ACCOUNT);
            yield return null;
        }

        MHBLClass.MoveMHBL();
    }

    /// <summary>
    /// Maps a digit to its localized word through the "number/..." keys. A value outside 0 to 9
    /// yields an empty string.
    /// </summary>
    private string ChangeNumToText(int num)
    {
        var text = "";
        switch (num)
        {
            case 0:
                text = LeanLocalization.GetTranslationText("number/zero");
                break;
            case 1:
                text = LeanLocalization.GetTranslationText("number/one");
                break;
            case 2:
                text = LeanLocalization.GetTranslationText("number/two");
                break;
            case 3:
                text = LeanLocalization.GetTranslationText("number/three");
                break;
            case 4:
                text = LeanLocalization.GetTranslationText("number/four");
                break;
            case 5:
                text = LeanLocalization.GetTranslationText("number/five");
                break;
            case 6:
                text = LeanLocalization.GetTranslationText("number/six");
                break;
            case 7:
                text = LeanLocalization.GetTranslationText("number/seven");
                break;
            case 8:
                text = LeanLocalization.GetTranslationText("number/eight");
                break;
            case 9:
                text = LeanLocalization.GetTranslationText("number/nine");
                break;
        }

        return text;
    }

    /// <summary>
    /// On success it opens the lesson report and destroys the panel. On failure the panel stays
    /// alive at zero scale.
    /// </summary>
    private void CallbackTeacherComment(bool callback)
    {
        if (callback)
        {
            HomeManager.instance.OnClickLessonReport();
            Destroy(gameObject);
        }
    }
}
