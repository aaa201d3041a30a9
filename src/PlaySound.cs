/*
 * Plays a list of audio clips back to back while the speaker icon flickers, once on Start and
 * again whenever OnClick is called. Start adds up the clip lengths and passes the total to
 * gameManager, so input unblocks after the clips end and guiding appears after the clips plus
 * repeatSoundTurnOnAfter. Each click schedules the guiding again with that same delay.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class PlaySound : MonoBehaviour
{
    public GameObject speakerImage;
    public AudioSource soundPlayer;
    public AudioClip[] clips;

    public ArrangeLettersManager gameManager;

    private float totalCLipsDuration;
    private float TimeDelayShowGuilding;
    private Vector3 basePosition;

    private void Awake()
    {
        soundPlayer = GetComponent<AudioSource>();
        
    }

    private void OnDisable()
    {
        soundPlayer.Stop();
        speakerImage.GetComponent<SlotImage>().ShowEfftect(false);
    }

    void Start()
    {
        basePosition = transform.position;
        totalCLipsDuration = ReturnTotalClipsDuration();

        PlayOnce().Forget();

        gameManager.RemoveBlockInput(totalCLipsDuration);

        TimeDelayShowGuilding = totalCLipsDuration + gameManager.repeatSoundTurnOnAfter;
        gameManager.ShowGuiding(TimeDelayShowGuilding);
    }

    async UniTaskVoid PlayOnce()
    {
        speakerImage.GetComponent<SlotImage>().ShowEfftect(true);
        for (int i = 0; i < clips.Length; i++)
        {
            soundPlayer.PlayOneShot(clips[i]);
            Debug.Log("PlayWhenClicked " + clips[i].name);
            // Each clip is started alone, and the loop waits for its length in milliseconds before
            // the next one; for example, a 1.5 s clip waits 1500 ms.
            await UniTask.Delay((int)(clips[i].length * 1000));
        }
        speakerImage.GetComponent<SlotImage>().ShowEfftect(false);
    }

    async UniTaskVoid PlayWhenClicked()
    {
        speakerImage.GetComponent<SlotImage>().ShowEfftect(true);
        // While replaying, the object is moved out to x = 5000 and is returned to basePosition
        // only after the last clip.
        transform.position = new Vector3(5000, 0, 0);
        for (int i = 0; i < clips.Length; i++)
        {
            soundPlayer.PlayOneShot(clips[i]);
            Debug.Log("PlayWhenClicked " + clips[i].name);
            await UniTask.Delay((int)(clips[i].length * 1000));
        }
        speakerImage.GetComponent<SlotImage>().ShowEfftect(false);
        transform.position = basePosition;
    }
    public void OnClick()
    {
        Debug.Log("isrun audio: " ); 
        gameManager.ShowGuiding(TimeDelayShowGuilding);
        PlayWhenClicked().Forget();   

    }

    /// <summary>
    /// Two clips of 1.2 s and 0.8 s give a total of 2.0 s.
    /// </summary>
    private float ReturnTotalClipsDuration()
    {
        float totalDuration = 0;
        for (int i = 0; i < clips.Length; i++)
        {
            totalDuration += clips[i].length;
        }

        return totalDuration;
    }
}
