/*
 * One answer slot that shows either its placeholder image or a letter. TurnOnText puts a letter in
 * and resets the slot image. TurnOffText empties the slot and returns buttonIndex, which callers
 * use to find the matching option button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Slot : MonoBehaviour
{
    public GameObject image;
    public GameObject showText;
    public Text text;
    public SlotImage slotImage;
    public GameObject slotButton;
    public int buttonIndex;
    void Start()
    {

    }


    public void TurnOnText(string letter)
    {
        slotImage.SetDefault();
        image.SetActive(false);
        text.text = letter;
        showText.SetActive(true);
    }

    public int TurnOffText()
    {
        image.SetActive(true);
        showText.SetActive(false);
        text.text = "";
        return buttonIndex;
    }
}
