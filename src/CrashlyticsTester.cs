using Firebase.Analytics;
using UnityEngine;

public class CrashlyticsTester : MonoBehaviour
{
    int updatesBeforeException = 0;

    // Start is called before the first frame update
    void Start()
    {
        updatesBeforeException = 0;
    }

    // Update is called once per frame
    void Update()
    {
        throwExceptionEvery60Updates();
    }

    /// <summary>
    /// Throws on the first frame, then once every 61 frames: 60 countdown frames and then the
    /// throw.
    /// </summary>
    void throwExceptionEvery60Updates()
    {
        if (updatesBeforeException > 0)
        {
            updatesBeforeException--;
        }
        else
        {
            updatesBeforeException = 60;
            // Throwing in Update only logs the exception; the component keeps running next frame.
            throw new System.Exception("test exception please ignore");
        }
    }
}
