/*
 * Drives a single lesson node on the home roadmap: it fills the node from a Lesson record, tracks
 * a progress status that only moves upward, and redraws colours, lock and star icons, focus effect
 * and connector line from that status and the lesson type. Types 0, 1 and 4 are styled as regular
 * lessons and every other type as a review or test node. A click runs OpenLessonFlow, which writes
 * the lesson's ids and per-lesson preference keys into DataManager before it branches on
 * connectivity, daily limit, VIP state, parent gate and trial date. Each branch ends in a popup,
 * the L1 new scene, a list-part API request through HomeManager, or the video-call scene for type
 * 4. The usual order is InitData, then SetLessonStatus, then ChangeUIByStatus, FillStar and
 * SetFocusUI.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class Home_Lesson : MonoBehaviour
{
    /// <summary>
    /// Status ranks are compared as integers in SetLessonStatus, so the declared order LOCKED &lt;
    /// UNLOCKED &lt; HAS_SCORE &lt; COMPLETED is what makes progress one-way; reordering the values
    /// would change which updates are accepted.
    /// </summary>
    public enum LESSON_STATUS
    {
        LOCKED = 0,
        UNLOCKED = 1,
        HAS_SCORE = 2,
        COMPLETED = 3,
    }

    public Image imgLesson;
    public Text nameLesson;
    public Text DesLesson;
    public GameObject connectLine;
    public GameObject scaleEffect;

    /// <summary>
    /// Set to true only by SetFocusUI when the node is a focusable regular lesson; it is read back
    /// through IsLessonFocus.
    /// </summary>
    bool isFocus = false;

    public int idLesson;
    public int idLevel;
    public int idUnit;
    public int idTopic;
    public int mStickerId;
    public int mTypeLesson;
    /// <summary>
    /// Position of this lesson in its list, compared with the daily lesson limit in OpenLessonFlow;
    /// with a limit of 3, index 3 and above is blocked.
    /// </summary>
    public int indexLesson;
    public int indexUnitParent;

    public GameObject LockAndStar;
    public GameObject phoneIcon;
    public GameObject StarEnable;
    public GameObject banTayHuongDan;

    /// <summary>
    /// Score read by FillStar and ShowStarsFromPoints for star thresholds, and by
    /// UnlockLessonWithConfig, which leaves the lock in place when the score is above 0.
    /// </summary>
    public float scoreLesson;

    public string lesson_code;

    /// <summary>
    /// Filled by InitData only when the lesson has a sticker, then copied into DataManager when the
    /// lesson is opened.
    /// </summary>
    private string urlSticker;

    public Home_Unit unitParent;

    /// <summary>
    /// Every node starts LOCKED; SetLessonStatus can only raise it from there.
    /// </summary>
    private LESSON_STATUS mCurrentLessonStatus = LESSON_STATUS.LOCKED;

    public LESSON_STATUS CurrentLessonStatus
    {
        get => mCurrentLessonStatus;
        set => mCurrentLessonStatus = value;
    }

    /// <summary>
    /// The connector line is hidden when this node's parent is the last child of its own parent, so
    /// the final lesson in a row has no line leading onward.
    /// </summary>
    private void Start()
    {
        if (connectLine)
        {
            // Example: a grandparent with 5 children and the parent at sibling index 4 gives 4 + 1
            // == 5, so the line is turned off.
            if ((transform.parent.GetSiblingIndex() + 1) == transform.parent.parent.childCount)
            {
                connectLine.SetActive(false);
            }
            else
            {
                connectLine.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Copies display text and ids from the server lesson record. It reads lessonInfo.unit.levelId,
    /// so the record must carry its unit as well as the unitId.
    /// </summary>
    public void InitData(Lesson lessonInfo)
    {
        // Builds other than the Vietnamese one hide the name text entirely, and only the English
        // description below stays visible.
        if (!Define.isVietNamVersion())
        {
            nameLesson.gameObject.SetActive(false);//text Tiếng Việt
        }
        else
        {
            this.nameLesson.text = lessonInfo.nameVi;
        }
        this.DesLesson.text = lessonInfo.name;//text Tiếng Anh
        this.idLesson = lessonInfo.id;
        this.lesson_code = lessonInfo.lessonCode;
        mTypeLesson = lessonInfo.type;
        this.idLevel = lessonInfo.unit.levelId;
        this.idUnit = lessonInfo.unitId;
        // When there is no sticker, urlSticker and mStickerId keep whatever they held before,
        // which is null and 0 on a fresh node.
        if (lessonInfo.sticker != null)
        {
            this.urlSticker = lessonInfo.sticker.filePath;
            this.mStickerId = lessonInfo.sticker.id;
        }
    }

    /// <summary>
    /// Raises the status but never lowers it. From HAS_SCORE (2), passing 1 changes nothing and
    /// passing 3 gives COMPLETED. Called with no argument it unlocks a LOCKED node. Values above 3
    /// are still cast into the enum and stored.
    /// </summary>
    public void SetLessonStatus(int value = 1)
    {
        if (value > ((int)this.CurrentLessonStatus))
        {
            this.CurrentLessonStatus = (LESSON_STATUS)value;
        }
    }

    public int GetLessonStatusValue()
    {
        return (int)this.CurrentLessonStatus;
    }

    public bool IsLessonFocus()
    {
        return isFocus;
    }

    private void SetLessonFocus(bool val = false)
    {
        isFocus = val;
    }

    /// <summary>
    /// True only for the new class version profile when the parent unit code is L1U01. The
    /// null-conditional keeps a missing unitParent from throwing, but the profile itself is read
    /// without a null check.
    /// </summary>
    private bool IsL1NewLessons()
    {
        if (APIRequest.instance.profileUser.is_new_class_version_over_2025)
        {
            if ("L1U01".Equals(unitParent?.unit_Code))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Redraws the node from status and type. It covers regular types 0, 1 and 4 and all other
    /// types separately, and it never hides phoneIcon or restores the alpha it sets, so it builds
    /// on the node's current visual state.
    /// </summary>
    public void ChangeUIByStatus()
    {
        if (mTypeLesson is 0 or 1 or 4)
        {
            // Only LOCKED and COMPLETED get their own cases; UNLOCKED and HAS_SCORE both fall to
            // the default case.
            switch (CurrentLessonStatus)
            {
                case LESSON_STATUS.LOCKED:
                    nameLesson.color = new Color32(170, 184, 194, 255);
                    DesLesson.color = new Color32(170, 184, 194, 255);
                    ShowScaleEffect(false);
                    LockAndStar.SetActive(true);
                    // Locked nodes show the second child of LockAndStar. The first child is shown
                    // as well only for the L1U01 new-version lessons.
                    if (IsL1NewLessons())
                        LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
                    else
                        LockAndStar.transform.GetChild(0).gameObject.SetActive(false);
                    LockAndStar.transform.GetChild(1).gameObject.SetActive(true);
                    ActiveConnectLine(false);
                    ActiveGuide(false);
                    break;
                case LESSON_STATUS.COMPLETED:
                    nameLesson.color = new Color32(53, 74, 84, 255);
                    DesLesson.color = new Color32(53, 74, 84, 255);
                    ShowScaleEffect(false);
                    // For L1U01 new-version lessons the LockAndStar image is made fully
                    // transparent, so only its children show.
                    if (IsL1NewLessons())
                    {
                        var iconStatus = LockAndStar.GetComponent<Image>();
                        var tmpColor = iconStatus.color;
                        tmpColor.a = 0;
                        iconStatus.color = tmpColor;
                    }
                    LockAndStar.SetActive(true);
                    LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
                    LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
                    ActiveConnectLine(true);
                    ActiveGuide(false);
                    break;
                default://unlock
                    nameLesson.color = new Color32(0, 160, 212, 255);
                    DesLesson.color = new Color32(0, 160, 212, 255);
                    ShowScaleEffect(false);
                    // Unlocked L1U01 new-version lessons keep LockAndStar visible with a
                    // transparent background and the first child on. Other unlocked lessons hide
                    // LockAndStar completely.
                    if (IsL1NewLessons())
                    {
                        var iconStatus = LockAndStar.GetComponent<Image>();
                        var tmpColor = iconStatus.color;
                        tmpColor.a = 0;
                        iconStatus.color = tmpColor;
                        LockAndStar.SetActive(true);
                        LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
                        LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
                    }
                    else
                    {
                        LockAndStar.SetActive(false);
                    }
                    // Type 4 lessons open the video-call flow in OpenLessonFlow, and this branch
                    // turns on the phone icon for them once they are unlocked.
                    if(mTypeLesson ==4)
                    {
                        phoneIcon.SetActive(true);
                    }
                    ActiveConnectLine(false);
                    ActiveGuide(false);
                    break;
            }
        }
        else//bài ôn tập+ bài kiểm tra
        {
            //set màu chữ
            if (CurrentLessonStatus == LESSON_STATUS.LOCKED)
            {
                nameLesson.color = new Color32(170, 184, 194, 255);
                DesLesson.color = new Color32(170, 184, 194, 255);
                LockAndStar.transform.GetChild(0).gameObject.SetActive(false);
                LockAndStar.transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                nameLesson.color = new Color32(53, 74, 84, 255);
                DesLesson.color = new Color32(53, 74, 84, 255);
                // Of the non-regular types, only 2 and 5 show the first child once unlocked, which
                // matches the types FillStar fills stars for when the status is HAS_SCORE.
                if (mTypeLesson is 2 or 5)
                {
                    LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    LockAndStar.transform.GetChild(0).gameObject.SetActive(false);
                }
                LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Highlights a regular lesson that is open but not completed. It shows the scale effect and
    /// guide and marks the node focused; other states and types are left untouched.
    /// </summary>
    public void SetFocusUI()
    {
        if (mTypeLesson is 0 or 1 or 4)
        {
            //tô màu focus
            if (CurrentLessonStatus == LESSON_STATUS.UNLOCKED ||
                CurrentLessonStatus == LESSON_STATUS.HAS_SCORE)
            {
                ShowScaleEffect(true);
                ActiveGuide(true);
                SetLessonFocus(true);
            }
        }
    }

    /// <summary>
    /// Completed nodes always have their effect hidden, whatever is asked for. Everything else
    /// here, including the DataManager writes, happens only when scaleEffect is assigned.
    /// </summary>
    public void ShowScaleEffect(bool _isShow)
    {
        if (CurrentLessonStatus == LESSON_STATUS.COMPLETED)
        {
            if (scaleEffect != null)
            {
                scaleEffect.SetActive(false);
            }
            return;
        }
        if (scaleEffect != null)
        {
            scaleEffect.SetActive(_isShow);
            if (_isShow)
            {
                // Showing the effect also stores this lesson's per-lesson preference keys and code
                // in DataManager, the same keys OpenLessonFlow writes, so the focused node is the
                // current lesson even before a click.
                DataManager.Instance.jalnenixKeyString.keyShowReportCar = DataInfo.SHOW_REPORT_CAR + idLesson;
                DataManager.Instance.jalnenixKeyString.keyShowLimitLession = DataInfo.KEY_SHOW_LIMIT_LESSION + idLesson;
                DataManager.Instance.jalnenixKeyString.keyGetSticker = DataInfo.KEY_GET_STICKER_LESSION + idLesson;
                DataManager.Instance.jalnenixKeyString.lesson_Code = lesson_code;
            }

            // Only a node shown while UNLOCKED registers itself as HomeManager's current unlocked
            // lesson; a focused HAS_SCORE node does not.
            if (_isShow && this.CurrentLessonStatus == LESSON_STATUS.UNLOCKED)
            {
                HomeManager.instance.lessonCurrentUnlock = this;
            }
        }
    }

    /// <summary>
    /// Toggles the first child of the connector, not the connector itself, whose visibility Start
    /// decides from the node's position.
    /// </summary>
    public void ActiveConnectLine(bool _isActive)
    {
        if (connectLine)
        {
            connectLine.transform.GetChild(0).gameObject.SetActive(_isActive);
        }
    }

    /// <summary>
    /// Regular lessons get stars only when COMPLETED, and types 2 and 5 only when HAS_SCORE. Other
    /// types, or any other status, leave the stars as they are.
    /// </summary>
    public void FillStar()
    {
        if (mTypeLesson == 0 || mTypeLesson == 1 || mTypeLesson == 4)
        {
            if (CurrentLessonStatus == LESSON_STATUS.COMPLETED)
            {
                ShowStarsFromPoints(scoreLesson);
            }
        }
        else if (mTypeLesson == 2 || mTypeLesson == 5)
        {
            if (CurrentLessonStatus == LESSON_STATUS.HAS_SCORE)//ôn tập & kiểm tra
            {
                ShowStarsFromPoints(scoreLesson);
            }
        }
    }

    /// <summary>
    /// Maps a score to one, two or three active star children. For example, 30 gives 1, 30.5 gives
    /// 2, 79.9 gives 2 and 80 gives 3. Any value that fails both comparisons, NaN included, falls
    /// to three stars.
    /// </summary>
    public void ShowStarsFromPoints(float points)
    {
        if (points <= 30)
        {
            this.StarEnable.transform.GetChild(0).gameObject.SetActive(true);
            this.StarEnable.transform.GetChild(1).gameObject.SetActive(false);
            this.StarEnable.transform.GetChild(2).gameObject.SetActive(false);
        }
        else if (30 < points && points < 80)
        {
            this.StarEnable.transform.GetChild(0).gameObject.SetActive(true);
            this.StarEnable.transform.GetChild(1).gameObject.SetActive(true);
            this.StarEnable.transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            this.StarEnable.transform.GetChild(0).gameObject.SetActive(true);
            this.StarEnable.transform.GetChild(1).gameObject.SetActive(true);
            this.StarEnable.transform.GetChild(2).gameObject.SetActive(true);
        }
    }

    public void ActiveGuide(bool isActive)
    {
        if (banTayHuongDan != null)
        {
            banTayHuongDan.SetActive(isActive);
        }
    }

    /// <summary>
    /// Hides the lock for VIP users on lessons with no score. A score of 0 or below passes the
    /// check, and any positive score keeps the lock.
    /// </summary>
    public void UnlockLessonWithConfig()
    {
        if (!Define.isUserVip())
        {
            return;
        }
        if (scoreLesson > 0)//nếu điểm trên 0 thì vẫn k mở
        {
            return;
        }
        LockAndStar.SetActive(false);
    }

    //gọi khi onclick lesson
    public void OnClickLesson()
    {
        OpenLessonFlow();
    }

    /// <summary>
    /// The shared online click flow. It first writes lesson context into DataManager, then either
    /// blocks on the daily limit or picks one of several open paths by VIP state, parent gate and
    /// trial date. The parameter is not read in this method.
    /// </summary>
    public void OpenLessonFlow(bool isOpenWhenQuitGame = false)
    {
        // These flags are set before any check, so they stay set even when the device is offline
        // or the flow ends in a popup.
        DataManager.Instance.jalnenixKeyBool.isNotShowPopupFull = true;
        DataManager.Instance.jalnenixKeyBool.isNotShowPopupUserFree = true;

        // The parent gate check runs before connectivity is known. Its outcome is later read from
        // DataManager.jalnenixKeyBool.checkParentGate in the non-VIP branch.
        HomeManager.instance.CheckParentGate(this);
        if (CheckInternetConnection.CheckConnectionNow())
        {
            // L1
            if (DataManager.Instance.getLevel() == 1) {
                // At level 1, isL1 is true only for lesson L1U01B01; at any other level it is
                // forced to false.
                DataManager.Instance.jalnenixConfigL1.isL1 = lesson_code.Equals("L1U01B01");
            } else {
                DataManager.Instance.jalnenixConfigL1.isL1 = false;
            }

            SoundManager.instance.PlayFxSound("roadmap_onclick");
            DataManager.Instance.jalnenixKeyString.urlSticker = urlSticker;
            DataManager.Instance.jalnenixKeyInt.idSticker = mStickerId;
            DataManager.Instance.jalnenixKeyBool.isLessonComplete = CurrentLessonStatus == LESSON_STATUS.COMPLETED;
            DataManager.Instance.jalnenixKeyInt.mTypeLesson = mTypeLesson;
            DataManager.Instance.jalnenixKeyString.keyShowReportCar = DataInfo.SHOW_REPORT_CAR + idLesson;
            DataManager.Instance.jalnenixKeyString.keyShowLimitLession = DataInfo.KEY_SHOW_LIMIT_LESSION + idLesson;
            DataManager.Instance.jalnenixKeyString.keyGetSticker = DataInfo.KEY_GET_STICKER_LESSION + idLesson;
            DataManager.Instance.jalnenixKeyString.lesson_Code = lesson_code;
            //Chỗ này sẽ so sánh vị trí bài học hiện tại với giới hạn bài học trong ngày
            int maxLesson = GetMaxLessonToStudy(DataManager.Instance.getLevel());
            int levelLockLesson = GetLevelLockLesson();
            if (maxLesson != -1)
            {
                //hết giới hạn bài học trong ngày
                if (indexLesson >= maxLesson && levelLockLesson >= DataManager.Instance.getLevel())
                {
                    GameObject panel = Instantiate(HomeManager.instance.panelToCategory, HomeManager.instance.canvas2.transform);
                    CategoryPopUpNotifyLocked categoryPopUpNotifyLocked = panel.GetComponent<CategoryPopUpNotifyLocked>();
                    categoryPopUpNotifyLocked.ShowLimitContent();
                    if (Define.isVietNamVersion())
                    {
                        SoundManager.instance.StopfxSource();//dừng âm thanh bên này để bắt đầu chạy âm thanh bên kia
                        SoundManager.instance.PlayFxSound(SoundManager.instance.GO_TO_CATEGORY_NOW);//dừng âm thanh bên này để bắt đầu chạy âm thanh bên kia
                    }
                    HomeManager.instance.ShowLoading1(false);
                    // Returning here skips the final save of the previous-lesson id, so a blocked
                    // lesson does not count as the last one clicked.
                    return;
                }
            }
            DateTime today = DateTime.Now.Date;//Không bao gồm thời gian
            // The last clicked lesson id is loaded before anything opens, because each open path
            // compares it with idLesson to decide whether other games' data must be cleared.
            DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked = PlayerPrefs.GetInt("PreviousLessonClick", 0);

            DataManager.Instance.jalnenixKeyInt.idLevel = idLevel;
            DataManager.Instance.jalnenixKeyInt.idLesson = idLesson;
            DataManager.Instance.jalnenixKeyInt.idUnit = idUnit;

            SoundManager.instance.PlayFxSound("roadmap_onclick");
            if (Define.isUserVip())
            {
                // VIP users open completed lessons directly and send every other status through
                // GioiHanViecHoc, which applies the weekly-unlock rule.
                if (CurrentLessonStatus == LESSON_STATUS.COMPLETED)
                {
                    ActiveGuide(false);
                    if (mTypeLesson != 4)
                    {
                        HomeManager.instance.ShowLoading1(true);
                        // Clearing runs only when a different lesson than last time is opened, so
                        // reopening the same lesson keeps its downloaded game data.
                        if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                        {
                            HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                        }
                        // Vietnamese new-version users opening L1U01B01 go to the dedicated scene
                        // instead of the list-part API request.
                        if (CanGotoL1New()) {
                            GoToL1NewScene();
                        } else {
                            HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                        }
                    }
                    else
                    {
                        // Type 4 lessons skip loading and the part list and go to the video-call
                        // scene through OpenBabiCall.
                        StartCoroutine(CheckPermission((result) => OpenBabiCall(result)));
                    }
                }
                else
                {
                    GioiHanViecHoc();
                }
            }
            else
            {
                // Non-VIP with the parent gate flag set: an incomplete lesson always ends in a
                // parent info or registration step and returns, skipping the previous-lesson save
                // at the end.
                if (DataManager.Instance.jalnenixKeyBool.checkParentGate)
                {
                    if (CurrentLessonStatus != LESSON_STATUS.COMPLETED)
                    {
                        if (FlashSale.isFlashSale())
                        {
                            HomeManager.instance.OnClickInfoParent(10);
                        }
                        else if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
                        {
                            PlayerPrefs.SetString(DataManager.Instance.jalnenixKeyString.keyShowLimitLession, DataInfo.YES);

                            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                            DataManager.Instance.jalnenixKeyBool.checkParentGateDone = false;
                            DataManager.Instance.jalnenixKeyBool.checkParentGateClose = true;
                            DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
                        }
                        else
                        {
                            HomeManager.instance.OnClickInfoParent(10);
                        }
                        return;
                    }
                    else
                    {
                        // This status test is always true here, since the outer check already
                        // ruled out incomplete lessons.
                        if (CurrentLessonStatus == LESSON_STATUS.COMPLETED)
                        {
                            ActiveGuide(false);
                            if (mTypeLesson != 4)
                            {
                                HomeManager.instance.ShowLoading1(true);
                                if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                                {
                                    HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                                }
                                if (CanGotoL1New()) {
                                    GoToL1NewScene();
                                } else {
                                    HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                                }
                            }
                            else
                            {
                                StartCoroutine(CheckPermission((result) => OpenBabiCall(result)));
                            }
                        }
                        else
                        {
                            GioiHanViecHoc();
                        }
                    }
                }
                else if ("L1U02B01".Equals(lesson_code) && CurrentLessonStatus != LESSON_STATUS.COMPLETED
                    && PlayerPrefs.GetString("TimeUnlockUnitTraial") != "")
                {
                    DateTime previous = Convert.ToDateTime(PlayerPrefs.GetString("TimeUnlockUnitTraial"));
                    // today has no time part, so the difference depends on how the stored time was
                    // written. Example: a stored value of yesterday at midnight gives Days == 1
                    // and ends the trial, and a value from earlier today gives 0.
                    TimeSpan timeSpanRemain = today - previous;//số ngày đã qua
                    // Within the first day, the lesson shows the foreign free-user popup or, in
                    // the Vietnamese build, the unlock popup chain, instead of opening.
                    if (timeSpanRemain.Days < 1)//Ngày thử 1 chưa hết
                    {
                        if (!Define.isVietNamVersion())
                        {
                            SoundManager.instance.StopfxSource();//dừng âm thanh bên này để bắt đầu chạy âm thanh bên kia
                            HomeManager.instance.ShowPopupForUserFreeForeign();
                        }
                        else
                        {
                            CheckPopupUnlock();
                        }
                    }
                    else
                    {
                        // Once the day has passed, the stored trial start is cleared, so later
                        // clicks skip this branch and fall into the plain path below.
                        PlayerPrefs.SetString("TimeUnlockUnitTraial", "");
                        if (CurrentLessonStatus == LESSON_STATUS.COMPLETED)
                        {
                            ActiveGuide(false);
                            if (mTypeLesson != 4)
                            {
                                HomeManager.instance.ShowLoading1(true);
                                if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                                {
                                    HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                                }
                                if (CanGotoL1New()) {
                                    GoToL1NewScene();
                                } else {
                                    HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                                }
                            }
                            else
                            {
                                StartCoroutine(CheckPermission((result) => OpenBabiCall(result)));
                            }
                        }
                        else
                        {
                            GioiHanViecHoc();
                        }
                    }
                }
                else
                {
                    if (CurrentLessonStatus == LESSON_STATUS.COMPLETED)
                    {
                        ActiveGuide(false);
                        if (mTypeLesson != 4)
                        {
                            HomeManager.instance.ShowLoading1(true);
                            if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                            {
                                HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                            }
                            if (CanGotoL1New()) {
                                GoToL1NewScene();
                            } else {
                                HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                            }
                        }
                        else
                        {
                            StartCoroutine(CheckPermission((result) => OpenBabiCall(result)));
                        }
                    }
                    else
                    {
                        GioiHanViecHoc();
                    }
                }
            }

            // Reached by every online path that does not return early. It saves this lesson as the
            // last one clicked, both in memory and in PlayerPrefs, for the clear-data comparison
            // next time.
            DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked = idLesson;
            PlayerPrefs.SetInt("PreviousLessonClick", DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked);
            return;
        }

        // Offline clicks open nothing and only ask HomeManager for its notice popup.
        HomeManager.instance.CheckShowPopupPanelThongBao(false);
    }

    /// <summary>
    /// Applies a weekly unlock rule before opening a lesson that is not completed. While the stored
    /// unlock-day count for the level is below 5 (a missing value counts as 100), the first
    /// eligible open shows a one-time limit popup. Later opens go ahead.
    /// </summary>
    private void GioiHanViecHoc()
    {
        bool isComplete = false;
        // isComplete is computed only for type 4 lessons whose level appears in the profile's
        // levelInfos; in every other case it stays false.
        if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null
            && APIRequest.instance.profileUser.data.levelInfos != null
                && APIRequest.instance.profileUser.data.levelInfos.ContainsKey(idLevel.ToString())
                    && mTypeLesson == 4)
        {
            Unit focusUnit = APIRequest.instance.dataUnit.data.Find(a => a.info.id == idUnit);
            int count = 0;
            // Counts finished lessons among all but the last lesson of the unit. Example: a unit
            // of 5 lessons with the first 4 in lessonFinished gives count 4 == 5 - 1, so
            // isComplete is true.
            for (int i = 0; i < focusUnit.lessons.Count - 1; i++)
            {
                if (APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()]
                    .lessonFinished.Exists(x => x.Equals(focusUnit.lessons[i].id.ToString())))
                {
                    count++;
                }
            }
            if (count == focusUnit.lessons.Count - 1)
            {
                isComplete = true;
            }
        }

        if (PlayerPrefs.GetInt("TongSoNgayUnLock" + DataManager.Instance.getIdLevel(), 100) < 5)
        {
            // Type 4 lessons are subject to the rule only while the other lessons in their unit
            // are unfinished. Other types, such as 2 and 5, skip straight to the open path below.
            if (mTypeLesson == 0 || mTypeLesson == 1 || (mTypeLesson == 4 && !isComplete))
            {
                // The popup shows once. After it, SHOW_CATEGORY_NEXT_LESSON is set to YES and
                // later calls under the same condition open the lesson.
                if (PlayerPrefs.GetString(DataInfo.SHOW_CATEGORY_NEXT_LESSON, DataInfo.NO).Equals(DataInfo.NO))
                {
                    GameObject panel = Instantiate(HomeManager.instance.panelToCategory, HomeManager.instance.transform);
                    CategoryPopUpNotifyLocked categoryPopUpNotifyLocked = panel.GetComponent<CategoryPopUpNotifyLocked>();
                    categoryPopUpNotifyLocked.ShowLimitWeek();
                    if (Define.isVietNamVersion())
                    {
                        SoundManager.instance.StopfxSource();//dừng âm thanh bên này để bắt đầu chạy âm thanh bên kia
                        SoundManager.instance.PlayFxSound(SoundManager.instance.GO_TO_CATEGORY_NOW);//dừng âm thanh bên này để bắt đầu chạy âm thanh bên kia
                    }
                    HomeManager.instance.ShowLoading1(false);
                    PlayerPrefs.SetString(DataInfo.SHOW_CATEGORY_NEXT_LESSON, DataInfo.YES);
                    return;
                }
                SoundManager.instance.PlayFxSound("roadmap_onclick");
                DataManager.Instance.jalnenixKeyInt.idLevel = idLevel;
                DataManager.Instance.jalnenixKeyInt.idLesson = idLesson;
                DataManager.Instance.jalnenixKeyInt.idUnit = idUnit;

                if (mTypeLesson != 4)
                {
                    HomeManager.instance.ShowLoading1(true);
                    if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                    {
                        HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                    }
                    if (CanGotoL1New()) {
                        GoToL1NewScene();
                        return;
                    }
                    HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                }
                else
                {
                    StartCoroutine(CheckPermission((result) => OpenBabiCall(result)));
                }
                return;
            }

        }

        // The open path used when the day count is 5 or more, or the lesson is not covered by the
        // rule above. It matches the eligible path except that no popup is possible.
        SoundManager.instance.PlayFxSound("roadmap_onclick");
        DataManager.Instance.jalnenixKeyInt.idLevel = idLevel;
        DataManager.Instance.jalnenixKeyInt.idLesson = idLesson;
        DataManager.Instance.jalnenixKeyInt.idUnit = idUnit;
        if (mTypeLesson != 4)
        {
            HomeManager.instance.ShowLoading1(true);
            if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
            {
                HomeManager.instance.ClearAllDataGamesWithout(idLesson);
            }
            if (CanGotoL1New()) {
                GoToL1NewScene();
                return;
            }
            HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
        }
        else
        {
            StartCoroutine(CheckPermission((result) => OpenBabiCall(result)));
        }
    }

    /// <summary>
    /// Waits one frame, then reports result 2, so OpenBabiCall continues without setting isShowCam.
    /// </summary>
    IEnumerator CheckPermission(Action<int> action)
    {
        yield return null;
        action(2);
    }

    /// <summary>
    /// A result of 0 or below cancels the call. Otherwise the lesson ids go into VideoBabiCall's
    /// static fields, which are read after the scene change, and only a result of 1 turns the
    /// camera flag on.
    /// </summary>
    void OpenBabiCall(int resultInput)
    {
        if (resultInput <= 0)
        {
            return;
        }
        VideoBabiCall.idLevel = idLevel;
        VideoBabiCall.idUnit = idUnit;
        VideoBabiCall.idLesson = idLesson;

        if(resultInput == 1)
            VideoBabiCall.isShowCam = true;

        // The L1 new flag is set in both directions on each call, so a value left from an earlier
        // lesson is overwritten.
        if (IsL1NewLessons())
        {
            VideoBabiCall.isLessonL1New = true;
        }
        else
        {
            VideoBabiCall.isLessonL1New = false;
        }

        UsingFirebaseAnalytic.instance.JalnenixCallClick(0);
        // The loading scene is loaded first, with VideoCall set as the scene to load next.
        ShowLoadingController.nextScene = "VideoCall";
        Define.loadScene(Define.SCENE_SHOW_LOADING_MAIN);
    }

    void OpenSettings()
    {
    }

    /// <summary>
    /// Opens a lesson with none of the parent-gate, daily-limit, VIP or trial checks of
    /// OpenLessonFlow. It clears isL1 and, unlike OpenLessonFlow, does not save this lesson as the
    /// last one clicked. Offline it does nothing beyond setting the two popup flags.
    /// </summary>
    public void OpenDirectLesson()
    {
        DataManager.Instance.jalnenixKeyBool.isNotShowPopupFull = true;
        DataManager.Instance.jalnenixKeyBool.isNotShowPopupUserFree = true;
        if (CheckInternetConnection.CheckConnectionNow())
        {
            // L1
            DataManager.Instance.jalnenixConfigL1.isL1 = false;

            SoundManager.instance.PlayFxSound("roadmap_onclick");
            DataManager.Instance.jalnenixKeyString.urlSticker = urlSticker;
            DataManager.Instance.jalnenixKeyInt.idSticker = mStickerId;
            DataManager.Instance.jalnenixKeyBool.isLessonComplete = CurrentLessonStatus == LESSON_STATUS.COMPLETED;
            DataManager.Instance.jalnenixKeyInt.mTypeLesson = mTypeLesson;
            DataManager.Instance.jalnenixKeyString.keyShowReportCar = DataInfo.SHOW_REPORT_CAR + idLesson;
            DataManager.Instance.jalnenixKeyString.keyShowLimitLession = DataInfo.KEY_SHOW_LIMIT_LESSION + idLesson;
            DataManager.Instance.jalnenixKeyString.keyGetSticker = DataInfo.KEY_GET_STICKER_LESSION + idLesson;
            DataManager.Instance.jalnenixKeyString.lesson_Code = lesson_code;

            DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked = PlayerPrefs.GetInt("PreviousLessonClick", 0);

            DataManager.Instance.jalnenixKeyInt.idLevel = idLevel;
            DataManager.Instance.jalnenixKeyInt.idLesson = idLesson;
            DataManager.Instance.jalnenixKeyInt.idUnit = idUnit;

            if (mTypeLesson != 4)
            {
                HomeManager.instance.ShowLoading1(true);
                if (idLesson != DataManager.Instance.jalnenixKeyInt.idLessonPreviousClicked)
                {
                    HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                }
                if (CanGotoL1New()) {
                    GoToL1NewScene();
                    return;
                }
                HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
            }
            else
            {
                StartCoroutine(CheckPermissionToCall((result) => OpenBabiCall(result)));
            }
        }
    }

    /// <summary>
    /// Behaves the same as CheckPermission: one frame of delay, then result 2.
    /// </summary>
    IEnumerator CheckPermissionToCall(Action<int> action)
    {
        yield return null;
        action(2);
    }

    /// <summary>
    /// Handler for tapping a locked node. It does nothing while
    /// DataManager.jalnenixKeyBool.isReview is set, and otherwise picks the foreign popup or the
    /// Vietnamese unlock chain.
    /// </summary>
    public void OnClickLessonUnLock()
    {
        if (DataManager.Instance.jalnenixKeyBool.isReview)
        {
            return;
        }
        if (!Define.isVietNamVersion())
        {
            SoundManager.instance.StopfxSource();//dừng âm thanh bên này để bắt đầu chạy âm thanh bên kia
            HomeManager.instance.ShowPopupForUserFreeForeign();
        }
        else
        {
            CheckPopupUnlock();
        }
    }

    /// <summary>
    /// Picks one unlock popup in priority order: flash sale first, then the math-only VIP case,
    /// then the registration flow for new-version non-VIP profiles, and finally the generic notice.
    /// </summary>
    private void CheckPopupUnlock()
    {
        // When FlashSale.isOffPopup is true a running sale shows the VIP access popup; otherwise
        // it shows the notice popup with the Unlock4 channel. With no sale running, either way
        // falls through.
        if (FlashSale.isOffPopup())
        {
            if (FlashSale.isFlashSale())
            {
                HomeManager.instance.CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.VIPAccess_Unlock4);
                return;
            }
        }
        else
        {
            if (FlashSale.isFlashSale())
            {
                FlashSale.channel = FLASH_SALE_CHANNEL.Unlock4;
                HomeManager.instance.CheckShowPopupPanelThongBaoFlashSale();
                return;
            }
        }

        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            HomeManager.instance.CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.None);
            return;
        }

        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025)
        {
            if (NonVipInstall.IS_ON_POPUPUNLOCK)
            {
                // Unregistered users get the register source and channel tagged, a waiting cycle
                // over canvas2, and a move to MHBL after 0.5 seconds.
                if (!NonVipInstall.IsRegisteredMHBL())
                {
                    UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopupUnlock_Test);
                    DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupUnlock_Test;
                    NonVipInstall.isPoupUnLockNewOn = NonVipInstall.IS_POPUP_UNLOCK_NEW_ON.ON;
                    WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);

                    TaskUtil.Delay(this, () =>
                    {
                        MHBLClass.MoveMHBL();
                    }, 0.5f);
                }
                else
                {
                    // Registered users see the VIP access popup once the free trial lesson is
                    // complete, and the intro otherwise.
                    if (Define.isCompleteFreeTrialLesson())
                    {
                        //Check flash sale
                        HomeManager.instance.CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.None);
                    }
                    else
                    {
                        HomeManager.instance.ShowIntroNow();
                    }
                }
            }
            else
            {
                HomeManager.instance.CheckShowPopupPanelThongBao(true);
            }

        }
        else
        {
            HomeManager.instance.CheckShowPopupPanelThongBao(true);
        }
    }
	
    //lấy giá trị limit bài học từ API
    private int GetMaxLessonToStudy(int level)
    {
        if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
        {
            List<NodeConfig> lstConfigs = APIRequest.instance.dataConfig.data.configs;
            switch (level)
            {
                case 1:
                    return int.Parse(lstConfigs.Single(a => a.key.Equals("API_LESSON_LIMIT")).value);
                case 2:
                    return int.Parse(lstConfigs.Single(a => a.key.Equals("API_LESSON_LIMIT_NEW")).value);
                case 3:
                    return int.Parse(lstConfigs.Single(a => a.key.Equals("API_LESSON_LIMIT_LV3")).value);
                default:
                    if (level >= 4)
                    {
                        string str_key = "API_LESSON_LIMIT_LV" + level;
                        return int.Parse(lstConfigs.Single(a => a.key.Equals(str_key)).value);
                    }
                    else
                    {
                        return -1;
                    }
            }
        }
        return -1;
    }

    //lấy giá trị level khi bắt đầu khóa chức năng từ api
    private int GetLevelLockLesson()
    {
        if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
        {
            List<NodeConfig> lstConfigs = APIRequest.instance.dataConfig.data.configs;
            for (int i = 0; i < lstConfigs.Count; i++)
            {
                if (lstConfigs[i].key.Equals("LEVEL_LOCK_LESSON"))
                {
                    return int.Parse(lstConfigs[i].value);
                }
            }
        }
        return 1;
    }

    /// <summary>
    /// Optionally clears all local game data, then loads the L1 new scene asynchronously and hides
    /// the waiting cycle once loading completes.
    /// </summary>
    private void GoToL1NewScene() {
        if (L1New.CanDeleteLocalFilesBeforeGoToL1New()) {
            HomeManager.instance.ClearAllDataGame();
        }

        SceneManager.LoadSceneAsync(Define.SCENE_L1_NEW).completed += LoadSceneCompleted;
    }

    private void LoadSceneCompleted(AsyncOperation asyncOperation) {
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// True only for the Vietnamese build, a new class version profile and lesson code L1U01B01.
    /// All open paths check this before falling back to the list-part request.
    /// </summary>
    private bool CanGotoL1New() {
        return Define.isVietNamVersion() && APIRequest.instance.profileUser.is_new_class_version_over_2025
                    && "L1U01B01".Equals(lesson_code);
    }
}
