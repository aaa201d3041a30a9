/*
 * Undoes the most recently filled slot on click. The slot at gameManager.index − 1 is emptied, its
 * option button is reactivated, its isFull flag is cleared and the submit button is hidden. After
 * that, gameManager.OnClickLetterDown is called.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class SlotButton : MonoBehaviour
{
    public ArrangeLettersManager gameManager;
    private LetterButton letterButton;
    public AudioSource audioSource;
    public AudioClip clickSound;
    public GameObject submitButton;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }
    public void OnClick()
    {
        // An index of 0 means no slot is filled, so the click does nothing and no sound plays.
        if (gameManager.index > 0)
        {
            audioSource.PlayOneShot(clickSound); //play click sound when click on slot button

            // When every slot is full, the choices box is first moved back to the position
            // gameManager reports as its base.
            if (gameManager.index == gameManager.slots.Length)
            {
                //kho di chuyển choices
                gameManager.choicesBox.gameObject.transform.position = gameManager.ReturnChoicesBoxBasePosition();
            }
            int i = gameManager.slots[gameManager.index - 1].TurnOffText();

            if (submitButton.activeSelf)
            {
                submitButton.SetActive(false);
            }
            
            gameManager.optionButtons[i].GetComponent<LetterButton>().ReactivateButton();
            gameManager.isFull[gameManager.index - 1] = false;
            gameManager.OnClickLetterDown();
        }
    }
}
