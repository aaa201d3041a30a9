/*
 * Abstraction over a web request: a done check, error and text reads, and disposal.
 */
namespace UnityWebGLSpeechDetection
{
    public interface IWWW
    {
        bool IsDone();
        string GetError();
        string GetText();
        void Dispose();
    }
}
