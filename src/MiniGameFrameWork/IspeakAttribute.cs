/*
 * Runs a spoken-answer round. Start launches StartSpeechSesion on the "MiniGame" object, which
 * shows the panel, plays a prompt, records for seven seconds and then times out. Scores arrive
 * either from the overridden API handler or from the local handler (OnReceiveResult, or Timeout
 * reading its temporary score), and both set mScore and start CalulateResult. CalulateResult plays
 * feedback and stars, allows one retry after a score under 30, and finally hides the UI and calls
 * the FinishCallback. A remote-config flag read at Start chooses which scoring path the round
 * uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using StoryGame;
using UnityEngine;
using UnityEngine.UI;
using VoiceKids;
using Random = UnityEngine.Random;
using System.Text.RegularExpressions;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class IspeakAttribute : VoiceKidsAttribute
    {
        public AudioClip mISpeakVoice;
        public AudioClip mRepeatVoice;
        public AudioClip mGoodJobAudio;
        public AudioClip mExellenAudio;
        public List<AudioClip> mListConfestiAudio;

        public string mIspeakText;
        public FinishCallback mFinishCallback;
        public GameObject mIspeakPanel;

        private Coroutine mSpeechSesion;
        private LorrorixSmartTeacherCtrl mIspeakHandler;
        /// <summary>
        /// The API flag starts true and is overwritten from remote config on every Start.
        /// </summary>
        private bool mIsTimeout = false, isUsingVoiceKidsAPI = true;
        /// <summary>
        /// The pass mark is 30, both in CalulateResult and in GameAction.OnFinish; the API path
        /// stores total_score times 100, rounded.
        /// </summary>
        private int mScore = 0;
        /// <summary>
        /// CalulateResult allows one retry, so a round has at most two attempts.
        /// </summary>
        private int mNumOfRetry;
        /// <summary>
        /// Guards CalulateResult so a result is handled once per attempt; StartSpeechSesion clears
        /// it at the start of each attempt.
        /// </summary>
        private bool mSessionFininhed;
        
        public delegate void FinishCallback();
        
        public GameObject ParticleStarPrefab;

        public GameObject mStartPlaceHolder;
        private GameObject _pointStarObj;

        public void Start(FinishCallback cb)
        {
            mIsTimeout = false;
            mScore = 0;
            mFinishCallback = cb;
            mNumOfRetry = 0;
            // The coroutine runs up to its first wait before InitVoiceKids executes. The API flag
            // is only read after that wait, so this order still works.
            mSpeechSesion = GameObject.Find("MiniGame").GetComponent<MonoBehaviour>().StartCoroutine(StartSpeechSesion());

            InitVoiceKids();
        }

        private void InitVoiceKids()
        {
            isUsingVoiceKidsAPI = VoiceKidsDataHelper.GetConfigIspeakRemoteConfig();
            Debug.Log($"UsingVoiceKidsAPI: {isUsingVoiceKidsAPI}");
            if (isUsingVoiceKidsAPI)
            {
                EduMiniGame eduMiniGame = GameObject.Find("MiniGame").GetComponent<EduMiniGame>();
                InitDataVoiceKid(mRecordBtn, mIspeakText, eduMiniGame == null ? -1 : eduMiniGame.GetGameID());
            }
        }
        /// <summary>
        /// Builds a comma-terminated word list from the spoken text and passes it to the APIRequest
        /// coroutine. For example, "Hello, world!" becomes "hello,world,".
        /// </summary>
        private void RequestListHomonym()
        {
            string convertedString = "";
            string[] words = RemoveSpecChars(mIspeakText).Split(' ');
            foreach (string word in words)
            {
                convertedString += word + ",";
            }
            GameObject.Find("MiniGame").GetComponent<MonoBehaviour>().StartCoroutine(APIRequest.instance.ApiGetTuDongAm(convertedString));
        }
        
        /// <summary>
        /// Removes the characters / . , ? !, then trims and lowercases. Repeated inner spaces
        /// remain and become empty words after Split.
        /// </summary>
        private string RemoveSpecChars(string inputString)
        {
            Regex pattern = new Regex("[/.,?!]");
            return pattern.Replace(inputString, string.Empty).Trim().ToLower();
        }
        
        /// <summary>
        /// Only the first attempt requests the word list, pops the panel in from 0.3 scale over 0.4
        /// s and waits 0.7 s; retries go straight to the repeat prompt.
        /// </summary>
        public IEnumerator StartSpeechSesion()
        {
            if (mNumOfRetry == 0)
            {
                RequestListHomonym();
                mIspeakPanel.GetComponent<RectTransform>().localScale = new Vector3(0.3f, 0.3f, 1.0f);
                mIspeakPanel.gameObject.SetActive(true);
                mIspeakPanel.GetComponent<RectTransform>().DOScale(1.0f, 0.4f).SetEase(Ease.InBack);
                yield return new WaitForSeconds(0.7f);
            }

            mSessionFininhed = false;

            AudioSource audioSource = GameObject.Find("MiniGame").GetComponent<EduMiniGame>()
                .transform.Find("SoundPlayer").GetComponent<AudioSource>();
            if (mNumOfRetry == 0)
            {
                audioSource.PlayOneShot(mISpeakVoice);
                float realtimeSec = mISpeakVoice.length;
                // Recording starts only after the prompt clip has finished, plus one second.
                yield return new WaitForSeconds(realtimeSec + 1.0f);
            }
            else
            {
                audioSource.PlayOneShot(mRepeatVoice);
                float realtimeSec = mRepeatVoice.length;
                yield return new WaitForSeconds(realtimeSec + 1.0f);
                // Sets the panel's first child back to white after the retry prompt, undoing the
                // red set by CalulateResult on failure.
                mIspeakPanel.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            }
            
            // Removes the star effect left over from the previous attempt.
            if (_pointStarObj != null)
            {
                GameObject.Destroy(_pointStarObj);
                _pointStarObj = null;
            }
            
            if (isUsingVoiceKidsAPI)
            {
                StartRecording(7);
            }
            else
            {
                mIspeakHandler = GameObject.Find("MiniGame").GetComponent<EduMiniGame>().mIspeakHandler;
                mIspeakHandler.RegisterReceiveResult(OnReceiveResult);
                mIspeakHandler.SetCorrectString(mIspeakText);
                mIspeakHandler.StarListion();
            }
            
            mRecordBtn.gameObject.SetActive(true);
            mRecordBtn.PlayRecording();
            

            // Seven-second recording window. If CalulateResult has not stopped this coroutine by
            // then, Timeout runs and any recording still going is stopped.
            yield return new WaitForSeconds(7.0f);
            Timeout();
            if (IsRecording)
            {
                OnBtnStopRecordCick();
            }
        }


        public void OnReceiveResult(int totalScore, Dictionary<string, int> mListWordScore)
        {
            this.mScore = totalScore;

            GameObject.Find("MiniGame").GetComponent<MonoBehaviour>().StartCoroutine(CalulateResult());
        }

        /// <summary>
        /// Scales total_score by 100 and rounds it, so 0.456 becomes 46; a null result counts as 0
        /// and so fails. Finds the host with FindObjectOfType and does nothing when no EduMiniGame
        /// exists.
        /// </summary>
        protected override void HandlerScoreVoidKidsAPI(VoiceKidsAPIData voiceKidsAPIData)
        {
            base.HandlerScoreVoidKidsAPI(voiceKidsAPIData);
            if (voiceKidsAPIData != null)
            {
                var score = voiceKidsAPIData.total_score * 100f;
                mScore = (int)Math.Round(score, 0);
            }
            else
                mScore = 0;

            UnityEngine.Object.FindObjectOfType<EduMiniGame>()?.StartCoroutine(CalulateResult());
        }

        /// <summary>
        /// Evaluates mScore once per attempt. A score of 30 or more passes: 30–50 gives one star
        /// with the good-job clip, 51–80 two stars, and above 80 three stars with the excellent
        /// clip, then after 3.5 s the UI hides and the callback fires. Below 30 shows zero stars
        /// and turns the panel red, then either restarts the session after 1.5 s on the first
        /// failure or finishes after 3.5 s.
        /// </summary>
        public IEnumerator CalulateResult()
        {
            GameObject minigameObj = GameObject.Find("MiniGame");
            EduMiniGame mEduMinigame = minigameObj.GetComponent<EduMiniGame>();
            MonoBehaviour mono = minigameObj.GetComponent<MonoBehaviour>();
            if (!mSessionFininhed)
            {
                // Stops the running session so its timeout cannot fire after a result has been
                // handled.
                if (mSpeechSesion != null)
                {
                    mono.StopCoroutine(mSpeechSesion);
                }

                if (mScore >= 30)
                {
                    mSessionFininhed = true;
                    AudioSource audioSource = mEduMinigame
                        .transform.Find("SoundPlayer").GetComponent<AudioSource>();

                    mRecordBtn.StopRecording();

                    if (mScore <= 50)
                    {
                        audioSource.PlayOneShot(mGoodJobAudio);
                        ShowStarEffect(1);
                    }
                    else if (mScore <= 80)
                    {
                        audioSource.PlayOneShot(mGoodJobAudio);
                        ShowStarEffect(2);
                    }
                    else
                    {
                        audioSource.PlayOneShot(mExellenAudio);
                        ShowStarEffect(3);
                    }

                    yield return new WaitForSeconds(3.5f);

                    
                    HideAllObject();
                    mFinishCallback();
                }
                else
                {
                    mRecordBtn.StopRecording();
                    ShowStarEffect(0);
                    mSessionFininhed = true;
                    if (mNumOfRetry < 1)
                    {
                        mNumOfRetry++;
                        
                        mIspeakPanel.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                        
                        yield return new WaitForSeconds(1.5f);

                        mSpeechSesion = mono.StartCoroutine(StartSpeechSesion());
                    }
                    else
                    {
                        mIspeakPanel.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                        yield return new WaitForSeconds(3.5f);

                        HideAllObject();
                        mFinishCallback();
                    }
                }
            }
        }

        /// <summary>
        /// Sends the score to analytics only on the API path, then removes the stars and hides the
        /// record button and panel.
        /// </summary>
        private void HideAllObject()
        {
            if (isUsingVoiceKidsAPI)
            {
                UsingFirebaseAnalytic.instance.Real_2023ISpeak_Point_Start(mScore);
            }
            if (_pointStarObj != null)
            {
                GameObject.Destroy(_pointStarObj);
                _pointStarObj = null;
            }

            mRecordBtn.gameObject.SetActive(false);

            mIspeakPanel.gameObject.SetActive(false);
        }

        public int GetScore()
        {
            return mScore;
        }

        /// <summary>
        /// On the API path this only sets the flag. The local path stops listening and recording,
        /// takes GetTemScore's value and evaluates it.
        /// </summary>
        public void Timeout()
        {
            mIsTimeout = true;
            if (!isUsingVoiceKidsAPI)
            {
                mIspeakHandler.StopListion();
                mRecordBtn.StopRecording();
                mScore = mIspeakHandler.GetTemScore();
                GameObject.Find("MiniGame").GetComponent<MonoBehaviour>().StartCoroutine(CalulateResult());
            }
        }

        /// <summary>
        /// Writes the star count onto the prefab's starFxController before instantiating it under
        /// mStartPlaceHolder. The instance is kept so the next attempt or HideAllObject can destroy
        /// it.
        /// </summary>
        public void ShowStarEffect(int numOfStar)
        {
            ParticleStarPrefab.GetComponent<starFxController>().ea = numOfStar;
            _pointStarObj = GameObject.Instantiate(ParticleStarPrefab, mStartPlaceHolder.transform);
            
        }
    }
}
