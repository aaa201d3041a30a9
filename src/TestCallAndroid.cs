/*
 * Bridges to an Android Java plugin. Start creates the Java object and logs a test number, and the
 * two methods start listening and show the string that stopListen returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestCallAndroid : MonoBehaviour
{
    public Text textLb;
    private AndroidJavaObject ajo = null;

    void Start()
    {
        //Get an instance object
        ajo = new AndroidJavaObject("com.example.speakplugin.SpeakPluginDemo");

        //Invoke the returnANumber function
        int TestNum = ajo.Call<int>("returnANumber");

        Debug.Log("TestNum = " + TestNum);
    }

    public void StartRecord()
    {
        ajo.Call("startListen");
    }

    /// <summary>
    /// Relies on Start having created ajo first.
    /// </summary>
    public void StopRecord()
    {
        string toSpeak = ajo.Call<string>("stopListen");
        textLb.text = toSpeak;

    }
}
