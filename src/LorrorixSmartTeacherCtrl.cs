/*
 * A caller attaches a recognizer with SetSpeechPlugin, registers the result callback and sets the
 * expected sentence, then calls StarListion. Each final result the recognizer fires while
 * listening is scored and passed to the callback, as the best score so far plus a per-word map.
 * StopListion clears the listening flag, so results that arrive later are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Local speaking teacher: listens through the speech recognizer, scores what it hears against
/// the expected sentence (share of its words heard, 0..100) and reports the best score.
/// </summary>
public class LorrorixSmartTeacherCtrl : MonoBehaviour
{
    public bool mIsServiceOK = true;
    public bool mIsPermiosionOk = true;

    private CustomSpeechRecognizer mSpeechPlugin;
    private Action<int, Dictionary<string, int>> mOnReceiveResult;
    private string mCorrectString = string.Empty;
    private int mTemScore;
    private bool mIsListening;

    public void SetSpeechPlugin(CustomSpeechRecognizer plugin)
    {
        // Detaching from the previous recognizer keeps it from feeding results here after a swap.
        if (mSpeechPlugin != null)
            mSpeechPlugin.onFinalResults.RemoveListener(OnFinalResult);
        mSpeechPlugin = plugin;
        if (mSpeechPlugin != null)
            mSpeechPlugin.onFinalResults.AddListener(OnFinalResult);
    }

    public void RegisterReceiveResult(Action<int, Dictionary<string, int>> callback)
    {
        mOnReceiveResult = callback;
    }

    public void SetCorrectString(string correct)
    {
        mCorrectString = correct ?? string.Empty;
        mTemScore = 0;
    }

    public void StarListion()
    {
        mTemScore = 0;
        // Rechecked on each start; when false nothing listens and StopListion skips the stop call.
        mIsServiceOK = mSpeechPlugin != null && mSpeechPlugin.EngineExists();
        if (!mIsServiceOK)
            return;
        mIsListening = true;
        mSpeechPlugin.StartListening();
    }

    public void StopListion()
    {
        mIsListening = false;
        if (mSpeechPlugin != null && mIsServiceOK)
            mSpeechPlugin.StopIfRecording();
    }

    public int GetTemScore()
    {
        return mTemScore;
    }

    private void OnFinalResult(string heard)
    {
        if (!mIsListening)
            return;
        var heardWords = new HashSet<string>((heard ?? string.Empty).ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        var words = mCorrectString.ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        var wordScores = new Dictionary<string, int>();
        foreach (string word in words)
            wordScores[word] = heardWords.Contains(word) ? 100 : 0;
        int total = words.Length == 0 ? 0 : (int)Math.Round(words.Average(w => wordScores[w]));
        mTemScore = Math.Max(mTemScore, total);
        mOnReceiveResult?.Invoke(mTemScore, wordScores);
    }
}
