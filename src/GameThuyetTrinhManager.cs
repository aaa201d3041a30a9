/*
 * Runs a presentation game. Start reads the game's data by gameID. FillData shows the first
 * question's text and builds a thumbnail button for each later question. IntroGame plays a sound
 * effect, then the first question's voice clip. Clicking a thumbnail stops the voice and spawns a
 * video player with that question's URL. Clips and thumbnails are found in the shared resource
 * pool by matching a question id to a resource name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameThuyetTrinhManager : MonoBehaviour
{
    private StatusManagerWhilePlayingGame gameManager;
    /// <summary>
    /// Must be set before Start, which uses it as the key into both the API data and the resource
    /// pool.
    /// </summary>
    [HideInInspector] public int gameID;

    private Data data;

    public Text textQuestion;
    public GameObject ImgVideoPrefab;
    public GameObject ParentImagesContent;
    public GameObject VideoPrefab;

    [SerializeField] private AudioSource voiceSource;

    private void Start()
    {
        gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();

        data = APIRequest.instance.dicData[gameID.ToString()];

        if (gameManager)
        {
            gameManager.btnBack.transform.GetChild(0).gameObject.SetActive(true);
            gameManager.buttonPause.SetActive(false);
        }

        FillData();
    }

    private IEnumerator IntroGame()
    {
        SoundManager.instance.PlayFxSound(SoundManager.instance.NHO_BM_QUAY_VIDEO);
        // Waits out the effect so the question voice does not overlap it.
        yield return new WaitForSeconds(SoundManager.instance.GetAvailableClipDuration());
        int id = data.questions[0].id;
        voiceSource.clip = SetQuestionAudioClip(id);
        voiceSource.Play();
    }

    private void FillData()
    {
        textQuestion.text = data.questions[0].text;

        //Crete another images;
        for (int i = 1; i < data.questions.Count; i++)
        {
            int id = data.questions[i].id;
            // Kept in a local declared inside the loop body, so each button's lambda captures its
            // own URL.
            var url = data.questions[i].video;
            GameObject bt = Instantiate(ImgVideoPrefab, ParentImagesContent.transform);
            bt.GetComponent<Image>().sprite = SetSpriteQuestionDirect(id);
            bt.GetComponent<Button>().onClick.AddListener(() => OnClickImgVideo(url));
        }

        StartCoroutine(IntroGame());
    }

    public void OnClickImgVideo(string url)
    {
        voiceSource.Stop();
        Instantiate(VideoPrefab, gameObject.transform).GetComponent<VideoGameTT>().url = url;
    }

    /// <summary>
    /// Searches the "audio" list for a resource name equal to the id as text: id 42 matches "42".
    /// Returns null when the key or name is missing, which leaves the voice source with no clip.
    /// </summary>
    private AudioClip SetQuestionAudioClip(int step)
    {
        List<Audio_Details> audios = new List<Audio_Details>();
        if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("audio", out audios))
        {
            for (int i = 0; i < audios.Count; i++)
            {
                if (audios[i].resourceName.Equals(step.ToString()))
                {
                    return audios[i].audio;
                }
            }
        }
        return null;
    }

    private Sprite SetSpriteQuestionDirect(int step)
    {
        List<Sprite_Details> sprites;
        // Negative ids skip the lookup and yield no sprite, leaving the thumbnail Image empty.
        if (step >= 0 && GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("quesImg", out sprites))
        {
            for (int i = 0; i < sprites.Count; i++)
            {
                if (sprites[i].resourceName == step.ToString())
                {
                    return (sprites[i].sprite);
                }
            }
        }
        return null;
    }

    public void OnClickVoice()
    {
        voiceSource.Play();
    }
}
