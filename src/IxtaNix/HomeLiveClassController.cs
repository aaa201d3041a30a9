/*
 * Shows the live class held in DataManager.Instance._liveClassInfo and leads into joining or
 * replaying it. InitData registers the countdown callback and sets the reference time. The
 * reference time is fetched from the server only for the live class source, and falls back to
 * local time. ShowDataLiveClass then picks a layout from _status. For a class not yet started,
 * CalculatorTimeCountDown sets the seconds left. Update counts them down and, below ten minutes,
 * hands them to BtnTime's LiveClassCounDown, whose zero callback auto-joins once. JoinClass
 * requests the class info, and CallbackGetLiveClass opens the game scene or shows an error.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace IxtaNix
{
    public class HomeLiveClassController : MonoBehaviour
    {
        [SerializeField] GameObject _loading;
        [SerializeField] GameObject _panelNetworkError;
        [SerializeField] Transform _canvasPopup;

        [SerializeField] TMPro.TMP_Text _txtName; //tên bài
        [SerializeField] TMPro.TMP_Text _txtDescriptions;
        [SerializeField] Image _imgLiveClass; //ảnh

        [SerializeField] GameObject PhatTrucTiep; //section button group phat truc tiep
        [SerializeField] GameObject PhatLai; //section button group xem lai

        [SerializeField] GameObject PhatTrucTiepBtnGroup; //group button phat truc tiep
        [SerializeField] GameObject PhatLaiBtnGroup; //group nhóm button xem lai

        [SerializeField] GameObject TextLine1; //giờ diễn ra 1
        [SerializeField] GameObject TextLine2; //giờ diễn ra 2

        [SerializeField] Sprite SpriteLive; //live big image
        [SerializeField] Sprite SpriteTime; //time big image
        [SerializeField] GameObject ImageLive;
        [SerializeField] GameObject TextTimeLine1; //time live + status page index 1 + pre click live-class
        [SerializeField] GameObject TextTimeline2; //time live + status page index 2 + pre click live-class

        [SerializeField] GameObject BtnThamGiaLiveClass;
        [SerializeField] GameObject BtnTime;
        [SerializeField] GameObject BtnXemLai;
        [SerializeField] GameObject btnChuaDenGio;

        [SerializeField] RectTransform _rectBottom;

        /// <summary>
        /// Seconds left until the session starts. Set by CalculatorTimeCountDown and decreased
        /// every frame in Update while isCounDown is true.
        /// </summary>
        public float _timeCountDown;
        /// <summary>
        /// Gate for the per-frame countdown. It is cleared by join-immediate mode and by the first
        /// completed BtnTime callback.
        /// </summary>
        bool isCounDown;
        /// <summary>
        /// Reference time parsed from _liveClassInfo._current_time: the server time when it was
        /// fetched, otherwise the local fallback.
        /// </summary>
        DateTime current_time_server;

        /// <summary>
        /// Index 0 is played for the first session and index 1 for the second in ShowDataLiveClass.
        /// </summary>
        public AudioClip[] anouncementVoice;

        public static bool mIsReplay;

        void Start()
        {
            InitData();
        }

        // Update is called once per frame
        void Update()
        {
            if (!isCounDown) return;
            // The countdown runs only while the class is in status 0; once the callback sets
            // status 1 it stops.
            if (DataManager.Instance._liveClassInfo._status != 0) return;
            _timeCountDown -= Time.deltaTime;

            if (_timeCountDown <= 600) //dưới 10p thì hiển thị gần bắt đầu
            {
                BtnThamGiaLiveClass.SetActive(false);
                BtnTime.SetActive(true);
                // Called every frame below ten minutes, so the child countdown is re-synced to
                // this value each frame.
                BtnTime.GetComponent<LiveClassCounDown>().SetData(_timeCountDown);
            }
        }

        void InitData()
        {
            Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
            _rectBottom.anchoredPosition = new Vector2(_rectBottom.anchoredPosition.x, 200); //chinh lai vi tri khi dung khung hinh 0.45:1 
            ShowLoading(true).Forget();
            DataManager.Instance.ixtaNixConfig.ResetDataLiveClass();

            // Stores the class id as a string through concatenation.
            DataManager.Instance.ixtaNixConfig.mIdTopicLiveClass = DataManager.Instance._liveClassInfo._id + "";

            // Runs when BtnTime's LiveClassCounDown reaches zero; it shows the join button every
            // time.
            BtnTime.GetComponent<LiveClassCounDown>().RegisterCallBack((isDone) =>
            {
                if (isDone) //khi countdown => 00:00
                {
                    BtnThamGiaLiveClass.SetActive(true);

                    // _isCallBackRun makes the auto-join happen once. It stops this screen's
                    // countdown, then after a delay marks the class live and joins as non-replay.
                    if (_isCallBackRun)
                    {
                        isCounDown = false;
                        _isCallBackRun = false;
                        TaskUtil.Delay(this, () =>
                        {
                            DataManager.Instance._liveClassInfo._status = 1; //set lại - live code dang thiếu
                            JoinClass(false);
                        }, 1);
                    }
                }
            });
            // Only the live class source fetches server time. A failed request falls back to
            // DateTime.Now formatted with the current culture, which ShowDataLiveClass parses
            // back.
            if (DataManager.Instance.ixtaNixConfig.sourceFrom == SOURCE_FROM.LIVECLASS)
            {
                APIRequest.instance.GetTimeCurrentServer((isDone) =>
                {
                    if (isDone)
                    {
                        DataManager.Instance._liveClassInfo._current_time = APIRequest.instance.timeCurrentInfo.data.current_time;
                        ShowDataLiveClass();
                    }
                    else
                    {
                        DataManager.Instance._liveClassInfo._current_time = DateTime.Now.ToString();
                        ShowDataLiveClass();
                    }
                }).Forget();
            }
            else
            {
                // Other sources rely on the _current_time already stored on the live class info.
                ShowDataLiveClass();
            }
        }

        public void OnClickBack()
        {
            // Shows the waiting indicator. After DEFINE.TIME_LOADING it clears the selected live
            // class and its id and switches back to course mode before leaving.
            WaitingCycle.WaitingForResponse(_canvasPopup);
            TaskUtil.Delay(this, () =>
            {
                DataManager.Instance._liveClassInfo = null;
                DataManager.Instance.ResetDataPart();
                DataManager.Instance.jalnenixKeyInt.idLiveClass = 0;
                DataManager.Instance.ixtaNixConfig.sourceFrom = SOURCE_FROM.COURSE; //dong vai tro thanh khoa hoc dang giang day
                // Returns to the topic scene, resetting that source, when the class was opened
                // from the all-lesson list; every other path goes home.
                if (DataManager.Instance.ixtaNixConfig.sourceDataFrom == SOURCE_DATA_FROM.CHOOSE_LESSON_FROM_ALL_LESSON)
                {
                    DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.NONE;
                    DEFINE.LoadScene(DEFINE.SCENE_TOPIC);
                }
                else
                {
                    DEFINE.LoadScene(DEFINE.SCENE_HOME);
                }
            }, DEFINE.TIME_LOADING);
        }

        async UniTaskVoid ShowLoading(bool _isShow, int _timeDelay = 0)
        {
            await UniTask.Delay(_timeDelay);
            // Checked because the delayed toggle can run after _loading has been destroyed.
            if (_loading)
            {
                _loading.SetActive(_isShow);
            }
        }

        void ShowNetworkError()
        {
            // Instantiates a new copy under the popup canvas on each call.
            Instantiate(_panelNetworkError, _canvasPopup.transform);
        }

        /// <summary>
        /// Join-immediate layout: the live section and its buttons are shown; replay, not-yet and
        /// countdown buttons are hidden.
        /// </summary>
        private void ShowUIJoinLiveClassImmediate()
        {
            PhatTrucTiep.SetActive(true);
            PhatLai.SetActive(false);

            PhatTrucTiepBtnGroup.SetActive(true);
            PhatLaiBtnGroup.SetActive(false);

            btnChuaDenGio.SetActive(false);
            BtnTime.SetActive(false);
        }

        #region function show
        public static Dictionary<int, float> minutesCountDownLiveClass = new();

        void CalculatorTimeCountDown(string pTimeStart, string pTimeCureent)
        {
            // Join-immediate mode skips the countdown and switches straight to the live layout.
            if(DataManager.Instance.ixtaNixConfig.isLiveClassJoinImmediate)
            {
                Debug.LogError("live class immediate on");
                ShowUIJoinLiveClassImmediate();
                isCounDown = false;
                return;
            }

            var time_end_ins = Convert.ToDateTime(pTimeCureent);
            // Start minus server time in seconds. Start 19:30 and server 19:15 give 900, so Update
            // swaps to the countdown button after 300 seconds. A start already passed gives a
            // negative value, which triggers the swap and the child's zero callback almost at
            // once.
            var t = Convert.ToDateTime(pTimeStart) - time_end_ins;

            var totalSecond = t.TotalSeconds;
            _timeCountDown = (float)totalSecond;
            isCounDown = true;
        }

        void ShowDataLiveClass()
        {
            // This time is the reference for every comparison below.
            current_time_server = Convert.ToDateTime(DataManager.Instance._liveClassInfo._current_time);
            if (DataManager.Instance._liveClassInfo != null)
            {
                _txtName.text = DataManager.Instance._liveClassInfo._nameEn;
                _txtDescriptions.text = DataManager.Instance._liveClassInfo._descriptions;
                DEFINE.LoadImage(DataManager.Instance._liveClassInfo._urlImg, _imgLiveClass, DEFINE.PATH_LOCAL + "/" + DataManager.Instance._liveClassInfo._id + ".png");

                var timeStart1 = Convert.ToDateTime(DataManager.Instance._liveClassInfo._timeStart1);
                var timeStart2 = Convert.ToDateTime(DataManager.Instance._liveClassInfo._timeStart2);
                string strTimeStart1 = timeStart1.ToString("HH:mm");
                string strTimeStart2 = timeStart2.ToString("HH:mm");

                // Status 0 means not started, 1 live, and 2 or 3 replay. Any other value leaves
                // the sections as set in the scene.
                switch (DataManager.Instance._liveClassInfo._status)
                {
                    case 0: //chưa tới giờ
                        // First session: between 0 and 600 seconds away shows coming soon. More
                        // than 600 shows both times with the not-yet button and voice. Exactly
                        // 600, or already started, sets neither text.
                        if (DataManager.Instance._liveClassInfo._liveIndex == 1)
                        {
                            CalculatorTimeCountDown(DataManager.Instance._liveClassInfo._timeStart1, current_time_server.ToString());
                            PhatTrucTiep.SetActive(true);
                            PhatTrucTiepBtnGroup.SetActive(true);
                            var t1 = (Convert.ToDateTime(DataManager.Instance._liveClassInfo._timeStart1) - current_time_server);
                            if (t1.TotalSeconds > 0 && t1.TotalSeconds < 10 * 60)
                            {
                                SetDataSmaller(strTimeStart1, strTimeStart2, anouncementVoice[0]);
                            }
                            else if (t1.TotalSeconds > 10 * 60)
                            {
                                SetDataBigger(strTimeStart1, strTimeStart2, anouncementVoice[0]);
                            }
                        }
                        else if (DataManager.Instance._liveClassInfo._liveIndex == 2)
                        {
                            // Second session: the first line always reads finished, and the flag
                            // says whether more than ten minutes remain.
                            CalculatorTimeCountDown(DataManager.Instance._liveClassInfo._timeStart2, current_time_server.ToString());
                            var t2 = timeStart2 - current_time_server;
                            SetDataLiveIndex2(strTimeStart1, strTimeStart2, t2.TotalSeconds > 10 * 60, anouncementVoice[1]);
                        }

                        // Applied after the text setters, so the join-immediate layout overrides
                        // their button states.
                        if (DataManager.Instance.ixtaNixConfig.isLiveClassJoinImmediate) //join immediate
                        {
                            ShowUIJoinLiveClassImmediate();
                        }
                        break;
                    case 1: //đang trực tiếp.
                        ImageLive.SetActive(true);
                        PhatTrucTiep.SetActive(true);
                        PhatTrucTiepBtnGroup.SetActive(true);

                        var time_start1 = Convert.ToDateTime(DataManager.Instance._liveClassInfo._timeStart1);
                        var time_end1 = Convert.ToDateTime(DataManager.Instance._liveClassInfo._timeEnd1);
                        var result_time_end1 = time_end1 - current_time_server;

                        var time_start2 = Convert.ToDateTime(DataManager.Instance._liveClassInfo._timeStart2);
                        var time_end2 = Convert.ToDateTime(DataManager.Instance._liveClassInfo._timeEnd2);
                        var result_time_end2 = time_end2 - current_time_server;

                        // Join is offered only strictly inside a session window with at least 60
                        // seconds left. With a 19:30 to 20:30 window, 20:29:30 leaves 30 seconds
                        // and hides the join button.
                        bool isJoinLiveClass = ((current_time_server > time_start1 && current_time_server < time_end1 && result_time_end1.TotalSeconds >= 60)
                            || (current_time_server > time_start2 && current_time_server < time_end2 && result_time_end2.TotalSeconds >= 60)
                            );

                        SetDataStatus1(DataManager.Instance._liveClassInfo._liveIndex, strTimeStart1, strTimeStart2, isJoinLiveClass);

                        break;
                    case 2:
                    case 3:
                        // Status 2 and 3 both show the replay section.
                        PhatLai.SetActive(true);
                        PhatLaiBtnGroup.SetActive(true);
                        break;
                }
            }
            else
            {
                Debug.LogError("not null liveClass");
                ShowNetworkError();
            }
            // The loading overlay is hidden on every path, including the error path.
            ShowLoading(false).Forget();
        }
        #endregion //end showlivedata

        #region function countdown show live class
        /// <summary>
        /// Under ten minutes before the first session: the first line reads coming soon at size 27
        /// and the second shows the second session time. No button or voice is shown.
        /// </summary>
        public void SetDataSmaller(string str1, string str2, AudioClip audio)
        {
            var t1 = TextTimeLine1.GetComponent<TMPro.TMP_Text>();
            var t2 = TextTimeline2.GetComponent<TMPro.TMP_Text>();

            t1.text = Define.isVietNamVersion() ? "Sắp diễn ra" : "Coming soon"; ;
            t1.fontSize = 27;
            t2.text = string.Format("{0} - {1}", Define.isVietNamVersion() ? "Thứ 7" : "Satuday", str2); ;
        }

        /// <summary>
        /// Over ten minutes before the first session: both lines show Saturday times, and the
        /// not-yet button plays the given clip through its own AudioSource.
        /// </summary>
        public void SetDataBigger(string str1, string str2, AudioClip audio)
        {
            TextTimeLine1.GetComponent<TMPro.TMP_Text>().text = string.Format("{0} - {1}", Define.isVietNamVersion() ? "Thứ 7" : "Satuday", str1); ;
            TextTimeline2.GetComponent<TMPro.TMP_Text>().text = string.Format("{0} - {1}", Define.isVietNamVersion() ? "Thứ 7" : "Satuday", str2); ;

            btnChuaDenGio.SetActive(true);
            btnChuaDenGio.GetComponent<AudioSource>().clip = audio;
            btnChuaDenGio.GetComponent<AudioSource>().Play();

        }

        /// <summary>
        /// Second session pending: the first line is marked finished in green. isChuaDenGio true
        /// shows the second session time with the not-yet button and voice; false shows coming
        /// soon.
        /// </summary>
        public void SetDataLiveIndex2(string str1, string str2, bool isChuaDenGio, AudioClip audio)
        {
            PhatTrucTiep.SetActive(true);
            PhatTrucTiepBtnGroup.SetActive(true);

            var t1 = TextTimeLine1.GetComponent<TMPro.TMP_Text>();
            var t2 = TextTimeline2.GetComponent<TMPro.TMP_Text>();

            t1.text = Define.isVietNamVersion() ? "Đã diễn ra" : "Finished";
            t1.fontSize = 27;
            t1.color = new Color32(60, 204, 133, 255);

            if (isChuaDenGio)
            {
                t2.text = string.Format("{0} - {1}",Define.isVietNamVersion() ? "Thứ 7" : "Satuday", str2); ;
                btnChuaDenGio.SetActive(true);
                btnChuaDenGio.GetComponent<AudioSource>().clip = audio;
                btnChuaDenGio.GetComponent<AudioSource>().Play();
            }
            else
            {
                t2.text = Define.isVietNamVersion() ? "Sắp diễn ra" : "Coming soon"; ;
                
            }
        }

        /// <summary>
        /// Live layout: index 1 marks the first line live and keeps the second session time. Any
        /// other index marks the first finished and the second live. Join button visibility follows
        /// the caller's window check.
        /// </summary>
        public void SetDataStatus1(int liveIndex, string str1, string st2, bool isShowBtnThamGiaLiveClass)
        {
            ImageLive.gameObject.SetActive(true);
            PhatTrucTiep.SetActive(true);
            PhatTrucTiepBtnGroup.SetActive(true);

            var t1 = TextTimeLine1.GetComponent<TMPro.TMP_Text>();
            var t2 = TextTimeline2.GetComponent<TMPro.TMP_Text>();

            if (liveIndex == 1)
            {
                t1.text = Define.isVietNamVersion() ? "Đang phát trực tiếp" : "Living"; ;
                t1.fontSize = 27;               

                t2.text = string.Format("{0} - {1}", Define.isVietNamVersion() ? "Thứ 7" : "Satuday", st2); ;
            }
            else
            {
                t1.text = Define.isVietNamVersion() ? "Đã diễn ra" : "Finished"; ;
                t1.fontSize = 27;
                t1.color = new Color32(60, 204, 133, 255);

                t2.text = Define.isVietNamVersion() ? "Đang phát trực tiếp" : "Living";
                t2.fontSize = 27;
            }
            BtnThamGiaLiveClass.SetActive(isShowBtnThamGiaLiveClass);
        }
        #endregion

        public void OnClickXemLai()
        {
            JoinClass(true);
        }

        public void OnClickThamGiaLiveClass()
        {
            JoinClass(false);
        }

        public void JoinClass(bool isReplay)
        {
            // The replay flag is stored on config before the request is started.
            DataManager.Instance.ixtaNixConfig.mIsReplay = isReplay;
            WaitingCycle.WaitingForResponse(_canvasPopup);
            var idLevel = DataManager.Instance.getIdLevel().ToString();
            string weekIndex = null;

            // The week index comes from the live class info when it was picked from the all-lesson
            // list. Otherwise it is weekIndex when currentLevelSelected is 0, or
            // weekIndexSelected.
            if (DataManager.Instance.ixtaNixConfig.sourceDataFrom == SOURCE_DATA_FROM.CHOOSE_LESSON_FROM_ALL_LESSON)
            {
                weekIndex = DataManager.Instance._liveClassInfo._weekIndexFromLesson + "";
            }
            else
            {
                weekIndex = DataManager.Instance.ixtaNixConfig.currentLevelSelected == 0 ? DataManager.Instance.ixtaNixConfig.weekIndex.ToString() : DataManager.Instance.ixtaNixConfig.weekIndexSelected.ToString();
            }

            var userId = DataManager.Instance.jalnenixKeyProfile.userId;
            // VIP state is sent as the string 1 or 0.
            var isVIP = Define.isVipClass() ? "1" : "0";           
            StartCoroutine(APIRequest.instance.ApiGetInfoLiveClassForIxtaNix(idLevel, weekIndex, userId, isVIP, CallbackGetLiveClass));
        }

        /// <summary>
        /// Guards the countdown callback so its auto-join runs only once per screen.
        /// </summary>
        bool _isCallBackRun = true;
        void CallbackGetLiveClass(bool callback)
        {
            // Success switches the source to live class and opens the game scene. Failure hides
            // the waiting cycle and shows the network error.
            if (callback)
            {
                DataManager.Instance.ixtaNixConfig.sourceFrom = SOURCE_FROM.LIVECLASS;
                DEFINE.LoadScene(DEFINE.SCENE_GAME);
            }
            else
            {
                WaitingCycle.HideCycle();
                ShowNetworkError();
            }
        }
    }
}
