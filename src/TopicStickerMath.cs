/*
 * Shows one sticker topic tile. GetTopicData stores the topic, activates the tile, decides the
 * lock and draws the name, icon and unlocked count. A click then opens the topic detail when
 * unlocked, or the register popup when locked. SetIndex has to run before GetTopicData, because
 * the lock check reads indexInList.
 */
#region

using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

#endregion

public class TopicStickerMath : MonoBehaviour
{
    string urlBgTopicDetail, nameTopic;
    int idTopic;
    [SerializeField] TMP_Text topicNameText;
    [SerializeField] TMP_Text stickersCount;
    
    [SerializeField] GameObject mLockPanel;
    /// <summary>
    /// Stays -1 until SetIndex runs, and any index but 0 leaves a non-VIP topic locked.
    /// </summary>
    int indexInList = -1;
    int mLevelUnlockSticker = 1;
    int curentProfileUnlockLevel = 1;
    
    
    
    DataListStickerTopic currentTopicInfomation;
    bool mUnclocked = false;
    int mTotalSticker=0;
    int mUnlockedSticker=0;
    
    
    #region Start Functions

    public void GetTopicData(DataListStickerTopic dataTopic)
    {
        currentTopicInfomation = dataTopic;
        idTopic = dataTopic.id;
        nameTopic = dataTopic.name;
        urlBgTopicDetail = dataTopic.background;
        mLevelUnlockSticker = dataTopic.levelUnlock;
        gameObject.SetActive(true);
        GetCurrentLockedStatus();
        ShowTopicUI();
    }
    public void SetProfileUnlockLevel(int level)
    {
        this.curentProfileUnlockLevel = level;
    }

    public void SetIndex(int index)
    {
        this.indexInList = index;
    }
    public int GetTopicId()
    {
        return idTopic;
    }
    /// <summary>
    /// A VIP math account unlocks every topic; otherwise only the first topic in the list is
    /// unlocked.
    /// </summary>
    int GetCurrentLockedStatus()
    {
        if (APIRequest.instance.IsVIPMath())
        {
            mUnclocked = true;
            return -1;
        }
        if (indexInList == 0)
        {
            mUnclocked = true;
            return (int)STICKER_TOPIC_LOCK.NORMAL;
        }
        
        mUnclocked = false;
        return (int)STICKER_TOPIC_LOCK.DRICT;
        
    }
    void ShowTopicUI()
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
        if (String.IsNullOrEmpty(currentTopicInfomation.icon2))
        {
            Define.LoadImage(currentTopicInfomation.icon, gameObject);    
        }
        else
        {
            Define.LoadImage(currentTopicInfomation.icon2, gameObject);
        }
        
        string name = nameTopic;
        topicNameText.text = name;

        int unlockedStickerCount = 0;
        if (currentTopicInfomation != null && currentTopicInfomation.stickers != null)
        {
            // Counts the stickers the local profile reports unlocked; with 3 of 10 unlocked, the
            // label reads 3/10.
            for (int i = 0; i < currentTopicInfomation.stickers.Count; i++)
            {
                if (LocalStickerProfile.Instance.IsStickerUnlocked(currentTopicInfomation.stickers[i].id))
                {
                    unlockedStickerCount++;
                }
            }

            stickersCount.text = unlockedStickerCount.ToString() + "/" + currentTopicInfomation.stickers.Count.ToString();
            // These totals are passed to the detail view on click.
            mTotalSticker = currentTopicInfomation.stickers.Count;
            mUnlockedSticker= unlockedStickerCount;
        }
    }
    #endregion

    // thuc hien bang onclick inspector
    public void OnClickTopic(bool isAuto)
    {
        if (mUnclocked)
        {
            // Passes the counts cached by ShowTopicUI, so they reflect the last GetTopicData call.
            PanelStickerMath.instance.ShowTopicDetail(currentTopicInfomation, mUnclocked,mTotalSticker,mUnlockedSticker);


        }
        else
        {
            PanelStickerMath.instance.ShowRegisterMHBLPopup();
        }
    }
}
