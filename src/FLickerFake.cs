/*
 * Swaps targetImage between lightImage and darkImage every half second, starting with light
 * because idImg flips before it is used; with no target, only the flag toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class FLickerFake : MonoBehaviour
{
    public Image targetImage;
    public Sprite darkImage;
    public Sprite lightImage;
    private int idImg = 0; 

    private void Start()
    {
        InvokeRepeating("Flicker", 0f, 0.5f);
    }
    void Flicker()
    {
        if (idImg == 0)
        {
            idImg = 1;
        }
        else
        {
            idImg = 0;
        }

        if (targetImage == null)
            return;
        targetImage.sprite= idImg==0?darkImage:lightImage;
    }
}
