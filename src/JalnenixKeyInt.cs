/// <summary>
/// Serializable set of integer ids, counters and timing values for the current level, lesson, part,
/// step and live class. Fields start at zero unless given a value: idTypeLiveClass,
/// indexMoveBackPart and unitIdSelected start at -1, currentPageStory and idInfoParent at 1, and
/// both timing fields at 5.
/// </summary>
[System.Serializable]
public class JalnenixKeyInt
{
    public int level;
    public int idPart;
    public int idTypeLiveClass = -1;
    public int currentPageStory = 1;
    public int idLevel;
    public int idLesson;
    public int idLessonPreviousClicked;
    public int idUnit;
    public int idStep;
    public int idLiveClass;
    public int indexPart;
    public int numberStarPartReport;
    public int idInfoParent = 1;
    public int idSticker;
    public int mTypeLesson;
    public int timeEnableSkipVideo = 5;
    public int numberStar;
    public int countLoadHome;
    public int countRegisterMHBL;
    public int countLessonCompleteEnglish;
    public int countPartCompleteEnglish;
    public int indexMoveBackPart = -1;
    public int timeAutoNextTrialPart = 5;
    public int usingSkipPanelType;
    public int unitIdSelected = -1;
    public int dayPackageLevel2OffPopup = 30;

}
