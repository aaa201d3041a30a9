/*
 * Highlights the words of a story sentence in a TextMeshPro text in time with narration. Init
 * splits the sentence into words and gives each a start time, taken from a JSON list of times or,
 * when the timeline string is "Empty", set to 1 second for every word. After StartPlayAutoFocus,
 * Update advances a timer and highlights one word at a time as each start time is reached, then
 * clears the highlight 1.3 seconds after the last word. ClearFocus restores the plain sentence and
 * resets the timer so playback can begin again.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
namespace StoryGame
{
    /// <summary>
    /// JSON shape of the timeline: one start time in seconds per word, in word order.
    /// </summary>
    public class TextFocusData
    {
        public List<float> FocusTimeConfig { get; set; }
    }

    /// <summary>
    /// A word and the timer value at which its highlight starts.
    /// </summary>
    public class TextFocusAttribute
    {
        public string mWord;
        public float mPlayTime;
    }

    public class TextFocusCtrl : MonoBehaviour
    {
        public TextMeshProUGUI mTextObj;
        string mSentence;

        List<string> mListWords = new List<string>();
        List<TextFocusAttribute> mListAttribute = new List<TextFocusAttribute>();

        TextFocusData mFocusData;
        /// <summary>
        /// True while auto focus runs; StartPlayAutoFocus sets it, and ClearFocus or reaching the
        /// end clears it.
        /// </summary>
        bool mIsStated = false;
        float mTimer = 0;
        int mAutoFocusIndex = 0;


        ~TextFocusCtrl()
        {
        }
        public void Start()
        {
            mTextObj.text = mSentence;
        }

        /// <summary>
        /// Restores the unhighlighted sentence and resets playback, so StartPlayAutoFocus begins
        /// again at the first word.
        /// </summary>
        public void ClearFocus()
        {
            mTextObj.text = mSentence;
            //--Auto Focus Setting
            mIsStated = false;
            mTimer = 0;
            mAutoFocusIndex = 0;
        }

        /// <summary>
        /// Words are split on single spaces, and the JSON is parsed unless the timeline is exactly
        /// "Empty".
        /// </summary>
        public void Init(string text, string timelineData, float audioLengh)
        {
            mSentence = text;

            foreach (var w in mSentence.Split(' '))
            {
                mListWords.Add(w);
            }

            bool usingManual = true;

            if (timelineData.Equals("Empty"))
            {
                usingManual = false;
            }

            if (usingManual)
            {
                mFocusData = JsonConvert.DeserializeObject<TextFocusData>(timelineData);
            }

            int numOfCount = mListWords.Count;
            for (int i = 0; i < numOfCount; i++)
            {
                TextFocusAttribute att = new TextFocusAttribute();
                att.mWord = mListWords[i];
                if (usingManual)
                {
                    // Start times come from the parsed FocusTimeConfig. Words without an entry are
                    // spread evenly over 80% of the audio. For example, 5 words over 10 s start at
                    // 0, 1.6, 3.2, 4.8 and 6.4 s.
                    if (mFocusData != null && mFocusData.FocusTimeConfig != null && i < mFocusData.FocusTimeConfig.Count)
                    {
                        att.mPlayTime = mFocusData.FocusTimeConfig[i];
                    }
                    else
                    {
                        att.mPlayTime = (((float)i / (float)numOfCount) * audioLengh) * 0.8f;
                    }
                }
                else
                {
                    // Without a timeline every word starts at 1 second, and since Update advances
                    // at most one word per frame, they light up on consecutive frames.
                    att.mPlayTime = 1.0f;
                }

                mListAttribute.Add(att);
            }
            mTextObj.text = mSentence;
        }


        //---- Update Text Focus -----//
        public void SetFocus(List<bool> listFocus)
        {
            // Needs one flag per word; a length mismatch only logs a warning and leaves the text
            // unchanged.
            if (listFocus.Count == mListAttribute.Count)
            {
                string buildString = "";
                for (int i = 0, numOfCount = mListAttribute.Count; i < numOfCount; i++)
                {
                    if (listFocus[i] == false)
                    {
                        buildString = buildString + mListAttribute[i].mWord + " ";
                    }
                    else
                    {
                        // Words flagged true are wrapped in a TextMeshPro color tag, and every
                        // word gets a trailing space.
                        buildString = buildString + "<color=#13c6f8>" + mListAttribute[i].mWord + "</color> ";
                    }
                }
                mTextObj.text = buildString;
            }
            else
            {
                Debug.Log("WARNING!!!!  the data is not match");
            }
        }

        /// <summary>
        /// Rebuilds the sentence with only the word at the given index highlighted; the word is
        /// chosen by index, not by its text.
        /// </summary>
        public void SetFocusOnce(string text, int index, Color color)
        {
            int start = mSentence.IndexOf(text);

            //--------------------
            string buildString = "";
            for (int i = 0, numOfCount = mListAttribute.Count; i < numOfCount; i++)
            {
                if (i == index)
                {
                    buildString = buildString + "<color=#13c6f8>" + mListAttribute[i].mWord + "</color> ";
                }
                else
                {
                    buildString = buildString + mListAttribute[i].mWord + " ";
                }
            }
            mTextObj.text = buildString;
        }

        public void StartPlayAutoFocus()
        {
            mIsStated = true;
        }

        public void Update()
        {
            if (mIsStated)
            {
                mTimer += Time.deltaTime;

                // After the last word, stops and clears the highlight 1.3 seconds later through
                // Invoke.
                if (mAutoFocusIndex >= mListAttribute.Count)
                {
                    mIsStated = false;
                    mTimer = 0;
                    mAutoFocusIndex = 0;
                    Invoke("ClearFocus", 1.3f);

                    return;
                }

                TextFocusAttribute att = mListAttribute[mAutoFocusIndex];

                // At most one word advances per frame, so words whose times have already passed
                // catch up one frame at a time.
                if (att.mPlayTime <= mTimer)
                {
                    SetFocusOnce(att.mWord, mAutoFocusIndex, Color.green);
                    mAutoFocusIndex++;
                }
            }
        }
    }

}
