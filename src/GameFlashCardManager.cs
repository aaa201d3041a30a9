/*
 * Shows a set of flash cards, one per question, each with its image and audio, and advances
 * through them automatically. Start loads the data for gameID, adjusts the parent game manager's
 * buttons, and builds the cards. Update counts elapsed time and calls OnClickNext every 5 seconds
 * while isNextQuestion is true. The next and previous coroutines move currentCard, page the
 * ScrollSnap on the content's parent, and play the new card's audio half a second after the page
 * change. Going past the last card wraps back to the first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class GameFlashCardManager : MonoBehaviour
{
    StatusManagerWhilePlayingGame gameManager;

    /// <summary>
    /// Used as a string key into both APIRequest.instance.dicData and GameDataPool.resources, so it
    /// must be set before Start runs.
    /// </summary>
    [HideInInspector] public int gameID;

    Data data;
    List<GameObject> listImageContent = new List<GameObject>();
    public GameObject imageContentPrefab;
    public GameObject ParentImagesContent;

    public GameObject btnPrev;

    /// <summary>
    /// Seconds since the last page change. Every navigation resets it, so a manual tap restarts the
    /// 5-second countdown.
    /// </summary>
    private float timer;
    /// <summary>
    /// True while auto-advance is running. It is cleared on reaching the last card, so the cards
    /// stop there until the user navigates.
    /// </summary>
    private bool isNextQuestion;
    private int currentCard;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
        data = APIRequest.instance.dicData[gameID.ToString()];
        // The game manager is optional; without one, the back and pause buttons are left
        // untouched.
        if (gameManager)
        {
            gameManager.btnBack.transform.GetChild(0).gameObject.SetActive(true);
            gameManager.buttonPause.SetActive(false);
        }

        isNextQuestion = true;
        timer = 0;
        FillData();
    }

    // Update is called once per frame
    void Update()
    {
        if (isNextQuestion)
        {
            timer += Time.deltaTime;
            // For example, at 60 fps the timer passes 5 after about 300 frames. OnClickNext then
            // runs and the count starts again from zero.
            if (timer > 5)
            {
                OnClickNext();
                timer = 0;
            }
        }
    }
    void FillData()
    {
        // Cards are created in question order, so a card's index equals its question's index. The
        // question id, not the index, selects the sprite and the audio clip.
        for (int i = 0; i < data.questions.Count; i++)
        {
            int questionId = data.questions[i].id;
            var _newObj = Instantiate(imageContentPrefab, ParentImagesContent.transform);
            _newObj.transform.GetChild(0).GetComponent<Image>().sprite = SetSpriteQuestionDirect(questionId);
            _newObj.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
            _newObj.transform.GetChild(0).GetComponent<AudioSource>().clip = SetQuestionAudioClip(questionId);
            listImageContent.Add(_newObj);
        }
        // At least one question is required. Only the first card is activated here and its audio
        // started.
        listImageContent[0].SetActive(true);
        listImageContent[0].transform.GetChild(0).GetComponent<AudioSource>().Play();
    }
    private Sprite SetSpriteQuestionDirect(int step)
    {
        // A sprite matches when its resourceName equals the id as text, so id 7 matches "7". A
        // negative id, or a missing "quesImg" group, gives null.
        if (step >= 0)
        {
            if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("quesImg", out var listImageSprite))
            {
                for (int i = 0; i < listImageSprite.Count; i++)
                {
                    if (listImageSprite[i].resourceName == step.ToString())
                    {
                        return listImageSprite[i].sprite;
                    }
                }
            }
        }
        return null;
    }
    private AudioClip SetQuestionAudioClip(int step)
    {
        List<Audio_Details> mAudioQuestionAll = new List<Audio_Details>();
        // Uses the same lookup as the sprite but in the "audio" group. TryGetValue replaces the
        // new empty list, and the method returns null when nothing matches.
        if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("audio", out mAudioQuestionAll))
        {
            for (int i = 0; i < mAudioQuestionAll.Count; i++)
            {
                if (mAudioQuestionAll[i].resourceName.Equals(step.ToString()))
                {
                    return mAudioQuestionAll[i].audio;
                }
            }
        }
        return null;
    }

    public void OnClickNext()
    {
        StartCoroutine(ShowNextCard());
    }
    IEnumerator ShowNextCard()
    {
        timer = 0;
        currentCard++;
        if (currentCard < listImageContent.Count)
        {
            btnPrev.GetComponent<Button>().interactable = true;
            // Reaching the last index stops auto-advance. The next call then takes the else branch
            // and wraps around.
            if (currentCard == listImageContent.Count-1)
            {
                isNextQuestion = false;
            }
            ParentImagesContent.transform.parent.GetComponent<ScrollSnap>().NextScreen();
            yield return new WaitForSeconds(0.5f);
            listImageContent[currentCard].transform.GetChild(0).GetComponent<AudioSource>().Play();
        }else
        {
            // On wrap the view returns to card 0 with auto-advance on again, and Prev is disabled
            // because there is no earlier card.
            isNextQuestion = true;
            currentCard = 0;
            btnPrev.GetComponent<Button>().interactable = false;
            ParentImagesContent.transform.parent.GetComponent<ScrollSnap>().ChangePage(0);
            yield return new WaitForSeconds(0.5f);
            listImageContent[currentCard].transform.GetChild(0).GetComponent<AudioSource>().Play();
        }
    }

    public void OnClickPrev()
    {
        StartCoroutine(ShowPreviousCard());
    }
    IEnumerator ShowPreviousCard()
    {
        timer = 0;
        // Any step back turns auto-advance on again, including a step back from the last card.
        isNextQuestion = true; 
        if (currentCard > 0)
        {
            currentCard--;
            ParentImagesContent.transform.parent.GetComponent<ScrollSnap>().PreviousScreen();
            yield return new WaitForSeconds(0.5f);
            listImageContent[currentCard].transform.GetChild(0).GetComponent<AudioSource>().Play();
        }
        // This check runs after the decrement, so stepping onto the first card disables Prev.
        if (currentCard == 0)
        {
            btnPrev.GetComponent<Button>().interactable = false;
        }
    }
}
