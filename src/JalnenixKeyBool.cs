/*
 * Serializable set of boolean flags for parent gates, popups, navigation sources, part and lesson
 * completion, and onboarding state. Every flag starts false except isOnPackage2 and
 * isOnGiftPackage2, which start true. The class has no logic of its own, so each flag means only
 * what the code that reads and sets it makes it mean.
 */
using System;

[Serializable]
public  class JalnenixKeyBool
{
    public bool checkParentGate;
    public bool checkParentGateDone;
    public bool checkParentGateClose;
    public bool checkEnablePanelPopUpUserFree;
    public bool isNotShowPopupFull;
    public bool isNotShowPopupUserFree;
    public bool checkVipDay;
    public bool isLearnFromCategory;
    public bool isLessonComplete;
    public bool isPartComplete;
    public bool isPartFinal;
    public bool isFromSceneGame;
    public bool isFromLiveClass;
    public bool isLession1Car1Complete;
    public bool isPopupUserFreeLive;
    public bool isBackPart;
    public bool isShowUnlockPart;
    public bool isClickButtonSticker;
    public bool isShowEffectStar;
    public bool isReview;
    public bool isStartPartNew;
    public bool isStartParUnlockNew;
    public bool isClickPart;
    public bool isClickPartReport;
    public bool isLevelComplete;
    public bool isBuildAndroidNative_IOS;
    public bool isSelectLevelDifferent;
    public bool _startUpPoint;
    public bool isClickReportFirst;
    public bool isShowLimitL2L3;
    public bool isIgnoreParentGate;
    public bool isShowTrialLessonNewView;
    public bool isClickCTAReport;
    public bool isIgnoreShowStickerFull;
    public bool isIgnoreTutorial;
    public bool isNewOnBoarding;
    public bool isLogOut;
    public bool isRemoteOnboarding;
    public bool isShowRatingApp;
    public bool isConfirmInformationMHBL;
    public bool isClickGiftHome;
    public bool isCreateUserFromHasAccount;
    public bool isPauseAutoNextPart;
    public bool isIgnoreDisable;
    /// <summary>
    /// These two start true, so a new instance reports both as on until something clears them.
    /// </summary>
    public bool isOnPackage2 = true;
    public bool isOnGiftPackage2 = true;

}
