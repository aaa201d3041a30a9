/*
 * Runs a page-turning picture story. It loads each page's image, narration audio, text and focus
 * configuration either from an assigned asset bundle (Init and LoadData) or from a folder on disk
 * (LoadTestData), then builds one page object per slot and turns pages on swipes or when a page
 * reports it is done. Pages report scores, which are passed at once to registered handlers and
 * averaged into a final score when the story ends, after which end-game callbacks fire. The
 * parallel page lists, the current page index and the transition flag are shared by every step.
 * AssignBundle has to run before Start, because Start calls Init, which reads the bundle and then
 * unloads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;

namespace StoryGame
{
    public class StoryCtrl : IGame
    {
        private bool isCheckTime = true; //Check thoi gian choi chi tinh the choi co


        /// <summary>
        /// Index of the page on the back (left) side of the spread; the page at index + 1 is the
        /// front page being read. Only these two page objects stay active.
        /// </summary>
        private int mCurrentPageIndex;
        
        /// <summary>
        /// The sprite, text, audio and focus lists are parallel, indexed by page slot. The text,
        /// audio and focus lists get a placeholder at slot 0, and the sprite list gets a null at
        /// the end instead. So slot t pairs the image of config page t with the text, audio and
        /// focus of config page t - 1. Example: with 3 config pages, each list holds 4 entries.
        /// </summary>
        private List<StoryPageCtrl> mListPage = new List<StoryPageCtrl>();
        public List<Sprite> mListPageSprite = new List<Sprite>();
        public List<string> mListPageTxt = new List<string>();
        public List<AudioClip> mListPageAudio = new List<AudioClip>();
        public List<string> mListPageFocusConfig = new List<string>();

        public GameObject mListPagesObj, mPagePref, mEndPage;
        private Sprite mEndPageImage;

        public AudioSource mAudioPlayer;
        public LorrorixSmartTeacherCtrl mSmartTeacher;

        private StoryStructure mConfig;
        public bool mIsRequireReading = false;
        public delegate void GameEndCallback(int gameID);
        private List<GameEndCallback> mListEndGameCallback = new List<GameEndCallback>();
        public delegate void UpPointHanler(int gameId, int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut);
        private List<UpPointHanler> mListUpPointHandler = new List<UpPointHanler>();
        public delegate void UpFinalPointHanler(int gameId, int score, int time, string typeGame, string rateTimeOut);
        private List<UpFinalPointHanler> mListUpFinalPointHandler = new List<UpFinalPointHanler>();

        private AssetBundle mBundleData;
        /// <summary>
        /// Latest score per page index. A page that reports twice replaces its earlier score, so it
        /// counts only once in the final average.
        /// </summary>
        private Dictionary<int, int> mListTurnScore = new Dictionary<int, int>();
        private int mGameId;
        private int mTotalScore;
        /// <summary>
        /// Seconds played, accumulated in Update while isCheckTime is true.
        /// </summary>
        float timePlay;
        private StatusManagerWhilePlayingGame gameManager;
        public CustomSpeechRecognizer customSpeechRecognizer;

        public override void TestFunction(int id)
        {
           
            
        }

        void OnDestroy()
        {
            mListPageSprite = null;
            mListPageAudio = null;
            mListPage = null;
            mEndPageImage = null;
            mPagePref = null;
            mEndPage = null;
            mListPagesObj = null;
            mBundleData = null;
        }

        public  void RegisterEndgame(GameEndCallback cb)
        {
            // Callbacks are kept in registration order. A callback registered twice is called
            // twice.
            mListEndGameCallback.Add(cb);
        }

        public void SetGameID(int id)
        {
            mGameId = id;
        }

        public int GetGameID()
        {
            return mGameId;
        }

        public void RegisterUpPointHandler(UpPointHanler h)
        {
            mListUpPointHandler.Add(h);
        }

        public void DeliverPoint(int turn, string turnContext, int score, int time, string typeGame, string rateTimeOut)
        {
            foreach (UpPointHanler h in mListUpPointHandler)
            {
                // Each score is forwarded right away, in registration order, and tagged with this
                // game's id.
                h(mGameId, turn, turnContext, score, time, typeGame, rateTimeOut);
            }
        }

        public void RegisterUpFinalPointHandler(UpFinalPointHanler h)
        {
            mListUpFinalPointHandler.Add(h);
        }

        private void DeliverFinalPoint(int score, int time, string typeGame, string rateTimeOut)
        {
            foreach (UpFinalPointHanler h in mListUpFinalPointHandler)
            {
                h(mGameId, score, time, typeGame, rateTimeOut);
            }
        }

        public void AssignBundle(AssetBundle b)
        {
            mBundleData = b;
        }

        private void ReleaseBundle()
        {
            if(mBundleData != null)
            {
                // Passing false unloads the bundle but keeps assets already loaded from it, so the
                // pages built from them stay valid. Nulling the reference makes a second call do
                // nothing.
                mBundleData.Unload(false);
                mBundleData = null;
            }
        }

        public void LoadTestData(string dataFolder)
        {   
            // The config is read synchronously before the coroutine starts, because the coroutine
            // reads the page count from it.
            string configTxt = File.ReadAllText(dataFolder + "/StoryGameConfig.json");
            mConfig = JsonConvert.DeserializeObject<StoryStructure>(configTxt);

            StartCoroutine(LoadDataFormDisc(dataFolder));
        }

        IEnumerator LoadDataFormDisc(string dataFolder)
        {
            int totalPage = mConfig.mListPage.Count;

            AudioClip audioClip = null;
            // Adds the slot 0 placeholders so that text, audio and focus stay one slot behind the
            // sprites, matching the layout built by LoadData.
            mListPageAudio.Add(audioClip);
            mListPageTxt.Add("Empty");
            mListPageFocusConfig.Add("Empty");

            for (int t = 0; t < totalPage; t++)
            {
                using (var www = new WWW(dataFolder + "//" + mConfig.mListPage[t].BackPageImagePath))
                {
                    yield return www;
                    Texture2D tex = www.texture;
                    Sprite spriteFront = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one/2);
                    mListPageSprite.Add(spriteFront);
                }

                using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(dataFolder + "//" + mConfig.mListPage[t].FrontPageAudioPath, AudioType.MPEG))
                {
                    yield return uwr.SendWebRequest();

                    if (uwr.isNetworkError || uwr.isHttpError)
                    {
                        Debug.LogError(uwr.error);
                        Debug.Log("error URL:");
                        // A failed audio request still adds a null entry, which keeps the audio
                        // list aligned with the other lists.
                        mListPageAudio.Add(null);
                    }
                    else
                    {
                        // The downloaded bytes are decoded as MP3 data rather than taken from the
                        // request's own clip.
                        audioClip = NAudioPlayer.FromMp3Data(uwr.downloadHandler.data);
                        uwr.Dispose();
                        mListPageAudio.Add(audioClip);
                    }
                }

                mListPageTxt.Add(mConfig.mListPage[t].FrontPageText);

                string focusConfigStrign = File.ReadAllText(dataFolder + "//" + mConfig.mListPage[t].FocusConfigPath);
                mListPageFocusConfig.Add(focusConfigStrign);
            }

            // Trailing null sprite for the last slot, so the sprite list ends with the same count
            // as the text list.
            mListPageSprite.Add(null);            

            using (var www = new WWW(dataFolder + "//" + mConfig.EndpageImage))
            {
                yield return www;
                Texture2D tex = www.texture;
                mEndPageImage = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2); 
            }

            // Pages are built only after every asset has been loaded, because InitListPages reads
            // all four lists by index.
            InitListPages();

            mSmartTeacher.SetSpeechPlugin(customSpeechRecognizer);

            ReleaseBundle();
        }
        
        /// <summary>
        /// Reads the config and all page assets from mBundleData, so a bundle must already be
        /// assigned. The jsonData argument is not read here.
        /// </summary>
        public void Init(string jsonData)
        {
            string configTxt = mBundleData.LoadAsset<TextAsset>("StoryGameConfig.json").text;
            mConfig = JsonConvert.DeserializeObject<StoryStructure>(configTxt);

            LoadData();

            InitListPages();

            mSmartTeacher.SetSpeechPlugin(customSpeechRecognizer);

            // The bundle is released only after LoadData and InitListPages have taken every asset
            // they need.
            ReleaseBundle();
            MaterialUpdater materialUpdater = new MaterialUpdater();

            StartCoroutine(materialUpdater.UpdateDeprecatedTextMesh());
            StartCoroutine(materialUpdater.UpdateDeprecatedMaterials());
            
        }
		public void OnPauseGame(){
			// Unity's implicit bool check skips the call when the audio source is missing or
			// destroyed.
			if(mAudioPlayer){
				mAudioPlayer.Pause();
			}
		}
		
		public void OnResumeGame(){
			if(mAudioPlayer){
				mAudioPlayer.UnPause();
			}
		}
        private void LoadData()
        {
            int totalPage = mConfig.mListPage.Count;

            AudioClip audioClip = null;
            mListPageAudio.Add(audioClip);
            mListPageTxt.Add("Empty");
            mListPageFocusConfig.Add("Empty");

            for (int t = 0; t < totalPage; t++)
            {

                //Init sprite image
                Sprite spriteFront = mBundleData.LoadAsset<Sprite>(mConfig.mListPage[t].BackPageImagePath);
                mListPageSprite.Add(spriteFront);

                //Init audio clip
                audioClip = mBundleData.LoadAsset<AudioClip>(mConfig.mListPage[t].FrontPageAudioPath);
                mListPageAudio.Add(audioClip);

                //init text
                mListPageTxt.Add(mConfig.mListPage[t].FrontPageText);

                //Init focus configure
                TextAsset focusAsset = mBundleData.LoadAsset<TextAsset>(mConfig.mListPage[t].FocusConfigPath);
                mListPageFocusConfig.Add(focusAsset.text);
            }

            mListPageSprite.Add(null);
            mEndPageImage = mBundleData.LoadAsset<Sprite>(mConfig.EndpageImage);

            // The text list is complete at this point, so every page's words are available to
            // collect.
            if(mIsRequireReading){
                RequestListHomonym();
            }
        }
        
        private void RequestListHomonym(){
            string allText = "";
            // Builds one comma-separated word string with a trailing comma. Example: "Hello,
            // world!" becomes "hello world" and then "hello,world,". Double spaces produce empty
            // entries such as ",,".
            for(int i = 0; i < mListPageTxt.Count; i++){
                if(i > 1){ //Bo 2 trang dau vi trang 0 la tra trang, trang 1 tra la cover
                    string[] arrTextInPage = RemoveSpecChars(mListPageTxt[i]).Split(' ');
                    for(int j = 0; j < arrTextInPage.Length; j++){
                        allText += arrTextInPage[j]+",";
                    }
                }
            }
            Debug.Log("list dap annnn: "+allText);
            StartCoroutine(APIRequest.instance.ApiGetTuDongAm(allText));
        }

        private string RemoveSpecChars(string inputString)
        {
            // Removes only slash, period, comma, question mark and exclamation mark, then trims
            // and lowercases. Example: "Run, Tom!" gives "run tom".
            Regex rgx = new Regex("[/.,?!]");
            return rgx.Replace(inputString, string.Empty).Trim().ToLower();
        }
        
        public void Start()
        {
            // The status manager is looked up on parent objects. When none is found, the pause
            // button is left untouched.
            gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
            Init("null");
            if (gameManager)
            {
                gameManager.buttonPause.GetComponent<Image>().color = Color.gray;
            }
            isCheckTime = true;
        }

        void InitListPages()
        {
            mCurrentPageIndex = 0;
            // One page object per sprite slot. The sprite list's count equals the text list's
            // count, so every index used below is valid.
            int numPage = mListPageSprite.Count;

            for (int t = 0; t < numPage; t++)
            {
                GameObject pageGo = Instantiate(mPagePref, mListPagesObj.transform);
                StoryPageCtrl page = pageGo.GetComponent<StoryPageCtrl>();
                if (page)
                {
                    page.AssigneAudioPlayer(mAudioPlayer);
                    page.Init(mListPageTxt[t], mListPageAudio[t], mListPageSprite[t], mListPageFocusConfig[t]);
                    page.mPageId = t;
                    mListPage.Add(page);

                    // Page 0 starts face-back as the left side of the first spread. Every other
                    // page starts face-front, and page 1 is marked as the cover and shows the
                    // story name and author.
                    if (t == mCurrentPageIndex)
                        page.SetStage(ePageStage.ePage_back);
                    else
                    {
                        page.SetStage(ePageStage.ePage_front);
                        if (t == 1)
                        {
                            page.SetCoverPage(true);
                            if (t == 1)
                            {
                                page.SetCoverInfor(mConfig.StoryName, mConfig.Author);
                            }
                        }
                    }

                    // Each page reports transition ends, completion and scores back into this
                    // controller.
                    page.RegisterTrasnCB(new StoryPageCtrl.OnPageTransitionDone(OnPageTransitionDone));
                    page.RegisterPageDoneCB(new StoryPageCtrl.OnPageDone(OnPageDone));
                    page.RegisterPageScoreCB(new StoryPageCtrl.PageScoreCallback(OnRecievePageScore));

                    if (mIsRequireReading)
                    {
                        page.SetReadingRequired(true);
                    }
                    page.AssignTeacher(mSmartTeacher);
                }

                // Only the current back page and its front neighbour, indexes 0 and 1 at start,
                // stay active. The rest are enabled as pages turn.
                if ((t < mCurrentPageIndex) || (t >(mCurrentPageIndex + 1)))
                {
                    pageGo.SetActive(false);
                }

            }

            // Requires at least two pages, which LoadData and LoadDataFormDisc always produce
            // because of their placeholder entries.
            mListPage[mCurrentPageIndex + 1].SetStage(ePageStage.ePage_front);

            mEndPage.GetComponent<EndPageCtrl>().SetEndPage(mEndPageImage);

        }

        public void OnRecievePageScore(int pageIndex, int score, string text, int time, string typeGame, string rateTimeOut)
        {
            DeliverPoint(pageIndex, text, score, time, typeGame, rateTimeOut);
            mListTurnScore[pageIndex] = score;
        }

        public void OnPageDone(int pageIndex)
        {
            // The last slot finishing ends the story. Any earlier page triggers an attempt to turn
            // forward.
            if (pageIndex >= (mListPage.Count-1))
            {

                StartCoroutine(OnStoryDone());
                return;
            }
            NextPage();
        }

        IEnumerator OnStoryDone()
        {
            // The play timer stops before the end page shows, so the 5.8 second wait below is not
            // counted.
            isCheckTime = false; //Dung tinh thoi gian choi game -> game da xong
            mEndPage.SetActive(true);
            mEndPage.GetComponent<EndPageCtrl>().OnEnter();

            yield return new WaitForSeconds(5.8f);

            int total = 0;

            foreach (KeyValuePair<int, int> entry in mListTurnScore)
            {
                total += entry.Value;
            }

            if (mListTurnScore.Count > 0)
            {
                // Integer average of the recorded page scores. Example: 80, 90 and 75 give 245 / 3
                // = 81.
                int finalPoint = total / mListTurnScore.Count;
                DeliverFinalPoint(finalPoint, Mathf.RoundToInt(timePlay), "Story", null);
            }
            else
            {
                DeliverFinalPoint(0, Mathf.RoundToInt(timePlay), "Story", null);
            }
            // End-game callbacks run only after the final score has been delivered.
            foreach (GameEndCallback cb in mListEndGameCallback)
            {
                cb(mGameId);
            }
        }

        public void NextPage()
        {
            // No turn happens once the front page is the last slot, or while a flip is still
            // running. Example: with 5 pages the index can rise no further than 3.
            if ((mCurrentPageIndex >= (mListPage.Count - 2)) || mIsPageTransitioning)
                return;

            // The front page must report its study as done before it can be turned.
            if(!mListPage[mCurrentPageIndex + 1].IsStudyDone())
            {
                return;
            }

            mIsPageTransitioning = true;

            mListPage[mCurrentPageIndex + 1].CancleAllTask();
            mListPage[mCurrentPageIndex + 1].TransitionPage(ePageTransition.ePage_Next);
            
            mCurrentPageIndex++;
            // After the increment, index + 1 is the newly revealed front page, so it is enabled
            // before its flip ends.
            mListPage[mCurrentPageIndex + 1].gameObject.SetActive(true);

            mListPage[mCurrentPageIndex + 1].TurnOffManualStartpage();

            // Stops any pending auto-advance and any page playback that was started for the spread
            // being left. The invoke name must match CheckAutoNextPage exactly.
            CancelInvoke("CheckAutoNextPage");
            if (mPlayPageFunc != null)
            {
                StopCoroutine(mPlayPageFunc);
                mPlayPageFunc = null;
            }
        }

        public void BackPage()
        {
            // Turning back is allowed only when the index is at least 2, so the first spread and
            // the cover cannot be reached again. It is also refused while a flip runs or once the
            // last spread is showing.
            if ((mCurrentPageIndex < 2)|| mIsPageTransitioning)
                return;
            if (mCurrentPageIndex >= (mListPage.Count - 2))
                return;
            mIsPageTransitioning = true;

            mListPage[mCurrentPageIndex + 1].CancleAllTask();
            mListPage[mCurrentPageIndex].TransitionPage(ePageTransition.ePage_Previous);


            // The previous page is enabled before the index drops, so it is visible while the
            // current back page flips over.
            mListPage[mCurrentPageIndex - 1].gameObject.SetActive(true);

            mCurrentPageIndex--;

            CancelInvoke("CheckAutoNextPage");
            if (mPlayPageFunc != null)
            {
                StopCoroutine(mPlayPageFunc);
                mPlayPageFunc = null;
            }

        }

        Vector2 mTouchDownPos = Vector2.zero;

        // Update is called once per frame
        public void Update()
        {
            // Press and release positions form a swipe. A horizontal drag of more than 200 pixels
            // turns back when moving right and forward when moving left.
            if (Input.GetMouseButtonDown(0))
            {
                mTouchDownPos = Input.mousePosition;
            }
            if (Input.GetMouseButtonUp(0))
            {
                Vector2 dis = (Vector2)Input.mousePosition - mTouchDownPos;
                if (Mathf.Abs(dis.x) > 200)
                {
                    if (dis.x > 0)
                    {
                        BackPage();
                    }
                    else
                    {
                        NextPage();
                    }
                }
            }
            if (isCheckTime)
            {
                timePlay += Time.deltaTime;
            }
        }

        /// <summary>
        /// pageIndex is the page that flipped. After a backward flip, the page that was in front of
        /// it is hidden and auto-advance is scheduled using the current front page's delay.
        /// </summary>
        public void OnPageTransitionDone(int pageIndex, ePageTransition trans)
        {
            if (trans == ePageTransition.ePage_Previous)
            {
                mListPage[pageIndex + 1].gameObject.SetActive(false);
                Invoke("CheckAutoNextPage", mListPage[mCurrentPageIndex].mTimeToNext);
            }
            else
            {
                // After a forward flip, pageIndex + 1 is the new front page and starts playing.
                // pageIndex - 1, the old back page, is hidden.
                mPlayPageFunc = PlayPage(pageIndex + 1);
                StartCoroutine(mPlayPageFunc);
                mListPage[pageIndex - 1].gameObject.SetActive(false);
            }

            // Clearing the flag here lets NextPage and BackPage accept input again only once the
            // flip has finished.
            mIsPageTransitioning = false;
        }

        private bool mIsPageTransitioning;

        private void CheckAutoNextPage()
        {
            // Runs through Invoke after a backward turn. It moves forward only if the front page
            // allows automatic advance.
            if (mListPage[mCurrentPageIndex+ 1].IsAllowAutoNext())
            {
                NextPage();
            }
        }

        /// <summary>
        /// Kept so NextPage and BackPage can stop playback of a spread that is being left.
        /// </summary>
        private IEnumerator mPlayPageFunc;
        public IEnumerator PlayPage(int pageIndex)
        {
            // Waits one second before narration starts. Cover pages are not played, and an index
            // past the last page is ignored.
            yield return new WaitForSeconds(1f);
            if (pageIndex < mListPage.Count)
            {
                StoryPageCtrl cur = mListPage[pageIndex];
                if(!cur.IsCoverPage())
                    cur.PlayPage();
            }
        }

    }

}
