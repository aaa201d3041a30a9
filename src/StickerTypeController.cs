/*
 * On the sticker detail scene, fetches the saved holiday 2025 sticker positions and hands them to
 * Tet2024DetailPanel.DataSetting. It then shows either the holiday panel or the regular detail
 * panel, depending on isShowHolidaySticker.
 */
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

public class StickerTypeController : MonoBehaviour
{
    [SerializeField] private GameObject _objStickerDetails;
    [SerializeField] private GameObject _objHolidayDetails;
    [SerializeField] private Tet2024DetailPanel tet2024DetailPanel;
    void Start()
    {
        GetPosStickerHoliday2025().Forget();
    }
    private async UniTaskVoid GetPosStickerHoliday2025()
    {
        string result = await APIRequest.instance.GetUserSettings(DataManager.Instance.jalnenixKeyProfile.profileid,
            DataManager.Instance.jalnenixKeyProfile.token,
            Tet2024EventManager.KEY_GET_POSITION_STICKER_HOLIDAY_2025, "1");
        
        // An empty result leaves DataSetting as it was, but a panel is still chosen.
        if (!string.IsNullOrEmpty(result))
        {
            tet2024DetailPanel.DataSetting = JsonConvert.DeserializeObject<DataGetUserSeting>(result);
            InitData();
        }
        else
        {
            InitData();
        }
    }
    private void InitData()
    {
        if (DataManager.Instance.ixtaNixConfig.isShowHolidaySticker)
        {
            _objStickerDetails.SetActive(false);
            _objHolidayDetails.SetActive(true);
            // Cleared after use, so the next entry into this scene shows the regular panel unless
            // the flag is set again.
            DataManager.Instance.ixtaNixConfig.isShowHolidaySticker = false;
        }
        else
        {
            _objStickerDetails.SetActive(true);
            _objHolidayDetails.SetActive(false);
        }
    }
}
