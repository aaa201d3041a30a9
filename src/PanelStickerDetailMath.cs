/*
 * Shows one math sticker topic as a board. For an unlocked topic it rebuilds an ItemSticker for
 * each sticker of the matching topic in APIRequest.instance.listStickerTopicsMath, then fetches
 * saved board positions for that topic from the user-setting API and places each sticker. Each
 * ItemSticker reports its loaded sprite through OnStickerInitDone, which adds a matching image to
 * the sticker list and registers it with StickerManager. The unpinned sticker from
 * LocalStickerProfile is highlighted in the new-sticker panel, and its screen position becomes the
 * target of UnpinedStickerCtrl. On back, current positions are saved under the same key and topic
 * id before control returns to PanelStickerMath.
 */
using UnityEngine;
using Newtonsoft.Json;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelStickerDetailMath : MonoBehaviour
{
    [SerializeField]
    private Transform ListItemStickerParent;
    /// <summary>
    /// InitStickers uses this prefab's ItemSticker component straight after instancing, without a
    /// null check.
    /// </summary>
    public GameObject StickerDetailPrefab;
    /// <summary>
    /// Topic id, set by PanelStickerMath.ShowTopicDetail. It selects which topic's stickers are
    /// built and is the sub-key for saved positions.
    /// </summary>
    public int id;
    public string mTopicName;
    [SerializeField]
    private Transform mListStickerContent;
    public GameObject mNewStickerPanel;
    public GameObject mNewStickerImg;
    public GameObject mTopicNameTxt;
    public bool mIsUnlocked;
    public Material mShadowMat;
    public ParticleSystem mConfestiVFX;
    public AudioClip mlockedAudio;
    public int mTotalSticker;
    public int mUnlockedSticker;
    /// <summary>
    /// OnStickerInitDone instances this once per sticker and needs its StickerImgCtrl and Image
    /// components.
    /// </summary>
    public GameObject mImgStickPref;
    public int mUnlockLvl = 1;
    private int mChoosedStickerId = -1;

    /// <summary>
    /// Set id, mIsUnlocked and mTopicName first. A locked topic only activates the panel and
    /// neither clears nor builds stickers.
    /// </summary>
    public void ShowDetailOfTopic()
    {
        gameObject.SetActive(true);
        if (mIsUnlocked)
        {
            InitStickers();
        }
    }

    /// <summary>
    /// Empties both the board and the sticker list, so reopening a topic does not stack new items
    /// on the old ones.
    /// </summary>
    private void ClearOldItem()
    {
        if (ListItemStickerParent.childCount > 0)
        {
            foreach (Transform item in ListItemStickerParent)
            {
                Destroy(item.gameObject);
            }
        }

        if (mListStickerContent.childCount > 0)
        {
            foreach (Transform item in mListStickerContent)
            {
                Destroy(item.gameObject);
            }
        }
    }

    /// <summary>
    /// Only the topic whose id equals this panel's id is used, and a topic with null stickers adds
    /// nothing. Each sticker copies its URLs, ids and default position from the API data and is
    /// marked unlocked or locked from LocalStickerProfile.
    /// </summary>
    private void InitStickers()
    {
        mTopicNameTxt.GetComponent<TextMeshProUGUI>().text = mTopicName;
        mNewStickerPanel.SetActive(false);
        mNewStickerImg.SetActive(false);
        ClearOldItem();
        for (int i = 0; i < APIRequest.instance.listStickerTopicsMath.Count; i++)
        {
            if (APIRequest.instance.listStickerTopicsMath[i].id == id)
            {
                if (APIRequest.instance.listStickerTopicsMath[i].stickers != null)
                {
                    for (int j = 0; j < APIRequest.instance.listStickerTopicsMath[i].stickers.Count; j++)
                    {
                        GameObject obj1 = Instantiate(StickerDetailPrefab, ListItemStickerParent);
                        ItemSticker item = obj1.GetComponent<ItemSticker>();
                        item.urlImg = APIRequest.instance.listStickerTopicsMath[i].stickers[j].filePath;
                        item.urlAudio = APIRequest.instance.listStickerTopicsMath[i].stickers[j].voicePath;
                        item.idLesson = APIRequest.instance.listStickerTopicsMath[i].stickers[j].lessonId;
                        item.id = APIRequest.instance.listStickerTopicsMath[i].stickers[j].id;
                        item.topicId = APIRequest.instance.listStickerTopicsMath[i].stickers[j].topicId;
                        item.postionSticker = APIRequest.instance.listStickerTopicsMath[i].stickers[j].defaultPos;
                        // When this item is ready, the callback adds its image through
                        // OnStickerInitDone.
                        item.RegisterInitCallback(OnStickerInitDone);
                        int stickerId = APIRequest.instance.listStickerTopicsMath[i].stickers[j].id;
                        if (LocalStickerProfile.Instance.IsStickerUnlocked(stickerId))
                        {
                            item.SetUnlockState(true);
                            // An unlocked sticker that is also the unpinned one is shown pinned
                            // and handed to UnpinedStickerCtrl.
                            if (stickerId == LocalStickerProfile.Instance.mUnpinedSticker)
                            {
                                item.SetPinedState(true);
                                mNewStickerImg.GetComponent<UnpinedStickerCtrl>().ActivePinFearture(obj1.GetComponent<ItemSticker>());
                            }
                        }
                        else
                        {
                            item.SetUnlockState(false);
                        }
                    }
                }
            }
        }
        // Positions are requested only after every item exists, because the callback walks the
        // board's children.
        GetPosSticker();
    }

    /// <summary>
    /// ItemSticker calls this once per sticker with its sprite. Each call appends one image as the
    /// last child, so list order follows callback order.
    /// </summary>
    public void OnStickerInitDone(Sprite s, int stickerId, bool unlocked)
    {
        GameObject obj = Instantiate(mImgStickPref, mListStickerContent.transform);
        StickerImgCtrl item = obj.GetComponent<StickerImgCtrl>();
        item.mId = stickerId;
        item.mTopicId = id;
        item.mIsUnlocked = unlocked;
        obj.GetComponent<Image>().sprite = s;
        StickerManager.Instance.AddSticker(s, stickerId, id);
        // Only the unpinned sticker opens the new-sticker panel, using the sprite StickerManager
        // returns for that id.
        if (LocalStickerProfile.Instance.mUnpinedSticker != -1 && LocalStickerProfile.Instance.mUnpinedSticker == stickerId)
        {
            mNewStickerPanel.SetActive(true);
            mNewStickerImg.SetActive(true);
            StickerDef def = StickerManager.Instance.GetStickerDefById(LocalStickerProfile.Instance.mUnpinedSticker);
            mNewStickerImg.GetComponent<Image>().sprite = def.mSprite;
        }
    }

    private void GetPosSticker()
    {
        // The callback runs when the coroutine ends. The saved data maps sticker id text to
        // coordinates.
        StartCoroutine(APIRequest.instance.ApiGetUserSetting(Tet2024EventManager.KEY_SAVE_STICKER_CYROTO, id.ToString(), CallbackApiGetPosSticker));
    }

    /// <summary>
    /// With callback false nothing is positioned. With resultCode "1", a sticker whose id is a key
    /// goes to its saved spot if x is within ±600 and y within ±300; otherwise it uses its default
    /// "x,y" text. For example, saved (650, 20) fails the x test, so a default of "120,-40" gives
    /// (120, -40). Any other resultCode applies defaults to every sticker.
    /// </summary>
    private void CallbackApiGetPosSticker(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.dataGetUserSeting.resultCode == "1")
            {
                for (int i = 0; i < ListItemStickerParent.childCount; i++)
                {
                    // Keys are strings because OnClickBack serializes the int ids as JSON object
                    // names.
                    if (APIRequest.instance.dataGetUserSeting.data.ContainsKey(ListItemStickerParent.GetChild(i).GetComponent<ItemSticker>().id.ToString()))
                    {
                        if (Mathf.Abs(APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.GetChild(i).GetComponent<ItemSticker>().id.ToString()][0]) <= 600
                            && Mathf.Abs(APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.GetChild(i).GetComponent<ItemSticker>().id.ToString()][1]) <= 300)
                        {
                            ListItemStickerParent.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.GetChild(i).GetComponent<ItemSticker>().id.ToString()][0],
                               APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.GetChild(i).GetComponent<ItemSticker>().id.ToString()][1]);
                        }
                        else
                        {
                            string defaultPos1 = ListItemStickerParent.GetChild(i).GetComponent<ItemSticker>().postionSticker;
                            if (defaultPos1 != null)
                            {
                                // A null default leaves the sticker where the prefab placed it.
                                string[] pos1 = defaultPos1.Split(',');
                                ListItemStickerParent.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(float.Parse(pos1[0]), float.Parse(pos1[1]));
                            }
                        }
                    }
                    else
                    {
                        string defaultPos2 = ListItemStickerParent.GetChild(i).GetComponent<ItemSticker>().postionSticker;
                        if (defaultPos2 != null)
                        {
                            string[] pos2 = defaultPos2.Split(',');
                            ListItemStickerParent.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(float.Parse(pos2[0]), float.Parse(pos2[1]));
                        }
                    }
                    // After placement, the unpinned sticker's world position is converted with
                    // Camera.main so UnpinedStickerCtrl gets a screen-space target.
                    if (ListItemStickerParent.GetChild(i).GetComponent<ItemSticker>().id == LocalStickerProfile.Instance.mUnpinedSticker)
                    {
                        var screenPos = Camera.main.WorldToScreenPoint(ListItemStickerParent.GetChild(i).gameObject.transform.position);
                        mNewStickerImg.GetComponent<UnpinedStickerCtrl>().mTarget = screenPos;
                    }
                }
            }
            else
            {
                for (int j = 0; j < ListItemStickerParent.childCount; j++)
                {
                    string defaulPos3 = ListItemStickerParent.GetChild(j).GetComponent<ItemSticker>().postionSticker;
                    if (defaulPos3 != null)
                    {
                        string[] pos3 = defaulPos3.Split(',');
                        ListItemStickerParent.GetChild(j).GetComponent<RectTransform>().anchoredPosition = new Vector2(float.Parse(pos3[0]), float.Parse(pos3[1]));
                    }
                    if (ListItemStickerParent.GetChild(j).GetComponent<ItemSticker>().id == LocalStickerProfile.Instance.mUnpinedSticker)
                    {
                        var screenPos = Camera.main.WorldToScreenPoint(ListItemStickerParent.GetChild(j).gameObject.transform.position);
                        mNewStickerImg.GetComponent<UnpinedStickerCtrl>().mTarget = screenPos;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each sticker's anchored x and y are stored with a trailing 0 under its id, and a duplicate
    /// id keeps the first entry. Newtonsoft turns the map into an object such as
    /// {"12":[120.0,-40.0,0.0]}, which CallbackApiGetPosSticker reads back by key.
    /// </summary>
    public void OnClickBack()
    {
        Dictionary<int, float[]> listPosSticker = new Dictionary<int, float[]>();
        listPosSticker.Clear();
        for (int i = 0; i < ListItemStickerParent.childCount; i++)
        {
            float[] posArr = new float[] { ListItemStickerParent.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x, ListItemStickerParent.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y, 0 };
            if (!listPosSticker.ContainsKey(ListItemStickerParent.GetChild(i).GetComponent<ItemSticker>().id))
            {
                listPosSticker.Add(ListItemStickerParent.GetChild(i).GetComponent<ItemSticker>().id, posArr);
            }
        }
        string jsonPos = JsonConvert.SerializeObject(listPosSticker);
        // An empty board skips the save and closes at once. Otherwise closing waits for the save
        // callback.
        if (listPosSticker.Count > 0)
        {
            StartCoroutine(APIRequest.instance.ApiUpdateUserSetting(Tet2024EventManager.KEY_SAVE_STICKER_CYROTO, id.ToString(), jsonPos, CallbackApiUpdateUserSetting));
        }
        else
        {
            gameObject.SetActive(false);
            FindObjectOfType<PanelStickerMath>().OnEnter();
        }
    }

    /// <summary>
    /// Closes and calls PanelStickerMath.OnEnter whether or not the save succeeded.
    /// </summary>
    public void CallbackApiUpdateUserSetting(bool callback)
    {
        gameObject.SetActive(false);
        FindObjectOfType<PanelStickerMath>().OnEnter();
    }
}
