/*
 * Runs one letter-arranging turn: the player fills slots in order with letter buttons, and once
 * every slot is filled a submit button appears that checks the slot letters against correctString.
 * The shared index field marks the slot being filled; LetterButton writes into slots[index] and
 * calls OnClickLetterUp, while OnClickLetterDown steps back. Start waits one second, may play the
 * question audio and schedule repeats, then arms the turn timer. The turn ends either in
 * CheckSubmit or in TurnWrong, which runs on the timeout event; both block input and show sendTrue
 * or sendFalse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

public class ArrangeLettersManager : MonoBehaviour
{
    public string correctString;
    public bool[] isFull;
    public Slot[] slots;
    public GameObject[] optionButtons;
    public GameObject submitButton;
    public GameObject blockInput;
    public GameObject SlotsBox;
    public GameObject sendTrue;
    public GameObject sendFalse;
    public GameObject questionVoice;
    private float totalQuestionClipsDuration;
    private PlayQuestion questionPlayer;
    public GameTimeOut turnTimeOut;
    public GameCountDown countDownSlider;
    public float repeatSoundTurnOnAfter;
    public int timeCountDown;
    /// <summary>
    /// Assigned in Awake, so if several managers exist in a scene, the last one to wake is the one
    /// stored here.
    /// </summary>
    public static ArrangeLettersManager instance;
    /// <summary>
    /// Position of the next slot to fill; it equals slots.Length once every slot holds a letter.
    /// </summary>
    public int index;
    public float turnDuration;
    public bool doesHavePlayQuestionButton;
    public GameObject pressButtonGuilding;
    private bool isGuildingBeingShow = false;
    public GameObject choicesBox;
    private Vector2 choicesBoxBasePosition;
    private Coroutine guidingCoroutine;
    public STATE_CHOOSE stateChoose = STATE_CHOOSE.NONE;
    /// <summary>
    /// Starts true and is cleared by CheckSubmit at the first mismatching letter.
    /// </summary>
    private bool isCorrect = true;
  

    private void Awake()
    {
        instance = this;
    }
    IEnumerator Start()
    {
       
        // Everything below, including the timeout listener, runs only after this one-second wait.
        yield return new WaitForSeconds(1f);
        if(!doesHavePlayQuestionButton)
        {
            questionPlayer = questionVoice.GetComponent<PlayQuestion>();
            totalQuestionClipsDuration = questionPlayer.ReturnTotalDuration();
            // Input unlocks when the question clips end, and repeats begin repeatSoundTurnOnAfter
            // seconds later; with clips totalling 5 s and a setting of 4, that is 5 s and 9 s
            // after this point, then every 10 s.
            RemoveBlockInput(totalQuestionClipsDuration);
            RepeatQuestion(totalQuestionClipsDuration + repeatSoundTurnOnAfter);
            questionPlayer.PlayQuestionOnce().Forget();
           
        }


        gameObject.AddComponent<EventDispatcher>();
       
       
        sendTrue.SetActive(false);
        sendFalse.SetActive(false);
        submitButton.SetActive(false);
        ShowEffect();
        EventDispatcherExtension.RegisterListener(this, EventID.OnTurnTimeOut,
               (param) =>
               {
                   TurnWrong();
               });
        // The countdown UI appears turnDuration − timeCountDown seconds from here; for example, 30
        // and 10 show it at 20 s with 10 s left.
        TimeOutTrigger(turnDuration - timeCountDown);
        // Recorded here because OnClickLetterUp later moves the box off-screen;
        // ReturnChoicesBoxBasePosition hands this value back.
        choicesBoxBasePosition = choicesBox.transform.position;
        
    }

    private void OnDisable()
    {
        // Stops the repeating question audio so it does not keep firing.
        CancelInvoke("PlayRepeat");
    }


    /// <summary>
    /// Highlights only the slot at index; when index equals slots.Length, no slot is highlighted.
    /// </summary>
    public void ShowEffect()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (i == index)
            {
                slots[i].slotImage.ShowEfftect(true);

            }
            else
            {
                slots[i].slotImage.ShowEfftect(false);
            }
        }
    }
   
    /// <summary>
    /// Called by LetterButton after it fills slots[index]. When the last slot fills, the choices
    /// box is pushed to x = 5000 rather than deactivated, and submit becomes visible.
    /// </summary>
    public void OnClickLetterUp()
    {
        index++;
        if(doesHavePlayQuestionButton)
        {
            ShowGuiding(repeatSoundTurnOnAfter);
        }
        
        ShowEffect();
        if (index == slots.Length)
        {
            choicesBox.transform.position = new Vector2(5000, 0);
            submitButton.SetActive(true);
        }
    }
    /// <summary>
    /// Steps back one slot. It neither hides submit nor moves the choices box back.
    /// </summary>
    public void OnClickLetterDown()
    {
        index--;
        if(doesHavePlayQuestionButton)
        {
            ShowGuiding(repeatSoundTurnOnAfter);
        }
       
        ShowEffect();
    }
    public void CheckSubmit()
    {
        blockInput.SetActive(true);
        if(doesHavePlayQuestionButton)
        {
            if(guidingCoroutine != null)
            {
                Debug.Log("guiding coroutine != null");
                StopCoroutine(guidingCoroutine);
            }
            guidingCoroutine = null;
            pressButtonGuilding.SetActive(false);
        }
        if(!doesHavePlayQuestionButton)
        {
            CancelInvoke("PlayRepeat");
            questionVoice.SetActive(false);
        }
       
        submitButton.transform.position = new Vector2(5000, 0);
        // Char.Parse needs each slot text to be exactly one character, or it throws. Slots must be
        // at least as many as correctString's letters. Example: correct "CAT" against slots C, T,
        // A fails at position 1.
        for (int i = 0; i < correctString.Length; i++)
        {
            if (System.Char.Parse(slots[i].text.text) != correctString[i])
            {
                isCorrect = false;
                break;
            }
        }
        SlotsBox.GetComponent<FlickerOrScale>().ResultEffect(isCorrect);

        // The countdown is hidden and reset so that it stops once an answer is in.
        turnTimeOut.gameObject.SetActive(false);
        countDownSlider.ResetCountDown();
        countDownSlider.gameObject.SetActive(false);
        if (isCorrect == true)
        {
            Debug.Log("cau tra loi dung");
            stateChoose = STATE_CHOOSE.CORRECT;
            sendTrue.SetActive(true);
        }
        else
        {
            Debug.Log("cau tra loi sai");
            stateChoose = STATE_CHOOSE.WRONG;
            sendFalse.SetActive(true);
        }
        
    }
    public void RemoveBlockInput(float time)
    {
        TaskUtil.Delay(this, () => { blockInput.SetActive(false); }, time);
    }
    public Vector2 ReturnChoicesBoxBasePosition()
    {
        return choicesBoxBasePosition;
    }
   
    /// <summary>
    /// The delayed callback checks stateChoose, so if the player has already submitted, the timer
    /// never appears.
    /// </summary>
    public void TimeOutTrigger(float time)
    {
        
       
        TaskUtil.Delay(this, () => {
            if (stateChoose != STATE_CHOOSE.NONE) return;
            turnTimeOut.SetAliveTime(timeCountDown);
            turnTimeOut.enabled = true;
            turnTimeOut.gameObject.SetActive(true); 
            countDownSlider.gameObject.SetActive(true);
 
        }, time);
    }
    /// <summary>
    /// Runs on the timeout event. It repeats CheckSubmit's cleanup but shows sendFalse without
    /// reading the slots, and leaves stateChoose unchanged.
    /// </summary>
    public void TurnWrong()
    {
        Debug.Log("het turn chua tra loi");
        if (doesHavePlayQuestionButton)
        {
            if (guidingCoroutine != null)
            {
                StopCoroutine(guidingCoroutine);
            }
            guidingCoroutine = null;
            pressButtonGuilding.SetActive(false);
        }
        if (!doesHavePlayQuestionButton)
        {
            CancelInvoke("PlayRepeat");
            questionVoice.SetActive(false);
        }
        blockInput.SetActive(true);
        sendFalse.SetActive(true);
        countDownSlider.ResetCountDown();
        turnTimeOut.gameObject.SetActive(false);
        countDownSlider.gameObject.SetActive(false);
    }
   
    /// <summary>
    /// Hides the finger and restarts its delay, so the finger shows only after time seconds with no
    /// letter clicks; any running delay is stopped first.
    /// </summary>
    public void ShowGuiding(float time)
    {
        pressButtonGuilding.SetActive(false);
        if (guidingCoroutine == null)
        {
            Debug.Log("guiding coroutine = null");
            guidingCoroutine =  StartCoroutine(ShowFinger(time));
        }
        else
        {
            Debug.Log("coroutine != null");
            StopCoroutine(guidingCoroutine);
            guidingCoroutine = StartCoroutine(ShowFinger(time));
        }
    }
    public void PlayRepeat()
    {
        Debug.Log(questionPlayer.gameObject.name + "---------------------");
        questionPlayer.PlayRepeat().Forget();
    }
    public void RepeatQuestion(float time)
    {
        // PlayRepeat then fires every 10 s until CancelInvoke in CheckSubmit, TurnWrong or
        // OnDisable.
        TaskUtil.Delay(this, () => { InvokeRepeating("PlayRepeat", 0f, 10f); }, time);
    }

    private IEnumerator ShowFinger(float time)
    {
        yield return new WaitForSeconds(time);
        Debug.Log("show finger true");
        pressButtonGuilding.SetActive(true);
        if(guidingCoroutine != null)
        {
            // Cleared after the finger shows, so the next ShowGuiding takes the null branch.
            guidingCoroutine = null;
            Debug.Log("destroy coroutine");
        }
       
    }
    
}
