/*
 * Shows or hides a bonus image: on enable it does nothing in scenes whose name starts with "Math",
 * hides the image on iOS unless Define.isVietNamVersion() is true, and calls ShowBonus in every
 * other scene except the home scene, where ShowBonus must be called from elsewhere.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class HomeBonus: MonoBehaviour
{
    [SerializeField] private Image imgBonus = null;
    [SerializeField] private Sprite bonusNormal = null;
    [SerializeField] private Sprite bonusFlashSale = null;
    [SerializeField] private Sprite bonusPH = null;
    [SerializeField] private Sprite bonusTE = null;

    private void OnEnable()
    {
        if (Define.getNameScene().StartsWith("Math"))
            return;

        if (Define.isiOS() && !Define.isVietNamVersion()) 
        {
            imgBonus.gameObject.SetActive(false);
            return;
        }

        if (!Define.getNameScene().Equals(Define.SCENE_HOME))
        {
            ShowBonus();
        }
    }
    public void ShowBonus()
    {
        // ShowBonus is public, so the iOS check is repeated here for direct callers.
        if (Define.isiOS() && !Define.isVietNamVersion())
        {
            imgBonus.gameObject.SetActive(false);
            return;
        }

        // The flash-sale sprite takes precedence over the normal one.
        if (FlashSale.isFlashSale())
        {
            imgBonus.sprite = bonusFlashSale;
            imgBonus.gameObject.SetActive(true);
        }
        else
        {
            imgBonus.sprite = bonusNormal;

            imgBonus.gameObject.SetActive(true);
        }
    }
}
