/*
 * An on/off transition that swaps between two sprites on this object's SVGImage, or on its Image
 * when there is no SVGImage; both components are looked up once in Start.
 */
using Unity.VectorGraphics;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(OnOffButtons))]
public class OnOffButtonImageSwitch : MonoBehaviour, IOnOffTransition
{
    [SerializeField] Sprite onImage;
    [SerializeField] Sprite offImage;

    SVGImage vectorImage;
    Image image;

    void Start()
    {
        vectorImage = GetComponent<SVGImage>();
        image = GetComponent<Image>();
    }

    public void Transition(bool on)
    {
        if (vectorImage)
        {
            vectorImage.sprite = on ? onImage : offImage;
        }
        else if (image)
        {
            image.sprite = on ? onImage : offImage;
        }
    }
}
