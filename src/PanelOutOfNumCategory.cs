/*
 * Shows today's category game count as "played/max" and picks one of three messages, each with its
 * own voice clip. OnEnable reads two PlayerPrefs flags. If English is not learned, the English
 * reminder wins; otherwise a math-VIP user without math done sees the math reminder; everyone else
 * sees the learned message. OnLearn hides the panel and, half a second later, finds the first
 * unfinished level in the user profile. It stores that level's id and display number in
 * PlayerPrefs, sets flags on DataManager and LocalStickerProfile, loads the home scene and
 * destroys the panel.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PanelOutOfNumCategory : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtNumPlay;
    [SerializeField] private GameObject NotLearnEnglish;
    [SerializeField] private GameObject NotLearnMath;

    [SerializeField] private GameObject Learned;

    // CLIP
    [SerializeField] private AudioSource source;
    [SerializeField] private AudioClip clipNotLearnEngligh;
    [SerializeField] private AudioClip clipNotLearnMath;
    [SerializeField] private AudioClip clipLearn;

    private void OnEnable()
    {
        // For example, 3 games played with a maximum of 3 renders "3/3".
        txtNumPlay.text = DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay + "/" +
                          DataManager.Instance.jalnenixCategoryConfig.getMaxGamePerDay();
        // A missing key reads as DataInfo.NO, so a user with no saved flag sees the English
        // reminder.
        string hasLearnedEnglish = PlayerPrefs.GetString(DataInfo.KEY_HAS_LEARNED_A_DAY, DataInfo.NO);
        string hasLearnedMath = PlayerPrefs.GetString(DataInfo.KEY_SHOW_GIFT_DAILY_MATH_LESSON_CONTENT_LIMIT, DataInfo.NO);
        // check learned english
        if (hasLearnedEnglish.Equals(DataInfo.NO))
        {
            // Each branch sets all three message objects, so exactly one is active whatever state
            // a previous enable left behind.
            NotLearnEnglish.SetActive(true);
            NotLearnMath.SetActive(false);
            Learned.SetActive(false);
            // The source or clip may be unset in the Inspector, in which case the message shows
            // silently.
            if (source != null && clipNotLearnEngligh != null)
            {
                source.clip = clipNotLearnEngligh;
                source.PlayOneShot(clipNotLearnEngligh);
            }
            // Returning here skips the math check, so the English reminder takes precedence.
            return;
        }
        // Math reminder is shown only to math VIP users; a VIP who has finished math today falls
        // through to the learned message, as a user without Math VIP does.
        if (Define.isUserVipMath())
        {
            if (hasLearnedMath.Equals(DataInfo.NO))
            {
                NotLearnEnglish.SetActive(false);
                NotLearnMath.SetActive(true);
                Learned.SetActive(false);
                if (source != null && clipNotLearnMath != null)
                {
                    source.clip = clipNotLearnMath;
                    source.PlayOneShot(clipNotLearnMath);
                }
                return;
            }
        }
        NotLearnEnglish.SetActive(false);
        NotLearnMath.SetActive(false);
        Learned.SetActive(true);
        if (source != null && clipLearn != null)
        {
            source.clip = clipLearn;
            source.PlayOneShot(clipLearn);
        }
    }

    public void OnClose()
    {
        Destroy(gameObject);
    }

    public void OnLearn()
    {
        // Scaling to zero hides the panel without disabling or destroying it, so this component is
        // still in place to run the delayed step.
        transform.localScale = Vector3.zero;
        FindObjectOfType<MarketGamesLoader>()?.ActiveLoadingQuit();
        TaskUtil.Delay(this, delegate
        {
            FindObjectOfType<SupermarketLobyGame>()?.UnLoadBundle();
            // check level cuối cùng để chơi
            int levelId = 24;
            if (APIRequest.instance.profileUser.data != null)
            {
                // Takes the first unfinished entry in enumeration order and parses its key as the
                // level id. int.Parse throws on a non-numeric key.
                foreach (KeyValuePair<string, LevelInfo> item in APIRequest.instance.profileUser.data.levelInfos)
                {
                    if (item.Value.isFinishedLevel == false)
                    {
                        levelId = int.Parse(item.Key);
                        break;
                    }
                }
            }

            PlayerPrefs.SetInt("LevelId", levelId);

            int nameLevel = 1;
            if (levelId != -1)
            {
                if (APIRequest.instance != null && APIRequest.instance.dataHome != null &&
                    APIRequest.instance.dataHome.data != null && APIRequest.instance.dataHome.data.Count > 0)
                {
                    // Maps the stored id to the level's display number. With no match nameLevel
                    // stays 1, and if several levels match, the last one wins.
                    foreach (Level level in APIRequest.instance.dataHome.data)
                    {
                        if (level.id == levelId)
                        {
                            nameLevel = level.levelId;
                        }
                    }
                }
            }

            DataManager.Instance.jalnenixKeyBool.isLearnFromCategory = true;
            LocalStickerProfile.Instance.mIsEnterLastLession = true;
            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
            PlayerPrefs.SetString("TextLevel", nameLevel.ToString());
            Define.loadScene(Define.SCENE_HOME);
            // The panel is destroyed only after the scene load has been requested.
            OnClose();
            return;
        }, 0.5f);
    }
}
