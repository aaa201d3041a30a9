/*
 * Fills the home level list and handles taps on it. InitData sets a portrait window and shows a
 * loading overlay. It then uses level data already cached on APIRequest, or requests it and
 * continues in CallbackListLevel. ShowData copies each data entry into a LevelInfo and passes it
 * to the matching Level slot. Each slot posts its LevelInfo back through LEVEL_CLICK_ITEM to
 * OnClickLevel. OnClickLevel opens a popup or panel, or saves the new level and reloads home.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
    /// <summary>
    /// Per-slot data built in ShowData and handed to Level.ShowData. The same instance comes back
    /// in the LEVEL_CLICK_ITEM event when the slot is clicked.
    /// </summary>
    [System.Serializable]
    public class LevelInfo
    {
        public int _id;
        public int _levelId;
        public string _vocabulary;
        public string _sentense;
        public string _song;
        public string _description;
        /// <summary>
        /// True makes Level show its lock overlay and makes OnClickLevel open a popup instead of
        /// switching level.
        /// </summary>
        public bool _isLock;
    }

    public class HomeLevelController : MonoBehaviour
    {
        [SerializeField] GameObject _loading;
        [SerializeField] Transform _transParent;

        [SerializeField] Transform _canvasPopup;
        [SerializeField] GameObject _panelConnectBGV;
        [SerializeField] GameObject _panelMHBL;
        [SerializeField] GameObject _panelMHBLFlashSale;
        [SerializeField] GameObject _panelNetworkError;

        [SerializeField] VerticalLayoutGroup _verticalGroup;
        [SerializeField] AudioSource _source;

        /// <summary>
        /// Scene slots, filled in order by ShowData. Slots beyond the data count keep whatever they
        /// showed before.
        /// </summary>
        public List<Level> _level;
        void Start()
        {
            RegisterEvent();
            InitData();
        }

        void InitData()
        {
            // Forces a windowed 9:16 portrait size from the display height. With integer math, a
            // 1080-pixel display gives 1080 * 9 / 16 = 607 wide.
            Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
            _verticalGroup.padding.bottom = 100;
            ShowLoading(true).Forget();

            // Uses data already cached on APIRequest when present. Otherwise it requests the data
            // and returns early, so the audio starts only in CallbackListLevel on success.
            if (APIRequest.instance.dataHome != null)
            {
                ShowData().Forget();
            }
            else
            {
                StartCoroutine(APIRequest.instance.ApiGetListLevelClass(CallbackListLevel));
                return;
            }

            _source.Play();
        }

        void CallbackListLevel(bool _isDone)
        {
            if (_isDone) //check xem request xong chua
            {
                _source.Play();
                ShowData().Forget();
            }
            else
            {
                // On failure the loading overlay is hidden and the network error panel is opened,
                // and no slot is filled.
                ShowLoading(false).Forget();
                ShowPanelNetworkError();
            }
        }

        /// <summary>
        /// Fire-and-forget toggle of the loading overlay after _delayTime milliseconds. Every
        /// caller here passes the default of 0.
        /// </summary>
        async UniTaskVoid ShowLoading(bool _isShow, int _delayTime = 0)
        {
            await UniTask.Delay(_delayTime);
            _loading.SetActive(_isShow);
        }

        void ShowPanelNetworkError()
        {
            _panelNetworkError.SetActive(true);
        }

        async UniTaskVoid ShowData()
        {
            await UniTask.Delay(0);
            // An empty list only hides the loading overlay and leaves every slot untouched.
            if(APIRequest.instance.dataHome.data.Count == 0)
            {
                _loading.SetActive(false);
                return;
            }
            // Iterates over the scene's Level slots, stopping early when the data list has fewer
            // entries than _level.
            for(int i = 0; i < _level.Count && i < APIRequest.instance.dataHome.data.Count; i++)
            {
                LevelInfo info = new();
                info._id = APIRequest.instance.dataHome.data[i].levelId;
                info._levelId = APIRequest.instance.dataHome.data[i].id;
                info._description = APIRequest.instance.dataHome.data[i].description;
                info._vocabulary = APIRequest.instance.dataHome.data[i].vocabulary;
                info._sentense = APIRequest.instance.dataHome.data[i].spSentences;
                info._song = APIRequest.instance.dataHome.data[i].song;
                // Defaults to unlocked; only the else branch below can lock a slot.
                info._isLock = false;

                //check xem da vip chua, hoac là review thì k kiểm tra
                if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isReview)
                {
                    info._isLock = false; //ko bị khóa
                }
                else
                {
                    // Locks slots whose _id is beyond the level derived from currentLevel. If
                    // getLevelByLevelId returns 3, slots with _id 4 and up are locked.
                    info._isLock = info._id > Define.getLevelByLevelId(DataManager.Instance.ixtaNixConfig.currentLevel);
                }
                _level[i].ShowData(info);
            }
            ShowLoading(false).Forget();
        }

        private void RegisterEvent()
        {
            // Level.OnClickLevel posts its LevelInfo under this event ID, so the cast to LevelInfo
            // relies on that payload.
            this.RegisterListener(EventID.LEVEL_CLICK_ITEM, (param) => OnClickLevel((LevelInfo)param));
        }

        void OnClickLevel(LevelInfo _info)
        {
            if (_info._isLock) //nếu bị khóa thì popup bông
            {
                // Review builds and builds with isOffMoney show the connect panel instead of
                // instantiating the purchase popup.
                if (DataManager.Instance.ixtaNixConfig.isReview || DataManager.Instance.ixtaNixConfig.isOffMoney)
                {
                    _panelConnectBGV.SetActive(true);
                }
                else
                {
                    // Set before instantiating, so the popup starts with the unlock source already
                    // recorded.
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Level_Unlock;
                    Instantiate(_panelMHBL, _canvasPopup);
                }
            }
            else
            {
                if (_info._id > Define.getLevelByLevelId(DataManager.Instance.ixtaNixConfig.currentLevel)) //nếu hoc nhay level thì connect big
                {
                    _panelConnectBGV.SetActive(true);
                }
                else
                {
                    // Switching level: game data for the stored level is cleared and level data
                    // deleted before the new _id and _levelId are written. The home scene then
                    // reloads with the new selection.
                    var level = DataManager.Instance.getIdLevel();
                    DataManager.Instance.ixtaNixConfig.ClearAllDataGamesByLevel(level);
                    DataManager.Instance.ixtaNixConfig.DeleteDataLevel();
                    DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.CHOOSE_ANOTHER_LEVEL;
                    DataManager.Instance.jalnenixKeyInt.level = _info._id;
                    DataManager.Instance.jalnenixKeyInt.idLevel = _info._levelId;
                    DEFINE.LoadScene(DEFINE.SCENE_HOME);
                }    
            }
        }

        public void OnClickBack()
        {
            DEFINE.LoadScene(DEFINE.SCENE_HOME);
        }
    }
}
