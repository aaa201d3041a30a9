/*
 * Switches an image between a dark and a light sprite every 0.5 s while flickering is on, and
 * shows the dark sprite once flickering stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotImage : MonoBehaviour
{
    [SerializeField] public Image targetImage;
    [SerializeField] public Sprite darkImage;
    [SerializeField] public Sprite lightImage;
    int idImg;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetDefault()
    {
        isDefault = true;
        targetImage.sprite = darkImage;
    }
    public void ShowEfftect(bool isShow)
    {
        if (isShow)
        {
            // Each call with true adds another repeating Flicker. A single call with false cancels
            // every pending Flicker on this component.
            InvokeRepeating("Flicker", 0f, 0.5f);
        }
        else
        {
            CancelInvoke("Flicker");
            SetDefault();
        }
    }

    private void Flicker()
    {
        // The toggle flips before the null check, so the first tick after creation shows the light
        // sprite.
        if(idImg == 0)
        {
            idImg = 1;
        }
        else
        {
            idImg = 0;
        }
        if (targetImage == null)
        {
            return;
        }
        targetImage.sprite = idImg == 0 ? darkImage : lightImage;
        
    }
    bool isDefault = true;
}
