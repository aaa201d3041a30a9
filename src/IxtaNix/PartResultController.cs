/*
 * Runs the result screen shown after a part is finished. On Start it uploads the averaged step
 * score through the English or Math path and records the score locally. It plays the star,
 * character and paper-firework effects and schedules a return to Home or to a Math level after
 * about 10 seconds. When the finished part is in TrialPartID.trialPartIDs but is not its last
 * entry, that return is cancelled and a panel offers the next trial part. The next part then
 * starts on a click or when a countdown ends, going through CheckStatusNextPart,
 * CheckMicroPermission and CallApiListGame, which fetches the game list and loads the game scene.
 * All shared state lives on DataManager.Instance, APIRequest.instance and PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using TMPro;
using UnityEngine;
using DG.Tweening;
using Lean.Localization;
using Newtonsoft.Json;
using Cysharp.Threading.Tasks;

namespace IxtaNix{
    public class PartResultController : MonoBehaviour
    {
        /// <summary>
        /// The serialized value is overwritten in InitData by jalnenixKeyInt.numberStar. It then
        /// selects the label text and both audio clip sequences.
        /// </summary>
        [SerializeField]
        protected int NumberStar = 1;
        [SerializeField]
        protected GameObject AnimationStar;
        [SerializeField]
        protected GameObject Character;
        [SerializeField]
        protected UnityEngine.UI.Text textGoodJob;
        [SerializeField]
        protected AudioClip MotSao;
        [SerializeField]
        protected AudioClip HaiSao;
        [SerializeField]
        protected AudioClip BaSao;
        [SerializeField]
        protected AudioClip GoodJob;
        [SerializeField]
        protected AudioClip Perfect;
        [SerializeField]
        protected AudioClip Excelient;
        [SerializeField]
        protected AudioClip cheer;
        [SerializeField]
        protected AudioClip star_box_bg;
        [SerializeField]
        protected GameObject PhaoHoaGiayPrefab;
        [SerializeField]
        protected Transform PointSinhPhaoHoaGiay;
        [SerializeField] private Transform _canvasPopup;
        [SerializeField] private Transform _loading;
        /// <summary>
        /// Must be assigned for ShowTrialPanel to do anything; its parent also hosts the error
        /// dialog in CallApiListGame.
        /// </summary>
        [SerializeField] private GameObject _panelNextTrialPart;

        [SerializeField] private TMP_Text timer;
        /// <summary>
        /// Held so ConditionToShowTrialPanel can stop the automatic return to Home when a next
        /// trial part will be offered instead.
        /// </summary>
        private Coroutine _nextSceneCoroutine;
        private Coroutine nextTrialPartCoroutine;
        /// <summary>
        /// Replaced by the following trial entry in ConditionToShowTrialPanel; StartNextTrialPart,
        /// IsCompletedPart, CheckMicroPermission and CallApiListGame all read it.
        /// </summary>
        private TrialPartData nextTrialPartModel = new TrialPartData();

        /// <summary>
        /// Stays -1 until InitData copies the part ID from DataManager.
        /// </summary>
        private int mCurrentPartID = -1;
        protected GameObject PhaoHoaGiay;
        protected GameObject PhaoHoa;
        /// <summary>
        /// Held so OnClickNext can cancel the countdown and the next part is not started a second
        /// time when it ends.
        /// </summary>
        private Coroutine autoNextTrialPartCoroutine;

        #region Start
        void Start()
        {
            InitData();
        }


        protected void ShowLoading(bool _isShow)
        {
            _loading.gameObject.SetActive(_isShow);
        }

        private void InitData()
        {
            // Only one upload path runs; when neither Define check holds, no score is sent.
            if (Define.isBabilaEnglish())
                UpPointToServer();
            else if (Define.isBabilaMath())
                UpPointToServer_MATH();

            mCurrentPartID = DataManager.Instance.getIdPart();
            // Must start before ConditionToShowTrialPanel, which may stop this coroutine through
            // the stored handle.
            _nextSceneCoroutine = StartCoroutine(LoadNextScene());
            ConditionToShowTrialPanel();
            StartCoroutine(PlayCharacter());
            NumberStar = DataManager.Instance.jalnenixKeyInt.numberStar;
            PhaoHoaGiay = new GameObject("PhaoHoaGiay");
            // PhaoHoaGiay is a new root object; moving the spawn point under it lets OnDestroy
            // remove both the spawn point and the effect instantiated there with one Destroy call.
            PointSinhPhaoHoaGiay.SetParent(PhaoHoaGiay.transform);
            SoundManager.instance.fxSource.PlayOneShot(star_box_bg);
            AnimationStar.GetComponent<starFxController>().ea = NumberStar;
            
            // Set to COMPLETED here; CheckStatusNextPart sets PLAYING again when a next trial part
            // starts.
            DataManager.Instance.jalnenixState.stateGame = STATE_GAME.COMPLETED;
            // 1 star gives "Good job!", 3 gives "Excellent!", and any other value, 2 or 0
            // included, gives "Perfect!".
            if (NumberStar == 1)
            {
                textGoodJob.text = "Good job!";
            }
            else if (NumberStar == 3)
            {
                textGoodJob.text = "Excellent!";
            }
            else
            {
                textGoodJob.text = "Perfect!";
            }
            
            // Lesson completion is applied only when the profile does not already list this lesson
            // as finished for the current level and the part just played is the final one.
            if (!CheckIsNewLessonCompleteFromProfile() && DataManager.Instance.jalnenixKeyBool.isPartFinal)
            {
                CategoriesData.SetCompleteLessonValue(true);
                CategoriesData.GetPointCompleteLesson();
            }
        }

        public void CallbackApiProfileUser(bool callback)
        {
        }


        /// <summary>
        /// Shows the result for 9 s, then the loading overlay and portrait orientation, waits 1 s,
        /// then loads the next scene: about 10 s in all unless ConditionToShowTrialPanel stops it.
        /// </summary>
        private IEnumerator LoadNextScene()
        {
            
            yield return new WaitForSeconds(9f);
            ShowLoading(true);
            
            FullScreen.instance.ShowPortraid();
            
            yield return new WaitForSeconds(1f);           
            // Math sessions set isIgnoreDisable and load the current math level rather than Home.
            if (DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
            {
                DataManager.Instance.jalnenixKeyBool.isIgnoreDisable = true;
                DEFINE.LoadScene(DataManager.Instance.getMathLevelCurrent());
                yield return null;
            }
            DataManager.Instance.jalnenixKeyBool.isIgnoreDisable = false;                
            
            DEFINE.LoadScene(DEFINE.SCENE_HOME);
        }


        #endregion

        #region CallApi
        private void UpPointToServer()
        {
            // Missing PlayerPrefs values fall back to -1 for the IDs and to an empty token.
            string profile_id = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
            string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            string user_id = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
            string level_id = DataManager.Instance.getIdLevel().ToString();
            string unit_id = DataManager.Instance.getIdUnit().ToString();
            string lesson_id = DataManager.Instance.getIdLesson().ToString();
            string part_id = DataManager.Instance.getIdPart().ToString();
            string part_code = DataManager.Instance.getPartCode();
            float avg_point = CalAvgPoint();
            string point = avg_point.ToString();
            // dicTotalPart is keyed by part code and keeps only the latest average, so a replay
            // overwrites the earlier score.
            if (!DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(part_code))
            {
                DataManager.Instance.jalnenixDictionary.dicTotalPart.Add(part_code, avg_point);
            }
            else
            {
                DataManager.Instance.jalnenixDictionary.dicTotalPart[part_code] = avg_point;
            }

            // The per-step results go to the server as JSON alongside the average.
            string detail = JsonConvert.SerializeObject(APIRequest.instance.upPoint.steps);
            
            Caching.ClearCache();
            int stickerId = -1;
            // A sticker is unlocked only when CheckIsNewPartPointFromProfile reports no positive
            // stored point and this is the final part; otherwise -1 is sent as stickerId.
            if (CheckIsNewPartPointFromProfile())
            { 
                CheckL1NewEvent();
                if (DataManager.Instance.jalnenixKeyBool.isPartFinal)
                {
                    LocalStickerProfile.Instance.DoUnlockSticker();
                    stickerId = LocalStickerProfile.Instance.mUnpinedSticker;
                }
            }
            // These flags are cleared only after CheckL1NewEvent has read them inside the branch
            // above. Clearing them earlier would turn a swap "Now" event into "Later" and skip the
            // keep-user event.
            L1New.isOnSwapSession = false;
            L1New.isOnKeepUserSession = false;
            PlayerPrefs.SetString("lastUnitIdLearned", unit_id);
            // The upload runs as a coroutine on this component, and its result pair is passed to
            // EndUpPoint.
            StartCoroutine(APIRequest.instance.ApiUpPointClass(profile_id, 
            token, 
            level_id, 
            unit_id, 
            lesson_id, 
            part_id, 
            point, 
            detail, 
            user_id , 
            stickerId , (r, r2) => EndUpPoint(r, r2)));

        }

        private void UpPointToServer_MATH()
        {
            
                // The free-user lesson count is saved only when the current lesson and part are
                // both not yet complete and this is not Level 1 Lesson 1.
                if (DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath == false 
                    && DataManager.Instance.jalnenixMathConfig.isPartCurrentCompleteMath == false 
                    && DataManager.Instance.jalnenixMathConfig.isLevel1Lesson1 == false)
                {
                    DataManager.Instance.SaveNumLessonFreeUser();
                }	
                        
                string profile_id = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
                string user_id = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
                string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
                string level_id = DataManager.Instance.getIdLevel().ToString();
                string unit_id = DataManager.Instance.getIdUnit().ToString();
                string lesson_id = DataManager.Instance.getIdLesson().ToString();
                string part_id = DataManager.Instance.getIdPart().ToString();
                string part_code = DataManager.Instance.getPartCode();
                float avg_point = CalAvgPoint();
                string point = avg_point.ToString();
                if (!DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(part_code))
                {
                    DataManager.Instance.jalnenixDictionary.dicTotalPart.Add(part_code, avg_point);
                }
                else
                {
                    DataManager.Instance.jalnenixDictionary.dicTotalPart[part_code] = avg_point;
                }
                
                // Format "ddMMyyyy" writes day, month and four-digit year with no separators.
                string currentDate = DateTime.Today.ToString("ddMMyyyy");
                PlayerPrefs.SetString(DataInfo.KEY_COMPLETED_MATH_PART, currentDate);
                UpdateFreeUserMathNew();
                                
                int stickerId = -1;
                // In the Math path a sticker needs the final part of the lesson and no positive
                // rounded point in the profile's math data.
                if (DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath && CheckIsNewPartPointMathFromProfile())
                {
                    LocalStickerProfile.Instance.DoUnlockStickerMath();
                    stickerId = LocalStickerProfile.Instance.mUnpinedSticker;
                }
                string detail = JsonConvert.SerializeObject(APIRequest.instance.upPoint.steps);
                StartCoroutine(APIRequest.instance.ApiUpPointMath(profile_id, user_id, token, level_id, unit_id, lesson_id,
                    part_id, point, detail, stickerId, (r, r2) => EndUpPoint(r, r2)));
        }

        /// <summary>
        /// Arithmetic mean of the step points: for example 80, 100 and 90 give 270 / 3 = 90. With
        /// no steps the division is 0f / 0, which yields NaN, and that NaN is both recorded and
        /// sent.
        /// </summary>
        private float CalAvgPoint()
        {
            float totalPoint = 0f;
            foreach (var child in APIRequest.instance.upPoint.steps.Values)
            {
                totalPoint += child.point;
            }

            return totalPoint / APIRequest.instance.upPoint.steps.Values.Count;
        }
        #endregion

        private void EndUpPoint(bool result, string res2)
        {
        }

        /// <summary>
        /// Returns true ("new") unless the profile's class data for the current level holds a point
        /// above 0 under mCurrentPartID. A missing profile, level or part, or a stored 0, all count
        /// as new.
        /// </summary>
        private bool CheckIsNewPartPointFromProfile()
        {
            float storedPoint = -1f;

            if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null &&
                APIRequest.instance.profileUser.data.levelInfosClass != null &&
                APIRequest.instance.profileUser.data.levelInfosClass.Count > 0)
            {
                string leveID = DataManager.Instance.getIdLevel().ToString();
                //Class
                if (APIRequest.instance.profileUser.data.levelInfosClass.ContainsKey(leveID))
                {
                    string partID = mCurrentPartID.ToString();

                    if (APIRequest.instance.profileUser.data.levelInfosClass[leveID].partPoints.ContainsKey(partID))
                    {
                        storedPoint = APIRequest.instance.profileUser.data.levelInfosClass[leveID].partPoints[partID];
                    }
                }

            }

            if (storedPoint > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only when the current level's lessonFinished contains the current lesson ID as a
        /// string; any missing profile data gives false.
        /// </summary>
        private bool CheckIsNewLessonCompleteFromProfile()
        {
            bool isCompleted = false;

            if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null &&
                APIRequest.instance.profileUser.data.levelInfosClass != null &&
                APIRequest.instance.profileUser.data.levelInfosClass.Count > 0)
            {
                string leveID = DataManager.Instance.getIdLevel().ToString();
                //Class
                if (APIRequest.instance.profileUser.data.levelInfosClass.ContainsKey(leveID))
                {
                    var lessonID = DataManager.Instance.getIdLesson().ToString();

                    if (APIRequest.instance.profileUser.data.levelInfosClass[leveID].lessonFinished
                        .Contains(lessonID))
                    {
                        isCompleted = true;
                    }
                }
            }

            return isCompleted;
        }

        /// <summary>
        /// Enables the star animation and plays the one-, two- or three-star clip; any value other
        /// than 1 or 2 plays BaSao.
        /// </summary>
        public void StarController()
        {
            AnimationStar.SetActive(true);
            if (NumberStar == 1)
            {
                SoundManager.instance.fxSource.clip = MotSao;
                SoundManager.instance.fxSource.Play();
            }
            else if (NumberStar == 2)
            {
                SoundManager.instance.fxSource.clip = HaiSao;
                SoundManager.instance.fxSource.Play();
            }
            else
            {
                SoundManager.instance.fxSource.clip = BaSao;
                SoundManager.instance.fxSource.Play();
            }
        }

        protected IEnumerator PlayCharacter()
        {
            // Waits for starFxController.isEnd, so the effects and the character appear only after
            // the stars finish.
            yield return new WaitUntil(() => AnimationStar.GetComponent<starFxController>().isEnd == true);
            PhaoHoa = Instantiate(PhaoHoaGiayPrefab, PhaoHoaGiay.transform);
            // The effect takes the spawn point's local x and y with a fixed z of 80.
            PhaoHoa.transform.localPosition = new Vector3(PointSinhPhaoHoaGiay.localPosition.x,
                PointSinhPhaoHoaGiay.localPosition.y, 80);
            SoundManager.instance.fxSource.PlayOneShot(cheer);
            Character.SetActive(true);
            // After a 0.5 s delay the character moves to its local origin over 0.5 s. On arrival
            // it starts an endless 0.15 s yo-yo squash to (0.98, 1.03), pops the label and plays
            // the voice clip.
            Character.transform.DOLocalMove(Vector3.zero, 0.5f).SetDelay(0.5f).OnComplete(() =>
            {
                Character.transform.DOScale(new Vector3(0.98f, 1.03f, 1f), 0.15f).SetLoops(-1, LoopType.Yoyo);
                textGoodJob.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutBounce);
                // Voice mapping: 1 plays GoodJob, 2 plays Perfect, any other value plays
                // Excelient.
                if (NumberStar == 1)
                {
                    SoundManager.instance.fxSource.clip = GoodJob;
                    SoundManager.instance.fxSource.Play();
                }
                else if (NumberStar == 2)
                {
                    SoundManager.instance.fxSource.clip = Perfect;
                    SoundManager.instance.fxSource.Play();
                }
                else
                {
                    SoundManager.instance.fxSource.clip = Excelient;
                    SoundManager.instance.fxSource.Play();
                }
            });
        }

        private void OnDestroy()
        {
            Destroy(PhaoHoaGiay);
        }
        
        #region Conditions show panel

        /// <summary>
        /// Does nothing once isPartComplete is set. With a trial list of 3 entries, finishing the
        /// part at index 0 or 1 stops the home return and queues the next entry. Finishing index 2,
        /// or a part that is not in the list, leaves the 10 s return running.
        /// </summary>
        private void ConditionToShowTrialPanel()
        {
            if (DataManager.Instance.jalnenixKeyBool.isPartComplete)
            {
                return;
            }
            int partid = mCurrentPartID;
                    
            // The partid > 0 check excludes the -1 default as well as zero.
            if (partid > 0 && TrialPartID.trialPartIDs.Any(x => x.partID == partid))
            {

                int totalTrialPart = TrialPartID.trialPartIDs.Count;
                int currentTrialIndex = 0;
                currentTrialIndex = TrialPartID.trialPartIDs.FindIndex(a => a.partID == partid);
                        
                if (currentTrialIndex >= 0 && currentTrialIndex < (totalTrialPart - 1))
                {
                    if (_nextSceneCoroutine != null)
                    {
                        StopCoroutine(_nextSceneCoroutine);
                        _nextSceneCoroutine = null;
                    }
                    nextTrialPartModel = TrialPartID.trialPartIDs[currentTrialIndex + 1];
                    nextTrialPartCoroutine = StartCoroutine(DelayShowTrialPanel());
                }
            }
        }
        
        /// <summary>
        /// The panel opens a fixed 8 s after start: 6 s, then the profile request is launched, then
        /// 2 s regardless of whether that request has finished.
        /// </summary>
        private IEnumerator DelayShowTrialPanel()
        {
            yield return new WaitForSeconds(6f);
            StartCoroutine(APIRequest.instance.ApiProfileUser(CallbackApiProfileUser));
            yield return new WaitForSeconds(2f);
            ShowTrialPanel();
        }

        private void ShowTrialPanel()
        {
            // Without an assigned panel, neither the panel nor the auto-advance countdown appears.
            if (_panelNextTrialPart)
            {
                _panelNextTrialPart.SetActive(true);
                autoNextTrialPartCoroutine = StartCoroutine(AutoNextTrialPart());
            }
        }
        
        /// <summary>
        /// Stopping the countdown first means StartNextTrialPart runs once, from the click, instead
        /// of again when the timer ends.
        /// </summary>
        public void OnClickNext()
        {
            if (autoNextTrialPartCoroutine != null)
            {
                StopCoroutine(autoNextTrialPartCoroutine);
                autoNextTrialPartCoroutine = null;
            }
            StartNextTrialPart();
        }

        private void StartNextTrialPart()
        {
           
            // Only a positive ID proceeds, so no next part starts unless ConditionToShowTrialPanel
            // stored a valid entry.
            if (nextTrialPartModel.partID > 0)
            {
                DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                DataManager.Instance.jalnenixKeyBool.checkParentGateClose = false;
                DataManager.Instance.jalnenixConfigL1.isLession123FreeTrial = true;
                CheckFirstPart();
                CheckStatusNextPart();
            }
        }

        /// <summary>
        /// Copies isLastPart into isPartFinal, which InitData and UpPointToServer read when that
        /// next part finishes.
        /// </summary>
        void CheckFirstPart()
        {
            if (nextTrialPartModel.isLastPart)
            {
                DataManager.Instance.jalnenixKeyBool.isPartFinal = true;
            }
            else
            {
                DataManager.Instance.jalnenixKeyBool.isPartFinal = false;
            }
        }

        
        /// <summary>
        /// Shows the start value, then decrements once per second: starting at 3 it shows 3, 2, 1,
        /// 0 over 3 s. A start of 0 or below shows that value and ends at once.
        /// </summary>
        IEnumerator StartCountdown(int countdownTime)
        {
            timer.text = countdownTime.ToString();
            int timeGame = countdownTime;
            while (timeGame > 0)
            {
                yield return new WaitForSeconds(1);
                SetTime(--timeGame);
            }
        }

        private void SetTime(int _time)
        {
            timer.text = _time.ToString();
        }

        private IEnumerator AutoNextTrialPart()
        {
            var timeAuto = DataManager.Instance.jalnenixKeyInt.timeAutoNextTrialPart;
            // Yielding the nested coroutine makes StartNextTrialPart wait the full
            // timeAutoNextTrialPart seconds.
            yield return StartCoroutine(StartCountdown(timeAuto));
            StartNextTrialPart();
        }
        
        void CheckStatusNextPart()
        {
            // Frees managed memory, unused assets and the cache before another part is loaded.
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            Caching.ClearCache();
            
            DataManager.Instance.jalnenixState.stateGame = STATE_GAME.PLAYING;
            // Keys are per level; for level 3 they are "IndexPartMax3" and "TimeUnlockPart3".
            string keyIndex = "IndexPartMax" + DataManager.Instance.getIdLevel().ToString();
            string keyTime = "TimeUnlockPart" + DataManager.Instance.getIdLevel().ToString();
            // VIP and common accounts set isStartPartNew the same way from IsCompletedPart; only
            // common accounts with an unfinished next part also check the per-level time keys.
            if (Define.isVipClass())
            {
                //unlock all part if vip-account
                if (IsCompletedPart())
                {
                    //Part is completed
                    DataManager.Instance.jalnenixKeyBool.isStartPartNew = false;
                }
                else
                {
                    DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;
                }
            }
            else
            {
                //Common account
                if (IsCompletedPart())
                {
                    //Part is completed
                    DataManager.Instance.jalnenixKeyBool.isStartPartNew = false;
                }
                else
                {
                    DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;
                    // If keyTime holds a moment less than a day before today's midnight and
                    // keyIndex is below 2, the method returns and nothing loads. If it is a day or
                    // more old, both keys are reset and loading continues; an empty keyTime also
                    // continues.
                    if (PlayerPrefs.GetString(keyTime, "") != "")
                    {
                        // Convert.ToDateTime parses with the current culture and throws
                        // FormatException on text it cannot parse.
                        DateTime datetime = Convert.ToDateTime(PlayerPrefs.GetString(keyTime, ""));
                        TimeSpan elapsedTime = (System.DateTime.Now.Date - datetime);

                        if (elapsedTime.Days < 1)//less than 1 day
                        {
                            if (PlayerPrefs.GetInt(keyIndex, 0) < 2)
                            {
                                return;
                            }
                        }
                        else //more than 1 day
                        {
                            PlayerPrefs.SetString(keyTime, "");
                            PlayerPrefs.SetInt(keyIndex, 0);
                        }
                    }
                }
            }

            CheckMicroPermission();
        }

        /// <summary>
        /// The next trial part counts as completed if the profile's class data for the current
        /// level has any point entry for its ID (even 0), or if dicTotalPart has its ID as a key.
        /// </summary>
        private bool IsCompletedPart()
        {
            if (APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfosClass.ContainsKey(DataManager.Instance
                        .getIdLevel().ToString()))
                {
                    if (APIRequest.instance.profileUser.data.levelInfosClass[DataManager.Instance.getIdLevel()
                            .ToString()].partPoints.ContainsKey(nextTrialPartModel.partID.ToString()))
                    {
                        return true;
                    }
                }
            }

            if (DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(nextTrialPartModel.partID.ToString()))
            {
                return true;
            }

            return false;
        }

        void CheckMicroPermission()
        {
            // Restores full volume and stops all sounds before the request.
            AudioListener.volume = 1f;
            SoundManager.instance.StopFxAndMusic();
            // When the next part's code equals the stored current code, the load is flagged as a
            // reload.
            if (nextTrialPartModel.partCode == DataManager.Instance.jalnenixKeyString.part_Code)
                AuditLoadGamePart.reloadOrLearnAgain = true;
            // Forget() starts the request without awaiting it, so this method returns before the
            // game list arrives.
            CallApiListGame(nextTrialPartModel.partID).Forget();
        }

        public async UniTaskVoid CallApiListGame(int idPart, float waitForSecs = 0f)
        {
            // Only a positive delay waits; the default of 0 calls the API at once.
            if (waitForSecs > 0)
            {
                await UniTask.Delay(TimeSpan.FromSeconds(waitForSecs));
            }
            
            SoundManager.instance.PlayFxSound("roadmap_onclick");
            if (await APIRequest.instance.DoRequestDataListGame(idPart))
            {
                // Part state is written only after the game list request succeeds, so a failure
                // leaves the previous part's data in place.
                DataManager.Instance.jalnenixKeyInt.idPart = idPart;
                DataManager.Instance.jalnenixKeyString.part_Code = nextTrialPartModel.partCode;
                DataManager.Instance.jalnenixKeyBool.isClickPart = true;
                DataManager.Instance.jalnenixKeyBool.isBackPart = false;
                // FindIndex returns -1 when idPart is not in the trial list, and that -1 is stored
                // as indexPart.
                int indexFindPart = TrialPartID.trialPartIDs.FindIndex(a => a.partID == idPart);
                DataManager.Instance.jalnenixKeyInt.indexPart = indexFindPart;
                LoadGame();
            }
            else
            {
                // The dialog is parented beside the trial panel, and its close callback calls
                // Application.Quit.
                PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),LeanLocalization.GetTranslationText("message/unknownError"),
                LeanLocalization.GetTranslationText("common/close"), "", "",
                PopupManager.DialogType.OkDialog,_panelNextTrialPart.transform.parent,()=>
                {
                    Application.Quit();
                });
            }
        }

        private void LoadGame()
        {
            DEFINE.LoadScene(DEFINE.SCENE_GAME);
        }
        
        #endregion
        
        #region event_l1_new

        private void UpdateFreeUserMathNew()
        {
            // Runs only when CanUpdateFreeUserMathNew allows it and the math lesson code is
            // exactly "L1U01B01".
            if (RemindLessonsForFreeUser.CanUpdateFreeUserMathNew() && "L1U01B01".Equals(DataManager.Instance.jalnenixMathConfig.lessonCodeMath))
            {
                int partid = DataManager.Instance.getIdPart();
                
                if (partid > 0 && TrialPartsMath.trialPartsMathInfo.Any(x => x.partID == partid))
                {
                    int totalTrialPart = TrialPartsMath.trialPartsMathInfo.Count;
                    int currentTrialIndex = 0;
                    currentTrialIndex = TrialPartsMath.trialPartsMathInfo.FindIndex(a => a.partID == partid);
                
                    // Fires only for the last entry of the math trial list; with 4 entries, only
                    // the part at index 3 triggers the update.
                    if (currentTrialIndex >= 0 && currentTrialIndex == (totalTrialPart - 1))
                    {
                        APIRequest.instance.UpdateFlowMathBusiness().Forget();
                    }
                }
            }
        }        
        
        /// <summary>
        /// Unlike the class check, this reads levelInfosMath, uses DataManager's part ID and rounds
        /// first: a stored 0.4 rounds to 0 and counts as new, while 0.6 rounds to 1 and does not.
        /// </summary>
        private bool CheckIsNewPartPointMathFromProfile()
        {
            float storedPoint = -1f;

            if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null &&
                APIRequest.instance.profileUser.data.levelInfosMath != null &&
                APIRequest.instance.profileUser.data.levelInfosMath.Count > 0)
            {
                string leveID = DataManager.Instance.getIdLevel().ToString();
                
                if (APIRequest.instance.profileUser.data.levelInfosMath.ContainsKey(leveID))
                {
                    string partID = DataManager.Instance.getIdPart().ToString();

                    if (APIRequest.instance.profileUser.data.levelInfosMath[leveID].partPoints.ContainsKey(partID))
                    {
                        storedPoint = Mathf.RoundToInt(APIRequest.instance.profileUser.data.levelInfosMath[leveID].partPoints[partID]);
                    }
                }

            }

            if (storedPoint > 0)
            {
                return false;
            }

            return true;
        }

        private string GetCurrentFlow()
        {
            // Null-conditional access returns null when any link is missing, and that null is then
            // logged as Flow.
            return APIRequest.instance?.profileUser?.gender_class_info?.flow;
        }
        
        private void CheckL1NewEvent()
        {
            // Both events are sent only for profiles flagged is_new_class_version_over_2025 whose
            // current home lesson passes DEFINE.isL1; the swap event goes first.
            if (APIRequest.instance.profileUser.is_new_class_version_over_2025 && DEFINE.isL1(DataManager.Instance._homeLessonCurrent._id))
            {
                SwapPartLogEvent();
                KeepUserLogEvent();
            }
        }
        
        private void KeepUserLogEvent()
        {
            if (L1New.isOnKeepUserSession)
            {
                L1NewKeepUserFinish();
            }
        }

        private void SwapPartLogEvent()
        {
            if (IsSwapCurrentPart())
            {
                // isOnSwapSession decides between the "Now" and "Later" event names, so it must be
                // read before UpPointToServer clears it.
                if (L1New.isOnSwapSession)
                {
                    L1NewPartFinish("Cyroto_SwapPart_Finish_Now");
                }
                else
                {
                    L1NewPartFinish("Cyroto_SwapPart_Finish_Later");
                }
            }
        }

        private bool IsSwapCurrentPart()
        {
            string swapPartList = PlayerPrefs.GetString(L1New.KEY_SWAP_PART_L1NEW, "");
            string currentPartId = mCurrentPartID.ToString();
            // This is a substring test on the stored text, so part ID 12 also matches a list
            // containing 112.
            if (swapPartList.Contains(currentPartId))
            {
                return true;
            }

            return false;
        }

        private void L1NewPartFinish(string eventName = "Cyroto_SwapPart_Finish_Later")
        {
            Dictionary<string, string> logEvent = new Dictionary<string, string>();
            logEvent.Add("PartId", mCurrentPartID.ToString());
            // swapOrSkip falls back to an empty string when the PlayerPrefs key is unset.
            logEvent.Add("swapOrSkip", PlayerPrefs.GetString(L1New.KEY_SWAP_TYPE_L1NEW, ""));
            logEvent.Add("Flow", GetCurrentFlow());
            logEvent.Add("trigger_event", eventName);
            DataManager.Instance.SendLogToServer(logEvent);
        }
        
        private void L1NewKeepUserFinish()
        {
            // Sends only the part ID and a fixed trigger name, with no flow or swap data.
            Dictionary<string, string> logEvent = new Dictionary<string, string>();
            logEvent.Add("PartId", mCurrentPartID.ToString());
            logEvent.Add("trigger_event", "Cyroto_Listpart_Keepuser_Finish");
            DataManager.Instance.SendLogToServer(logEvent);
        }
        
        #endregion
    }
}
