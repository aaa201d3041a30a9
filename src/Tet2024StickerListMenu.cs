/*
 * Runs the sticker collection panel over a list of Tet2024StickerCtrl items. InitCollection shows
 * or hides each item through its own animation and writes a count label. SetItemsPosition places
 * items from saved per-id coordinates in DataSetting, and OnClickBack collects every item's
 * anchored position into an id-to-coordinates map. It sends that map as JSON to the user-setting
 * API, and the callback returns to the main menu. The panel also serves sprites by id to
 * Tet2024ListLixiMenu and plays the tap sound and firework for its items.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class Tet2024StickerListMenu : MonoBehaviour
{
    [SerializeField] TMP_Text stickerNumber;
    [SerializeField] AudioSource fxSource;
    [SerializeField] AudioClip ting;
    [SerializeField] ParticleSystem fireworkObject;
    [SerializeField] List<Tet2024StickerCtrl> items;
    Dictionary<int, float[]> posSticker = new Dictionary<int, float[]>();
    #region PROPERTY
    DataGetUserSeting dataSetting;
    public DataGetUserSeting DataSetting
    {
        get { return dataSetting; }
        set { dataSetting = value; }
    }
    #endregion
    #region PUBLIC
    public void InitCollection()
    {
        if (items != null && items.Count > 0)
        {
            foreach (var i in items)
            {
                i?.PlayBeginAnim();
            }
        }
        // "{0:00}" pads the count to two digits, so 7 entries show as "07/" followed by kMaxSize.
        stickerNumber.text = $"{string.Format("{0:00}", Tet2024EventManager.LocalProfile.dataEvent.Count)}/{Tet2024EventManager.kMaxSize}";
    }
    public void PlayTing()
    {
        // Plays whatever clip the source holds; no clip is assigned here.
        fxSource.Play();
    }
    public void PlayFireworkEffect(Vector3 pos = default)
    {
        fireworkObject.transform.position = pos;
        fireworkObject.Play();
    }
    public Sprite GetSpriteByID(int stickerId)
    {
        if (stickerId >= 0)
        {
            // Uses the first item whose id matches and returns the sprite of that item's Image.
            return items.FirstOrDefault(x => stickerId == x.GetStickerID()).GetComponent<UnityEngine.UI.Image>().sprite;
        }
        return null;
    }
    public void OnClickBack()
    {
        SaveAllPositionSticker();
    }
    #endregion

    #region Private
    /// <summary>
    /// Update position of sticker in user_setting
    /// </summary>
    public void SetItemsPosition()
    {
        // Positions apply only when resultCode is "1" and data has entries. Keys are sticker ids
        // as strings, and values need at least x and y.
        if (dataSetting != null && "1".Equals(dataSetting.resultCode))
        {
            if (dataSetting.data != null && dataSetting.data.Count > 0)
            {
                foreach (var f in items)
                {
                    int stickerId = f.GetStickerID();
                    if (stickerId >= 0)
                    {
                        // An item id missing from the settings data is skipped.
                        if (!dataSetting.data.TryGetValue(stickerId.ToString(), out var objPos)) continue;
                        if (objPos.Length >= 2)
                        {
                            Vector2 pos = new Vector2(objPos[0], objPos[1]);
                            f.SetPosition(pos);
                            f.SetInitPosition();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// All Positions of stickers
    /// </summary>
    private void SaveAllPositionSticker()
    {
        // Cleared first so the map holds only the current items; if two items share an id, the
        // later one's position wins.
        posSticker.Clear();
        for (int i = 0; i < items.Count; i++)
        {
            var pos = items[i]?.GetComponent<RectTransform>().anchoredPosition;
            float[] posSticker_ = new float[]
                {
                    pos.Value.x,
                    pos.Value.y,
                    0
                };
            var stickerId = items[i].GetComponent<Tet2024StickerCtrl>().GetStickerID();
            if (posSticker.ContainsKey(stickerId))
            {
                posSticker[stickerId] = posSticker_;
            }
            else
            {
                posSticker.Add(stickerId, posSticker_);
            }
        }
        string posString = Newtonsoft.Json.JsonConvert.SerializeObject(posSticker);
        // With no items nothing is sent, so the callback, and with it the return to the main menu,
        // never runs.
        if (posSticker.Count > 0)
        {
            StartCoroutine(APIRequest.instance.ApiUpdateUserSetting(Tet2024EventManager.KEY_GET_POSITION_STICKER_HOLIDAY_2025, "1", posString, CallbackApiUpdateUserSetting));
        }
    }

    public void CallbackApiUpdateUserSetting(bool callback)
    {
        // The bool result is not checked, so the main menu opens whether the save succeeded or
        // not.
        TetEventManager.Instance?.ShowMainMenu();
    }
    #endregion
}
