/*
 * Plays clip sequences through PlayOneShot, waiting each clip's length in whole milliseconds
 * before the next. ReturnTotalDuration adds up the question clips, and ArrangeLettersManager uses
 * that sum to time input unlock and repeats.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using UnityEngine.UI;

public class PlayQuestion : MonoBehaviour
{
    public AudioSource _audioSource;
    public AudioClip[] _questionClips;
    public AudioClip[] _repeatClips;
    private void Start()
    {
        // Replaces any inspector value with the AudioSource on this object.
        _audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }
    public float ReturnTotalDuration()
    {
        float totalDuration = 0;
        for(int i = 0;i < _questionClips.Length;i++)
        {
            totalDuration += _questionClips[i].length;
        }
        return totalDuration;
    }
    public async UniTaskVoid PlayQuestionOnce()
    {
        for(int i = 0; i < _questionClips.Length; i++)
        {
            _audioSource.PlayOneShot(_questionClips[i]);
            // The cast drops fractions: 1.2345 s waits 1234 ms.
            await UniTask.Delay((int)(_questionClips[i].length * 1000));
        }
        
    }
    public async UniTaskVoid PlayRepeat()
    {
        // Reads _repeatClips[0], so at least one repeat clip is required.
        Debug.Log("vao day" + _repeatClips[0].name);
        for(int i = 0 ;i < _repeatClips.Length;i++)
        {
            _audioSource.PlayOneShot(_repeatClips[i]);
            await UniTask.Delay((int)(_repeatClips[i].length * 1000));
        }
    }
}
