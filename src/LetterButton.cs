/*
 * Puts this button's letter into the manager's current slot. It marks isFull, plays the click,
 * moves itself off-screen to (5000, 0), writes its text and buttonIndex into the slot, then calls
 * OnClickLetterUp. ReactivateButton returns it to the position recorded in Start. index must be
 * below slots.Length when OnClick runs.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

using UnityEngine.UI;
public class LetterButton : MonoBehaviour
{
    public ArrangeLettersManager gameManager;
    public AudioSource audioSource;
    public AudioClip clickSound;
    public Text text;
    public int buttonIndex;
    Vector2 basePosition;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        basePosition = transform.position;
    }


    public void OnClick()
    {
        gameManager.isFull[gameManager.index] = true;
        audioSource.PlayOneShot(clickSound);
        transform.position = new Vector2(5000, 0);
        gameManager.slots[gameManager.index].TurnOnText(text.text);
        gameManager.slots[gameManager.index].slotImage.ShowEfftect(false);
        // Records which button supplied this slot's letter.
        gameManager.slots[gameManager.index].buttonIndex = buttonIndex;
        
        gameManager.OnClickLetterUp();
    }

    public void ReactivateButton()
    {
        transform.position = basePosition;
    }
}
