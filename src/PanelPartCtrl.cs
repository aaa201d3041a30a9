/*
 * Controls the lesson-part panel: theming of the background and back button, part images chosen by
 * age type, and a trial progress bar. Start wires a UnityEvent to OnUpdateTheme, fires it once,
 * and sets the third part's render order from the Tutorial preference. Each enable recomputes
 * trial progress. This applies only to lesson L1U01B01 in the new trial view. The index of the
 * last completed trial part decides how far the bar fills and which parts show the completed star.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class PanelPartCtrl : MonoBehaviour
{
    public Image mBgImage;
    public Image btnBack;
    private UnityEvent changeTheme = new UnityEvent();
    //Sprite of Part
    public List<Sprite> ageTypeDefault;
    public List<Sprite> ageType2;

    public GameObject progressL1;
    public ProceduralImage progressReal;
    public GameObject donePart1,donePart2,donePart3;

    public List<Sprite> completeStar;
    

    private void Start()
    {
        changeTheme.AddListener(OnUpdateTheme);
        changeTheme?.Invoke();
        UpdateLayerAnim();
    }

    void UpdateLayerAnim()
    {
        // With no third part assigned, nothing is reordered.
        if (!donePart3)
        {
            return;
        }
        var rendererThird = donePart3.GetComponent<MeshRenderer>();
        if (rendererThird)
        {
            int unitIndex = PlayerPrefs.GetInt("Tutorial", 0);
            // A Tutorial value of 2 puts the third part's mesh at sorting order 0; any other
            // value, including the default 0, sends it to -1.
            rendererThird.sortingOrder = unitIndex == 2 ? 0 : -1;
        }
    }

    private void OnDestroy()
    {
        changeTheme?.RemoveAllListeners();
    }

    private void OnUpdateTheme()
    {
        // Sprites are swapped only when the theme is prepared and the load returns a sprite;
        // otherwise the current images stay.
        if (ThemeController.Instance.IsThemePrepare())
        {
            //background
            Sprite bgLessonIconCheck = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.bgFolder.bg_Lesson);
            if (bgLessonIconCheck)
            {
                mBgImage.sprite = bgLessonIconCheck;
            }
            //icon btn back
            Sprite iconBackCheck = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.btnFolder.icon_liveclass_btn_back);

            if (iconBackCheck)
            {
                btnBack.sprite = iconBackCheck;
            }
        }
    }

    private void OnEnable()
    {
        ShowProgressL1();
    }

    public void SetImagePart(bool isDefault, int index, GameObject objImg)
    {
        int imgIndex = 0;
        if (isDefault)
        {
            if (ageTypeDefault != null && ageTypeDefault.Count > 0)
            {
                // The index wraps around the list. For example, index 5 with three sprites picks
                // sprite 2. A null or empty list leaves the image untouched.
                imgIndex = index % ageTypeDefault.Count;
                objImg.GetComponent<Home_Part>().imgPart.sprite = ageTypeDefault[imgIndex];
            }
        }
        else
        {
            if (ageType2 != null && ageType2.Count > 0)
            {
                imgIndex = index % ageType2.Count;
                objImg.GetComponent<Home_Part>().imgPart.sprite = ageType2[imgIndex];
            }
        }
    }

    //Code Trial begin
    #region L1_NEW_TRIAL
    void ShowProgressL1()
    {
        if(!DataManager.Instance.jalnenixKeyBool.isShowTrialLessonNewView || !"L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
        {
            return;
        }
        int indexComplete = CompletedPartIndex();
        // A result of -1 means no trial part is completed, so the progress bar stays hidden.
        if (indexComplete >=0 && progressL1)
        {
            progressL1.SetActive(true);
            switch (indexComplete)
            {
                case 0:
                    SetValueDonePart1();
                    break;
                case 1:
                    SetValueDonePart2();
                    break;
                case 2:
                    SetValueDonePart3();
                    break;
                default:
                    break;

            }
        }
        
    }

    void SetValueDonePart1()
    {
        // Each step fills the bar further (0.565, then 0.75, then 1.0) and gives earlier parts
        // completeStar[1], so the list needs at least two sprites. Part three plays its isOpen
        // animation instead.
        progressReal.fillAmount = 0.565f;
        donePart1.transform.GetChild(0).GetComponent<Image>().sprite = completeStar[1];
    }

    void SetValueDonePart2()
    {
        progressReal.fillAmount = 0.750f;
        donePart1.transform.GetChild(0).GetComponent<Image>().sprite = completeStar[1];
        donePart2.transform.GetChild(0).GetComponent<Image>().sprite = completeStar[1];
    }

    void SetValueDonePart3()
    {
        progressReal.fillAmount = 1.0f;
        donePart1.transform.GetChild(0).GetComponent<Image>().sprite = completeStar[1];
        donePart2.transform.GetChild(0).GetComponent<Image>().sprite = completeStar[1];
        donePart3.GetComponent<Animator>().SetTrigger("isOpen");

    }

    int CompletedPartIndex()
    {
        // Scans every trial part and returns the highest index found completed, or -1 if none. A
        // part counts as completed if it appears in the profile's part points for the current
        // level or in the local part dictionary.
        int max = TrialPartID.trialPartIDs.Count;
        int completedId = -1;
        for (int i = 0; i < max; i++)
        {
            if (APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(DataManager.Instance.getIdLevel().ToString()) == true)
                {
                    if (APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].partPoints.ContainsKey(TrialPartID.trialPartIDs[i].partID.ToString()))
                    {
                        completedId = i;
                        // Once the server record counts this part, continue skips the local
                        // dictionary check.
                        continue;
                    }
                }
            }
            if (DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(TrialPartID.trialPartIDs[i].partCode))
            {
                completedId = i;
            }
        }
        return completedId;
    }
    #endregion
    //Code Trial end



}
