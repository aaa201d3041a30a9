/*
 * Wraps a platform speech recognition plugin that Start creates using this GameObject's name.
 * Listening and stop calls go straight to that plugin, and final recognized text is logged and
 * then passed to the onFinalResults UnityEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using CustomSpeechRecognizerPlugin;

public class CustomSpeechRecognizer : MonoBehaviour, ISpeechRecognizerPlugin
{
    [Serializable]
    public class ResultCallback : UnityEvent<string> { }

    public ResultCallback onFinalResults = new ResultCallback();

    private CustomSpeechRecognizerPlugin.CustomSpeechRecognizerPlugin plugin = null;

    private void Start()
    {  
        // Until Start runs, plugin is null, so StartListening, EngineExists or StopIfRecording
        // called earlier would throw.
        plugin = CustomSpeechRecognizerPlugin.CustomSpeechRecognizerPlugin.GetPlatformPluginVersion(gameObject.name);
    }

    public void StartListening() { plugin.StartListening(); }
    private void SetContinuousListening(bool isContinuous) { plugin.SetContinuousListening(isContinuous); }

    /// <summary>
    /// Implements ISpeechRecognizerPlugin: it logs the text, then raises onFinalResults to every
    /// listener.
    /// </summary>
    public void OnResult(string recognizedResult)
    {
        Debug.Log("GotFinalResult " + recognizedResult);
        onFinalResults.Invoke(recognizedResult);
    }

    public void OnError(string code) { Debug.LogError("Error code: " + code); }
    public bool EngineExists() { return plugin.EngineExists(); }

    public void StopIfRecording() { plugin.StopIfRecording(); }

}
