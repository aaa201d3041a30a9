/*
 * Keeps sticker state in two singletons. StickerManager caches sprites by id and looks up file
 * paths and topics in the topic lists held by APIRequest. LocalStickerProfile holds the unlocked
 * ids, the chosen sticker and a pending sticker, saved as JSON under
 * Application.persistentDataPath. An unlock picks the chosen sticker, else the configured one,
 * else the first locked sticker in topic order; it appends that id to the unlocked list and clears
 * the choice. A server list can replace the unlocked ids, and a pending sticker the server lacks
 * is kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class StickerDef
{
    public Sprite mSprite;
    public int mID;
    public int mTopicID;
    /// <summary>
    /// The -1 values mark a definition with no sticker or topic assigned.
    /// </summary>
    public StickerDef()
    {
        mSprite = null;
        mID = -1;
        mTopicID = -1;
    }
    public StickerDef(Sprite s, int id, int topicId)
    {
        mSprite = s;
        mID = id;
        mTopicID = topicId;
    }
}

[System.Serializable]
public class LocalStickerProfile
{
    /// <summary>
    /// LoadProfile replaces this reference with a new object, so code should read Instance again
    /// after loading rather than keep an older reference.
    /// </summary>
    public static LocalStickerProfile Instance = new LocalStickerProfile();


    public List<int> mListUnlockedSticker;
    public int mChoosedSticker = -1;
    public int mUnpinedSticker = -1;
    public bool mIsEnterLastLession = false;
    /// <summary>
    /// This field is private and has no SerializeField, so JsonUtility leaves it out of the saved
    /// JSON, along with the static Instance.
    /// </summary>
    private string DATA_PATH = "sp.json";

    LocalStickerProfile()
    {
        mListUnlockedSticker = new List<int>();
    }

    public void LoadProfile()
    {
        string filePath = System.IO.Path.Combine(Application.persistentDataPath, DATA_PATH);
        // A missing file, or JSON that parses to null, leaves the current Instance unchanged.
        if(System.IO.File.Exists(filePath))
        {
            string dataAsJson = System.IO.File.ReadAllText(filePath);
            LocalStickerProfile loadProfile = JsonUtility.FromJson<LocalStickerProfile>(dataAsJson);
            if (loadProfile != null)
            {
                Instance = loadProfile;
            }
        }
    }
    /// <summary>
    /// This method clears the receiver's fields, but SaveProfile writes Instance, so the file
    /// matches only when it is called on Instance.
    /// </summary>
    public void ResetDataLocalStickerData()
    {
        mListUnlockedSticker.Clear();
        mChoosedSticker = -1;
        mUnpinedSticker = -1;
        mIsEnterLastLession = false;

        SaveProfile();
    }
    public void SaveProfile()
    {
        string json = JsonUtility.ToJson(Instance);
        string filePath = System.IO.Path.Combine(Application.persistentDataPath, DATA_PATH);

        System.IO.File.WriteAllText(filePath, json);
    }

    public bool IsStickerUnlocked(int id)
    {
        foreach (int stickerId in mListUnlockedSticker)
        {
            if(id == stickerId)
            {
                return true;
            }
        }
        return false;
    }

    public void SaveChooseSticker(int stickerId)
    {
        mChoosedSticker = stickerId;
        SaveProfile();
    }

    public void OverideProfileFromServer(List<int> listUnlockedSticker)
    {
        // The passed list is stored as is and then edited below. Example: a server list of [3, 5]
        // with pending sticker 7 becomes [3, 5, 7], and the pending id goes to -1. With pending
        // sticker 5, the list stays unchanged and 5 stays pending.
        mListUnlockedSticker = listUnlockedSticker;
        if(mUnpinedSticker > 0 && !mListUnlockedSticker.Contains(mUnpinedSticker))
        {
            mListUnlockedSticker.Add(mUnpinedSticker);
            mUnpinedSticker = -1;
        }
        // When StickerManager.mIsUnlockStickerFromBabiCall is set and VideoCallData reports its
        // unpinned status, both that status and the pending id are cleared before saving.
        if (StickerManager.Instance.mIsUnlockStickerFromBabiCall == true && VideoCallData.GetUnpinedStickerStatus())
        {
            VideoCallData.SetUnpinedStickerStatus(false);
            mUnpinedSticker = -1;
        }
        SaveProfile();
    }

    public int GetChooseSticker()
    {
        return mChoosedSticker;
    }

    /// <summary>
    /// Returns the id of the first locked sticker, walking topics and then stickers in list order
    /// and skipping topics with a null sticker list. A result of -1 means every listed sticker is
    /// unlocked or there are no topics.
    /// </summary>
    int GetAvailableSticker()
    {
        for (int i = 0; i < APIRequest.instance.dataListStickerTopic.Count; i++)
        {
            if(APIRequest.instance.dataListStickerTopic[i].stickers != null)
            {
                foreach (Sticker x in APIRequest.instance.dataListStickerTopic[i].stickers)
                {
                    if (!IsStickerUnlocked(x.id))
                    {
                        return x.id;
                    }
                }
            }
        }
        return -1;
    }
    int GetAvailableStickerMath()
    {
        for (int i = 0; i < APIRequest.instance.listStickerTopicsMath.Count; i++)
        {
            if (APIRequest.instance.listStickerTopicsMath[i].stickers != null)
            {
                foreach (Sticker x in APIRequest.instance.listStickerTopicsMath[i].stickers)
                {
                    if (!IsStickerUnlocked(x.id))
                    {
                        return x.id;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Picks the sticker to unlock and stores it in mUnpinedSticker before adding it to the
    /// unlocked list. Example: with no chosen sticker (-1), configured id 12 already unlocked and a
    /// first topic holding 12 and 13, sticker 13 is unlocked.
    /// </summary>
    public void DoUnlockSticker()
    {
        int idStickerFind = GetChooseSticker();
        if (idStickerFind != -1)
        {
            mUnpinedSticker = idStickerFind;
            // Both PlayerPrefs counters rise only when a chosen sticker is unlocked, not on the
            // configured or fallback paths.
            int stickerCount = PlayerPrefs.GetInt("WeeklyStickerCount", 0);
            stickerCount++;
            PlayerPrefs.SetInt("WeeklyStickerCount", stickerCount);

            int totalStickerCount = PlayerPrefs.GetInt("numOfUnlockSticker", 0);
            totalStickerCount++;
            PlayerPrefs.SetInt("numOfUnlockSticker", totalStickerCount);
        }
        else
        {
            int idStickerConfig = DataManager.Instance.ixtaNixConfig.mStickerId;
            if(IsStickerUnlocked(idStickerConfig))
            {
                int idAvaiSticker = GetAvailableSticker();
                if (idAvaiSticker != -1)
                {
                    mUnpinedSticker = idAvaiSticker;
                }
            }
            else
            {
                mUnpinedSticker = idStickerConfig;
            }
        }
        mListUnlockedSticker.Add(mUnpinedSticker);
        // Resets the choice to -1 and saves, which also writes the updated unlocked list.
        SaveChooseSticker(-1);

    }
    /// <summary>
    /// Works like the fallback path of DoUnlockSticker but uses the math config id and the math
    /// topics. It has no chosen-sticker step and updates no counters.
    /// </summary>
    public void DoUnlockStickerMath()
    {
        int idStickerConfig = DataManager.Instance.jalnenixMathConfig.idSticker;
        if (IsStickerUnlocked(idStickerConfig))
        {
            int idAvaiSticker = GetAvailableStickerMath();
            if (idAvaiSticker != -1)
            {
                mUnpinedSticker = idAvaiSticker;
            }
        }
        else
        {
            mUnpinedSticker = idStickerConfig;
        }
        mListUnlockedSticker.Add(mUnpinedSticker);
        SaveChooseSticker(-1);

    }

}

public class StickerManager
{
    public static StickerManager Instance = new StickerManager();

    List<StickerDef> mListSticker = new List<StickerDef>();

    public bool mIsUnlockStickerFromBabiCall = false;

    /// <summary>
    /// The first registration of an id wins; a later call with the same id leaves the stored sprite
    /// and topic unchanged.
    /// </summary>
    public void AddSticker(Sprite s, int id, int topicId)
    {
        StickerDef sd = mListSticker.Find(x => x.mID == id);
        if (sd == null)
        {
            sd = new StickerDef(s, id, topicId);
            mListSticker.Add(sd);
        }
    }

    public StickerDef GetStickerDefById(int id)
    {
        return mListSticker.Find(x => x.mID == id);
    }

    /// <summary>
    /// Returns null when no topic contains the id; a topic with a null stickers list is skipped,
    /// as in GetTopicDetail.
    /// </summary>
    public string GetStickerUrlById(int id)
    {
        foreach (DataListStickerTopic item in APIRequest.instance.dataListStickerTopic)
        {
            if (item.stickers == null) continue;
            foreach (Sticker sticker in item.stickers)
            {
                if (sticker.id == id)
                {
                    return sticker.filePath;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first topic whose sticker list holds the id, or null when the topic list is
    /// null, empty or has no match.
    /// </summary>
    public DataListStickerTopic GetTopicDetail(int stickerId)
    {
        if (APIRequest.instance.dataListStickerTopic != null && APIRequest.instance.dataListStickerTopic.Count > 0)
        {
            foreach (DataListStickerTopic dataListStickerTopic in APIRequest.instance.dataListStickerTopic)
            {
                if (dataListStickerTopic.stickers != null && dataListStickerTopic.stickers.Count > 0)
                {
                    foreach (Sticker sticker in dataListStickerTopic.stickers)
                    {
                        if (sticker.id == stickerId)
                        {
                            return dataListStickerTopic;
                        }
                    }
                }
            }
        }

        return null;
    }
    public string GetMathStickerUrlById(int id)
    {
        foreach (DataListStickerTopic item in APIRequest.instance.listStickerTopicsMath)
        {
            if (item.stickers == null) continue;
            foreach (Sticker sticker in item.stickers)
            {
                if (sticker.id == id)
                {
                    return sticker.filePath;
                }
            }
        }
        return null;
    }

    public void ClearAllSticker()
    {
        mListSticker.Clear();
    }
}
