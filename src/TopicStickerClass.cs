/*
 * Shows one sticker topic as a card: its name, an icon, a lock overlay and an unlocked-sticker
 * count. GetTopicData stores the topic and activates the card, and OnEnable then works out the
 * lock state and draws. SetIndex and SetProfileUnlockLevel must therefore be called before
 * GetTopicData to count for that draw. Clicking re-checks the lock, offering registration when the
 * topic is locked and otherwise opening the sticker detail scene.
 */
using System;
using IxtaNix;
using TMPro;
using UnityEngine;

public class TopicStickerClass : MonoBehaviour
{
    private String urlBgTopicDetail;

    private String nameTopic;

    private int idTopic;

    [SerializeField]
    private TMP_Text topicNameText;

    [SerializeField]
    private TMP_Text stickersCount;
    private DataListStickerTopic currentTopicInfomation;

    [SerializeField]
    private GameObject mLockPanel;
    private bool mUnclocked;

    private int mTotalSticker;
    private int mUnlockedSticker;

    private int indexInList = -1;
    private int mLevelUnlockSticker = 1;
    private int curentProfileUnlockLevel = 1;

    public void GetTopicData(DataListStickerTopic dataTopic)
    {
        currentTopicInfomation = dataTopic;

        idTopic = dataTopic.id;
        nameTopic = dataTopic.name;
        urlBgTopicDetail = dataTopic.background;
        mLevelUnlockSticker = dataTopic.levelUnlock;

        gameObject.SetActive(true);
    }

 
    public void SetProfileUnlockLevel(int level)
    {
        curentProfileUnlockLevel = level;
    }

    public void SetIndex(int index)
    {
        indexInList = index;
    }

    public int GetTopicId()
    {
        return idTopic;
    }

    private void OnEnable()
    {
        if (currentTopicInfomation != null)
        {
            GetCurrentLockedStatus();
            ShowTopicUI();
        }
    }

    /// <summary>
    /// Returns -1 for a VIP user, with the topic unlocked when its level is at or below the profile
    /// level. Returns 0 for a non-VIP user's first topic, which is unlocked, and 1 otherwise, which
    /// is locked. For example, a VIP user with levelUnlock 3 and profile level 2 gets locked but
    /// -1.
    /// </summary>
    private int GetCurrentLockedStatus()
    {
        if (APIRequest.instance.IsVIPClass())
        {
            if (mLevelUnlockSticker <= curentProfileUnlockLevel)
            {
                mUnclocked = true;
            }
            else mUnclocked = false;
            return -1;
        }
        else
        {
            if (indexInList == 0)
            {
                mUnclocked = true;
                return 0;
            }
        }
        mUnclocked = false;
        return 1;
    }

    private void ShowTopicUI()
    {
        if (mUnclocked)
        {
            mLockPanel.SetActive(false);
        }
        else
        {
            mLockPanel.SetActive(true);
        }

        Define.LoadImage(urlBgTopicDetail, null);
        // icon2 is preferred; icon is used only when icon2 is null or empty.
        if (string.IsNullOrEmpty(currentTopicInfomation.icon2))
        {
            Define.LoadImage(currentTopicInfomation.icon, this.gameObject);
        }
        else
        {
            Define.LoadImage(currentTopicInfomation.icon2, this.gameObject);
        }

        String name = nameTopic;
        topicNameText.text = name;

        int unlockedStickers = 0;
        if (currentTopicInfomation != null && currentTopicInfomation.stickers != null)
        {
            // Five stickers with 2 unlocked in the local profile show "2/5 stickers>>"; a null
            // sticker list leaves the count text untouched.
            for (int i = 0; i < currentTopicInfomation.stickers.Count; i++)
            {
                if (LocalStickerProfile.Instance.IsStickerUnlocked(currentTopicInfomation.stickers[i].id))
                {
                    unlockedStickers++;
                }
            }

            stickersCount.text = String.Format("{0}/{1} stickers>>", unlockedStickers, currentTopicInfomation.stickers.Count);

            mTotalSticker = currentTopicInfomation.stickers.Count;
            mUnlockedSticker = unlockedStickers;
        }


    }

    public void OnClickTopic(bool isAuto)
    {
        StickerPanelController.instance.CancelShowPopupFullSticker();

        // Only status 1 blocks. A VIP user reaches the detail even when the level lock applies,
        // and mUnclocked is passed as false.
        if (GetCurrentLockedStatus() == 1)
        {
            StickerPanelController.instance.ShowRegisterMHBLPopup();

            return;
        }

        ShowTopicDetail();
    }

    public void ShowTopicDetail()
    {
        // The order is: store the topic and lock state, play the click sound, show loading, then
        // load the detail scene after DEFINE.TIME_LOADING.
        StickerDetailController.SetDetailCurrentTopic(currentTopicInfomation, mUnclocked, false);

        SoundManager.instance.PlayFxSound("roadmap_onclick");

        StickerPanelController.instance.EnableLoading(true);

        TaskUtil.Delay(this, () => DEFINE.LoadScene(DEFINE.SCENE_STICKER_DETAIL), DEFINE.TIME_LOADING);
    }

}
