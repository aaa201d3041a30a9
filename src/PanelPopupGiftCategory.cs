/*
 * Gift popup for category games whose content depends on DataManager's current subject. On enable,
 * English shows either the daily-login or the lesson-complete reward. It loads a title sprite and
 * a number icon from the CMS lists using a 1-based count, hides the unused slot and plays a clip.
 * Math always shows the daily slot with a count of 5. OnPlayCategory and OnClose both save
 * PlayerPrefs keys marking the shown gift. For English, play resets
 * CategoryTabRecentPlay.categoryType and close asks CategoryManager to check again. For Math, play
 * switches the subject to English and loads the categories scene half a second later.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class PanelPopupGiftCategory : MonoBehaviour
{
    [SerializeField] private GameObject objDaily;
    [SerializeField] private GameObject objLearn;

    // CLIP
    [SerializeField] private AudioSource source;
    [SerializeField] private AudioClip clipDaily;
    [SerializeField] private AudioClip clipLearn;

    /// <summary>
    /// Two slots each: index 0 holds the daily reward and index 1 the lesson reward.
    /// </summary>
    [SerializeField] private System.Collections.Generic.List<Image> titles;
    [SerializeField] private System.Collections.Generic.List<Image> iconNum;
    /// <summary>
    /// Indexed by count minus one, so entry 0 is the sprite for a count of 1.
    /// </summary>
    [SerializeField] private System.Collections.Generic.List<Sprite> titleCMS;
    [SerializeField] private System.Collections.Generic.List<Sprite> iconNumCMS;

    private void OnEnable()
    {
        InitUI();
    }

    private void InitUI()
    {
        if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            if (DataManager.Instance.jalnenixState.typeGiftCategoryEnglish == TYPE_GIFT_CATEGORY_ENGLISH.DAILY)
            {
                // A count of zero or less changes nothing in the UI and plays no clip.
                if (DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin > 0)
                {
                    titles[0].sprite = getSpriteTitle(DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin);
                    iconNum[0].sprite = getSpriteNumCMS(DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin);

                    // SetNativeSize runs after the sprite swap so each image takes the new
                    // sprite's pixel size.
                    titles[0].SetNativeSize();
                    iconNum[0].SetNativeSize();

                    titles[1].gameObject.SetActive(false);
                    iconNum[1].gameObject.SetActive(false);

                    objDaily.SetActive(true);
                    objLearn.SetActive(false);

                    if (source != null && clipDaily != null)
                    {
                        source.clip = clipDaily;
                        source.PlayOneShot(clipDaily);
                    }
                }
            }
            else // Learn
            {
                if (DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson > 0)
                {
                    titles[1].sprite =
                        getSpriteTitle(DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson);
                    iconNum[1].sprite =
                        getSpriteNumCMS(DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson);

                    titles[0].gameObject.SetActive(false);
                    iconNum[0].gameObject.SetActive(false);

                    titles[1].SetNativeSize();
                    iconNum[1].SetNativeSize();

                    objDaily.SetActive(false);
                    objLearn.SetActive(true);

                    if (source != null && clipLearn != null)
                    {
                        source.clip = clipLearn;
                        source.PlayOneShot(clipLearn);
                    }
                }
            }
        }
        else if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            // The fixed count 5 reads titleCMS[4] and iconNumCMS[4], so both lists need at least
            // five entries.
            titles[0].sprite = getSpriteTitle(5);
            iconNum[0].sprite = getSpriteNumCMS(5);

            titles[0].SetNativeSize();
            iconNum[0].SetNativeSize();

            titles[1].gameObject.SetActive(false);
            iconNum[1].gameObject.SetActive(false);

            objDaily.SetActive(true);
            objLearn.SetActive(false);

            if (source != null && clipDaily != null)
            {
                source.clip = clipDaily;
                source.PlayOneShot(clipDaily);
            }
        }
    }

    Sprite getSpriteTitle(int _num)
    {
        // A _num of 1 maps to index 0. A count below 1 or beyond the list throws
        // ArgumentOutOfRangeException.
        return titleCMS[_num - 1];
    }

    Sprite getSpriteNumCMS(int _num)
    {
        return iconNumCMS[_num - 1];
    }

    public void OnPlayCategory()
    {
        // open tab categories
        if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            // Saves YES under the key for the variant shown, then under the shared notice key.
            if (DataManager.Instance.jalnenixState.typeGiftCategoryEnglish == TYPE_GIFT_CATEGORY_ENGLISH.DAILY)
            {
                PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_DAILY, DataInfo.YES);
            }
            else // Learn
            {
                PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_LEARN, DataInfo.YES);
            }

            PlayerPrefs.SetString(DataInfo.KEY_SHOW_NOTICE_GIFT, DataInfo.YES);
            CategoryTabRecentPlay.categoryType = -1;
            // Destroy is deferred, but JalnenixEdu is still ENGLISH here, so the Math block below
            // is skipped.
            Destroy(gameObject);
        }

        // open tab categories
        if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            // Shows a waiting indicator on MathManager's popup canvas for the half-second delay.
            WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup.transform);
            // The subject switches only after the English check above, so that block does not also
            // run in this call.
            DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
            if (DataManager.Instance.jalnenixState.typeGiftCategoryMath == TYPE_GIFT_CATEGORY_MATH.LESSON_CONTENT_LIMIT)
            {
                PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_DAILY_MATH_LESSON_CONTENT_LIMIT, DataInfo.YES);
            }

            TaskUtil.Delay(this, delegate { Define.loadScene(Define.SCENE_CATEGORIES); }, .5F);
            DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
            DataManager.Instance.ResetDataMath();
            // The popup is scaled to zero rather than destroyed while the delayed scene load is
            // pending.
            gameObject.transform.localScale = Vector3.zero;
        }
    }

    public void OnClose()
    {
        if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            if (DataManager.Instance.jalnenixState.typeGiftCategoryEnglish == TYPE_GIFT_CATEGORY_ENGLISH.DAILY)
            {
                PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_DAILY, DataInfo.YES);
            }
            else // Learn
            {
                PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_LEARN, DataInfo.YES);
            }

            PlayerPrefs.SetString(DataInfo.KEY_SHOW_NOTICE_GIFT, DataInfo.YES);
            // Called after the keys are saved, so CategoryManager's check sees them. The ?. skips
            // the call when no CategoryManager is found.
            FindObjectOfType<CategoryManager>()?.CheckShowPopupGiftCategory();
            Destroy(gameObject);
        }
        else if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            if (DataManager.Instance.jalnenixState.typeGiftCategoryMath == TYPE_GIFT_CATEGORY_MATH.LESSON_CONTENT_LIMIT)
            {
                PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_DAILY_MATH_LESSON_CONTENT_LIMIT, DataInfo.YES);
            }

            // Closing for Math clears the gift type and the show flag but, unlike OnPlayCategory,
            // keeps the subject and the Math data.
            DataManager.Instance.jalnenixState.typeGiftCategoryMath = TYPE_GIFT_CATEGORY_MATH.NONE;
            DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
            Destroy(gameObject);
        }
    }
}
