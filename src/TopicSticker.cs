/*
 * Drives one sticker topic tile. Start works out the lock state and shows or hides the lock
 * overlay. It cuts the name to ten characters plus "...", then counts the topic's locally unlocked
 * stickers into an "unlocked/total stickers>>" label. Clicking a locked topic opens one of several
 * purchase popups, chosen by flash-sale and account state. Clicking an unlocked one spawns a
 * detail panel filled from this tile and hides the loading overlay once the panel's background
 * sprite arrives. SetProfileLevel and SetUnlockLvl only take effect on the lock check if they are
 * called before Start.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TopicSticker : MonoBehaviour
{
    public Image imgTopic;
    public string urlBgTopicDetail;

    public string nameTopic;
    public int idTopic;
    public GameObject mLockPanel;
    bool mUnclocked;
    int mTotalSticker;
    int mUnlockedSticker;
    /// <summary>
    /// These defaults apply when the setters are not called; a profile level of -1 skips the level
    /// lookup and leaves the current level at 0.
    /// </summary>
    int CurentProfileLevel = 24;
    int mUnlockLevel = 1;
    public void SetProfileLevel(int levelId)
    {
        CurentProfileLevel = levelId;
    }

    public void SetUnlockLvl(int lvl)
    {
        mUnlockLevel = lvl;
    }

    public void Start()
    {
        GetCurrentLockedStatus();

        if (mUnclocked)
        {
            mLockPanel.SetActive(false);
        }
        else
        {
            mLockPanel.SetActive(true);
        }


        string nameStr = nameTopic;
        // For example, "Animals of the Sea" (18 characters) becomes "Animals of...".
        if (nameTopic.Length > 10)
        {
            nameStr = nameTopic.Substring(0, 10);
            nameStr += "...";
        }

        // This expects TextMeshProUGUI labels on child 0 (name) and child 1 (count).
        transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = nameStr;

        int localStickersIdxByTopic = 0;
        // If no topic matches, the counts stay 0 and the count label keeps its prefab text.
        DataListStickerTopic _t = APIRequest.instance.dataListStickerTopic
            .Find(a => a.id == idTopic);
        if (_t != null && _t.stickers != null)
        {
            for (int i = 0; i < _t.stickers.Count; i++)
            {
                if (LocalStickerProfile.Instance.IsStickerUnlocked(_t.stickers[i].id))
                {
                    localStickersIdxByTopic += 1;
                }
            }

            transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = localStickersIdxByTopic.ToString() + "/" + _t.stickers.Count.ToString() + " stickers>>";
            mTotalSticker = _t.stickers.Count;
            mUnlockedSticker = localStickersIdxByTopic;
        }
    }

    void CheckShowPopupSticker()
    {
        //Kiểm tra Flash Sale Offpopup - kiểm tra flash sale không khóa cho trẻ tham khảo full skill tính - ưu tiên gói cao
        if (FlashSale.isOffPopup())
        {
            // In off-popup mode a flash sale opens the VIP access panel on the
            // VIPAccess_LockSticker4 channel and stops; without a sale, control falls through to
            // the checks below.
            if (FlashSale.isFlashSale())
            {
                CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.VIPAccess_LockSticker4);
                return;
            }
        }
        else
        {
            if (FlashSale.isFlashSale())
            {
                // Outside off-popup mode, the static channel is set before the flash-sale lock
                // popup is created, and the method stops there.
                FlashSale.channel = FLASH_SALE_CHANNEL.LockSticker4;
                var pop = Instantiate(PanelSticker.instance.popupLockStickersFlashSale,
                    PanelSticker.instance.Canvas2.transform);
                return;
            }
        }

        // The remaining paths either open the VIP access panel with channel None or, for a non-VIP
        // user on the new class version, open the lock popup with a tracking event; when no
        // condition matches, no popup appears.
        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.None);
        }
        else
        {
            if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025)

            {
                if (NonVipInstall.IsRegisteredMHBL())
                {
                    CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.None);
                }
                else
                {
                    var pop = Instantiate(PanelSticker.instance.popupLockStickers,
                        PanelSticker.instance.Canvas2.transform);
                    UsingFirebaseAnalytic.instance.SendTrackingEvent("appear_lock_sticker");
                }
            }
        }
    }

    private void CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL _channel)
    {
        var pop = Instantiate(PanelSticker.instance.PanelVipAccessFlashSale, PanelSticker.instance.Canvas2.transform);
        FlashSaleVipAccess s = pop.GetComponent<FlashSaleVipAccess>();
        // InitData runs after Instantiate returns, so after the popup's Awake has already run.
        s.InitData(_channel);
    }

    public void OnClickTopic(bool isAuto)
    {
        // The flag is set before the lock check, so even locked taps set it.
        DataManager.Instance.jalnenixKeyBool.isIgnoreShowStickerFull = true;

        // The result is 1 only on the no-VIP-days path; the level check changes only mUnclocked,
        // so a level-locked topic still opens the detail panel with mIsUnlocked false.
        if (GetCurrentLockedStatus() == 1)
        {
            CheckShowPopupSticker();
            return;
        }

        SoundManager.instance.PlayFxSound("roadmap_onclick");

        PanelSticker.instance.EnableLoading(true);

        // The detail panel goes under Canvas, while the purchase popups go under Canvas2.
        var newPanel = Instantiate(PanelSticker.instance.PanelStickerDetail, PanelSticker.instance.Canvas.transform);

        PanelStickerDetail panel = newPanel.GetComponent<PanelStickerDetail>();
        if (panel != null)
        {
            panel.id = idTopic;
            panel.mIsUnlocked = mUnclocked;
            panel.mTopicName = nameTopic;
            panel.mTotalSticker = mTotalSticker;
            panel.mUnlockedSticker = mUnlockedSticker;
            panel.mUnlockLvl = mUnlockLevel;
        }
        StartCoroutine(DelayShowLoading(newPanel));
    }

    IEnumerator DelayShowLoading(GameObject obj)
    {
        yield return new WaitForSeconds(.5f);
        Define.LoadImage(urlBgTopicDetail, obj);
        Image imgSticker = obj.GetComponent<Image>();
        // Polls once per frame until the panel's Image has a sprite, then hides the loading
        // overlay.
        while (imgSticker.sprite == null)
        {
            yield return null;
        }
        PanelSticker.instance.EnableLoading(false);
    }


    int GetCurrentLockedStatus()
    {
        // Without VIP days, every topic except id 1 is locked, unless a purchase date stored in
        // the same ddMMyyyy form equals today.
        if (DataManager.Instance.jalnenixKeyProfile.vipDayClass <= 0)
        {
            string packageTime = PlayerPrefs.GetString(DataInfo.OrderPackageSuccess, "");
            string currentTime = System.DateTime.Today.ToString("ddMMyyyy");

            if (!packageTime.Equals(currentTime) && idTopic != 1)
            {
                mUnclocked = false;
                return 1;
            }
        }   

        int curentLevel = 0;
        if (CurentProfileLevel != -1)
        {
            if (APIRequest.instance?.dataHome?.data?.Count > 0)
            {
                foreach (Level levelObj in APIRequest.instance.dataHome.data)
                {
                    // If several levels share this id, the last match wins.
                    if (levelObj.id == CurentProfileLevel)
                    {
                        curentLevel = levelObj.levelId;
                    }
                }
            }
        }

        // Topics up to one above the current level are open, and never fewer than the starting
        // level; for example, current 3 and start 5 open unlock levels up to 5 and lock level 6.
        int minLevelHas = curentLevel + 1;
        int startLv = APIRequest.instance.userInfo.users[0].starting_level;
        minLevelHas = Mathf.Max(minLevelHas, startLv);

        if (mUnlockLevel <= minLevelHas)
        {
            mUnclocked = true;
        }
        else
        {
            mUnclocked = false;
        }

        return -1;
    }

}
