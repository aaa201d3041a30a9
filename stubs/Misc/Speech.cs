// Stand-in for the speech plug-ins (KKSpeech; the native speech-recognizer bridge CustomSpeechRecognizerPlugin): no microphone here, nothing is recognised.
namespace KKSpeech
{
    public static class SpeechRecognizer
    {
        /// <summary>No recogniser to ask on this PC build: reported as Authorized, so nothing waits on a permission prompt.</summary>
        public static AuthorizationStatus GetAuthorizationStatus() => AuthorizationStatus.Authorized;
    }
}

namespace CustomSpeechRecognizerPlugin
{
    /// <summary>Receives the plug-in's callbacks (sent by name to the listener's GameObject).</summary>
    public interface ISpeechRecognizerPlugin
    {
        void OnResult(string recognizedResult);
        void OnError(string code);
    }

    /// <summary>The PC version: no speech engine, listening records the request and yields no result.</summary>
    public class CustomSpeechRecognizerPlugin
    {
        public readonly string gameObjectName;
        public bool isListening, isContinuousListening;
        protected CustomSpeechRecognizerPlugin(string gameObjectName) { this.gameObjectName = gameObjectName; }
        public static CustomSpeechRecognizerPlugin GetPlatformPluginVersion(string gameObjectName) => new CustomSpeechRecognizerPlugin(gameObjectName);
        public void StartListening() => isListening = true;
        public void SetContinuousListening(bool isContinuous) => isContinuousListening = isContinuous;
        public bool EngineExists() => false;
        public void StopIfRecording() => isListening = false;
    }
}
