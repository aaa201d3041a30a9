/*
 * AuthorizationStatus defaults to Authorized, its 0 value; a default SpeechRecognitionOptions has
 * both flags false and both silence lengths null.
 */
namespace KKSpeech
{
    public enum AuthorizationStatus
    {
        Authorized,
        Denied,
        NotDetermined,
        Restricted,
    }
    
    public struct SpeechRecognitionOptions
    {
        public bool shouldCollectPartialResults;
        public int? completeSilenceLengthMillis;
        public int? possiblyCompleteSilenceLengthMillis;
        public bool requiresOnDeviceRecognition;
    }
}
